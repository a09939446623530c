/*
 * Drifts the cloud right at speed units per second and deactivates it past x 2750, returning it to
 * the pool.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour {

    public float speed;

    void Update()
    {
        transform.position += new Vector3(speed * Time.deltaTime, 0f, 0f);

        if (transform.position.x > 2750)
        {
            gameObject.SetActive(false);
        }
    }
}
