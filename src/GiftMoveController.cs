/*
 * Moves a gift from wherever it is enabled toward a target object and hides itself on arrival.
 * OnEnable records the start position and resets progress, so each reactivation flies again from
 * the new position.
 */
using UnityEngine;

public class GiftMoveController : MonoBehaviour
{

    DataContainer dataC;

    public Vector3 startPos;
    public Vector3 endPos;
    public float speed;
    float progress;

    public GameObject target;

    private void Awake()
    {
        dataC = DataContainer.Instance;
    }

    private void OnEnable()
    {
        startPos = gameObject.transform.position;
        progress = 0;
    }

    private void Update()
    {
        if (Vector2.Distance(transform.position, target.transform.position) < 0.1f)
        {
            progress = 0;
            gameObject.SetActive(false);
        }
        else
        {
            MoveToTarget();
        }
    }

    void MoveToTarget()
    {
        // Slerp treats the positions as vectors from the origin, so the path curves. Progress
        // grows by speed per frame, not per second.
        transform.position = Vector3.Slerp(startPos, target.transform.position, progress);
        progress += speed;
    }
}
