/*
 * Pans a map panel with a one-finger drag and lets it glide after release, keeping it inside the
 * four offset limits. While dragging, the panel follows the pointer minus the grab offset. On
 * release, an inertia phase runs for SmoothTime seconds. Touches are ignored while the prestige
 * system reports an open window. MapExit closes the map and asks the UI to show the rate panel.
 */
using UnityEngine;

public class MapMovement : MonoBehaviour
{
    Vector3 cam_startPos;
    Vector3 cam_endPos;
    Vector3 cam_offset;
    Vector3 map_velocity;
    public float cameraOffsetUP;
    public float cameraOffsetDOWN;
    public float cameraOffsetLEFT;
    public float cameraOffsetRIGHT;

    public GameObject panel_map;
    DataContainer dataC;
    PrestigeSystem prestigeSystem;
    private Vector2 lastCameraPosition;
    private Vector2 cameraStartPoint;

    private bool _underInertia;
    private float _time;
    public float SmoothTime;


    private void Awake()
    {
        dataC = DataContainer.Instance;
        prestigeSystem = FindObjectOfType<PrestigeSystem>();
    }

    void Update()
    {
        Movement();
    }

    //Movement Implementation
    void Movement()
    {
        if (_underInertia && _time <= SmoothTime)
        {
            // During inertia map_velocity holds the panel's position itself and is lerped toward
            // zero. The factor is the elapsed time, so the panel drifts toward the origin faster
            // each frame, inside the clamp limits.
            panel_map.transform.position = new Vector3(map_velocity.x, map_velocity.y, 0);
            // Both axes are clamped to the offset limits, and z ends at -10, not the 0 set on the
            // line before.
            panel_map.transform.position = new Vector3(Mathf.Clamp(panel_map.transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT), Mathf.Clamp(panel_map.transform.position.y, cameraOffsetDOWN, cameraOffsetUP), -10);
            map_velocity = Vector3.Lerp(map_velocity, Vector3.zero, _time);
            _time += Time.smoothDeltaTime;
        }
        else
        {
            _underInertia = false;
            _time = 0;
        }

        if (Input.touchCount == 1 && !prestigeSystem.anyWindowOpen)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                // Measured from where the map stands, so a drag moves it on from there.
                cam_startPos = Input.mousePosition - panel_map.transform.position;
                _underInertia = false;
            }

            if (touch.phase == TouchPhase.Moved)
            {
                cam_endPos = Input.mousePosition;
                // Grabbing 20 units right of the panel and moving to x=300 places the panel at
                // x=280, before clamping.
                map_velocity = cam_endPos - cam_startPos;
                panel_map.transform.position = new Vector3(map_velocity.x, map_velocity.y, 0);
                panel_map.transform.position = new Vector3(Mathf.Clamp(panel_map.transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT), Mathf.Clamp(panel_map.transform.position.y, cameraOffsetDOWN, cameraOffsetUP), -10);
            }

            if (touch.phase == TouchPhase.Ended)
            {
                _underInertia = true;
            }
        }
    }

    public void MapExit()
    {
        dataC.mapPanelOpen = false;
        gameObject.SetActive(false);
        UI.Instance.ShowRatePanel();
    }


}
