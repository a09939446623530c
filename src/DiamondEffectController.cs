/*
 * Flies a diamond icon in two phases. First it eases from its spawn point to a random point on a
 * circle around that point. It waits there a random moment, then eases to a target object, where
 * it credits diamonds, spawns a short-lived popup on the UI canvas, plays a sound and deactivates
 * itself. Both phases share one SmoothDamp velocity, so motion carries over from one to the next.
 * ResetMiddlePos picks a new circle point around the position taken once in Start and runs phase
 * one again.
 */
using UnityEngine;

public class DiamondEffectController : MonoBehaviour
{
    DataContainer dataC;
    UI ui;

    public Vector3 startPos;
    public Vector3 middlePos;
    public Vector3 endPos;
    public float phase1_speed;
    public float phase2_speed;
    public float radius;
    float startTime;
    Vector2 velocity = Vector3.zero;
    bool target_1_reached;
    public double diamonds;

    public GameObject target;
    public GameObject popupAnim;
    RectTransform rectTransform;

    public float smoothTime_1;
    public float maxSpeed_1;
    public float deltaTime_1;

    public float smoothTime_2;
    public float maxSpeed_2;
    public float deltaTime_2;

    private void Awake()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        rectTransform = GetComponent<RectTransform>();
    }

    // Start is called before the first frame update
    void Start()
    {
        startPos = transform.position;
        middlePos = RandomCircle(startPos, radius);
        startTime = 0;
    }

    /// <summary>
    /// Returns the center plus radius along a random angle measured from +y toward +x; an angle of
    /// 90° with radius 50 gives center + (50, 0). z comes out 0 because the point is built as a
    /// Vector2.
    /// </summary>
    Vector3 RandomCircle(Vector2 center, float radius)
    {
        float ang = Random.value * 360;
        Vector2 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        return pos;
    }

    // Update is called once per frame
    void Update()
    {
        if (!target_1_reached)
        {
            // Within 0.1 units of the circle point the diamond stops moving, and ChangeBool is
            // scheduled after 0–1.2 s to begin phase two.
            if (Vector2.Distance(transform.position, middlePos) < 0.1f)
            {
                Invoke("ChangeBool", Random.Range(0f, 1.2f));
                startTime = 0;
            }
            else
            {
                MoveToTarget_1();
            }
        }
        else
        {
            // Arrival at the target is looser (1 unit) than at the circle point.
            if (Vector2.Distance(transform.position, target.transform.position) < 1f)
            {
                startTime = 0;
                dataC.AddDiamonds(diamonds);
                // The popup is created at a random offset, but its anchored position is then set
                // to match this diamond's.
                GameObject popup = Instantiate(popupAnim, transform.position + new Vector3(Random.Range(-10, 10), Random.Range(-10, 10), 0), Quaternion.identity);
                popup.transform.SetParent(ui.canvas, false);
                popup.GetComponent<RectTransform>().anchoredPosition = rectTransform.anchoredPosition;
                Destroy(popup, 1.2f);
                SoundController.Instance.PlaySound(2);
                gameObject.SetActive(false);
            }
            else
            {
                MoveToTarget_2();
            }
        }
    }

    void ChangeBool()
    {
        target_1_reached = true;
    }

    public void ResetMiddlePos()
    {
        middlePos = RandomCircle(startPos, radius);
        target_1_reached = false;
    }

    void MoveToTarget_1()
    {
        // SmoothDamp gets the inspector's deltaTime_1 instead of frame time, so the step per frame
        // is fixed by that value.
        transform.position = Vector2.SmoothDamp(transform.position, middlePos, ref velocity, smoothTime_1, maxSpeed_1, deltaTime_1);
        startTime += phase1_speed;

    }

    void MoveToTarget_2()
    {
        transform.position = Vector2.SmoothDamp(transform.position, target.transform.position, ref velocity, smoothTime_2, maxSpeed_2, deltaTime_2);
        startTime += phase2_speed;
    }
}
