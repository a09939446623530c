/*
 * The roof on top of one tower, an instance of DataContainer.roof_prefab. Its tower, and so its
 * building in dataC.buildings, is its x position / 285. The text shows that building's next
 * upgrade price; DataContainer sets it once when the roof is made and the roof refreshes it each
 * second. StartMoving climbs from where the roof stands to currentTargetPos at a steady speed and
 * stops there, so a position set directly afterwards (DataContainer does so on load) stays.
 * ShowQButton shows the question-mark sign when the towers have reached their height limit.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class RoofController : MonoBehaviour
{
    private DataContainer dataC;
    private UI ui;

    public TextMeshProUGUI text_price;
    public GameObject button_q;

    public Vector2 currentTargetPos;

    private float speed = 150f; // world units a second; a floor is 58 units high
    private bool moving;

    void Awake()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;
    }

    void Start()
    {
        StartCoroutine(UpdateTextCoroutine());
    }

    void Update()
    {
        if (moving)
        {
            transform.position = Vector3.MoveTowards(transform.position, currentTargetPos, speed * Time.deltaTime);

            if (transform.position == (Vector3)currentTargetPos)
            {
                moving = false;
            }
        }
    }

    public void UpdateText()
    {
        text_price.text = "<sprite=2> " + ui.IntegerSystem(dataC.buildings[(int)(transform.position.x / 285)].upgradePrice, true);
    }

    public void StartMoving()
    {
        moving = true;
    }

    public void ShowQButton()
    {
        button_q.SetActive(true);
    }

    IEnumerator UpdateTextCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);

        while (true)
        {
            yield return wait;
            UpdateText();
        }
    }
}
