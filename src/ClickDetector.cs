/*
 * Moves the main camera by touch: a one-finger drag pans it, with inertia carrying on after
 * release, and a two-finger pinch changes its orthographic size, with the position kept inside the
 * four offset limits. Each frame Update checks for the double back press, then runs panning and
 * zooming only when the shared map panel flag is off, canMove is set and no glide is running.
 * After that it always calls SmoothMovement. StartCameraSmoothMovementToPos starts a glide that
 * SmoothMovement eases toward its target, while CameraInstantMovement jumps there at once.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class ClickDetector : MonoBehaviour
{
    private DataContainer dataC;
    public delegate void ClickDetection(Collider2D hit, bool canTouch);
    public static event ClickDetection OnClick;
    /// <summary>
    /// Set in Awake, so the last ClickDetector to wake is the one Instance returns.
    /// </summary>
    private static ClickDetector instance = null;
    public static ClickDetector Instance { get { return instance; } }

    Vector3 cameraStartPoint;
    Vector3 cameraEndPoint;

    /// <summary>
    /// World-space limits on the camera position: panning clamps x to LEFT..RIGHT and y to
    /// DOWN..UP, and UpdateCameraOffset recomputes UP.
    /// </summary>
    public float cameraOffsetUP;
    public float cameraOffsetDOWN;
    public float cameraOffsetLEFT; 
    public float cameraOffsetRIGHT;

    float cameraDistance;
    bool cameraMoving;

    bool touchMoved;
    /// <summary>
    /// Set while any touch is over a UI element and cleared when a touch ends; while it is set,
    /// one-finger panning is skipped.
    /// </summary>
    public bool uitouched;

    Vector2 lastWorldPosition;
    Vector2 lastCameraPosition;
    Vector2 lastTouchPosition;


    Vector3 worldPoint;
    Vector2 touchPosition;

    Vector2 newTouchPosition;

    Collider2D hit;

    Vector2 smoothTargetPos;
    public float smoothSpeed;
    float lastBackButton;

    /// <summary>
    /// True after a drag that ends at least 1 unit from its start; CameraMovement keeps applying
    /// cam_velocity until _time passes SmoothTime.
    /// </summary>
    bool _underInertia;
    bool smoothMovement;
    float _time = 0f;
    public float SmoothTime;

    Vector3 cam_startPos;
    Vector3 cam_endPos;
    Vector3 cam_offset;
    /// <summary>
    /// Last drag step, start point minus current point in world units, reused each frame as the
    /// inertia step.
    /// </summary>
    Vector3 cam_velocity;

    Vector3 touchOnePrev;
    Vector3 touchOne;
    Vector3 touchTwoPrev;
    Vector3 touchTwo;
    /// <summary>
    /// True from the first two-finger frame until a frame with any other touch count; that first
    /// frame only records positions.
    /// </summary>
    bool zooming;
    int touches;

    public bool canMove = true;

    float minMoveDistance;

    public float orthoZoomSpeed = 1f;
    public float cameraMinSize = 274f;
    public float cameraMaxSize = 640.16f;

    void Awake()
    {
        instance = this;
        dataC = DataContainer.Instance;
        // Integer division happens before the float conversion, so a 1080-pixel-wide screen gives
        // 21, not 21.6.
        minMoveDistance = Screen.width / 50;
    }

    void Start()
    {

    }

    private void CheckBackExit()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A second Escape (the Android back button) within two seconds of the first quits;
            // otherwise the press only opens the two-second window.
            if (Time.time - lastBackButton < 2f)
            {
                // exit
                Application.Quit();
            }
            else
            {
                lastBackButton = Time.time;
            }
        }
    }

    void Update()
    {
        CheckBackExit();
        // While a glide runs, touch input cannot pull the camera away from it.
        if (dataC.mapPanelOpen == false && canMove && smoothMovement == false)
        {
            CameraMovement();
            CameraZooming();
        }
        SmoothMovement();
    }

    public void CameraInstantMovement(Vector2 _position, float _zoom)
    {
        // z is fixed at -10, the depth the pan and glide code also use.
        gameObject.transform.position = new Vector3(_position.x, _position.y, -10f);
        Camera.main.orthographicSize = _zoom;
    }

    public void StartCameraSmoothMovementToPos(Vector2 _position, float _zoom)
    {
        // The target sits 60 units below the requested point, so (100, 300) becomes (100, 240). A
        // target under 0.6 units away starts no glide, and the zoom is not applied either.
        smoothTargetPos = new Vector3(_position.x, _position.y - 60f, -10f);
        if (Vector2.Distance(gameObject.transform.position, smoothTargetPos) >= 0.6f)
        {
            smoothMovement = true;
            Camera.main.orthographicSize = _zoom;
        }
    }

    void SmoothMovement()
    {
        if (smoothMovement == true)
        {
            // Each frame covers a fixed fraction of the remaining gap, so the glide slows as it
            // nears the target; smoothSpeed 5 at 60 fps moves about 8% of the gap per frame.
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(smoothTargetPos.x, smoothTargetPos.y, -10f), smoothSpeed * Time.deltaTime);
        }

        // This runs every frame, so smoothMovement clears as soon as the camera is within 0.6
        // units.
        if (Vector2.Distance(gameObject.transform.position, smoothTargetPos) < 0.6f)
        {
            smoothMovement = false;
        }
    }

    void CameraMovement() {
        // Lerp toward zero with t = _time shrinks the step each frame and returns zero once _time
        // reaches 1; when _time passes SmoothTime the inertia state resets.
        if (_underInertia && _time <= SmoothTime) {
            transform.position += new Vector3(cam_velocity.x, cam_velocity.y, 0);
            transform.position = new Vector3(
                Mathf.Clamp(transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT),
                Mathf.Clamp(transform.position.y, cameraOffsetDOWN, cameraOffsetUP),
                -10f);
            cam_velocity = Vector3.Lerp(cam_velocity, Vector3.zero, _time);
            _time += Time.smoothDeltaTime;
        }
        else {
            _underInertia = false;
            _time = 0f;
        }

        // Touches are checked in order, so a touch over UI sets the flag and any ending touch
        // clears it; otherwise the flag carries into later frames.
        foreach (var touch in Input.touches) {
            int id = touch.fingerId;
            if (EventSystem.current.IsPointerOverGameObject(id))
            {
                uitouched = true;
            }


            if (touch.phase == TouchPhase.Ended)
            {
                uitouched = false;
            }

        }
        if (Input.touchCount == 1 && uitouched == false)
        {
            var touch = Input.GetTouch(0);
            // A finger left on the screen after a pinch starts its drag where it is.
            if (touch.phase == TouchPhase.Began || zooming)
            {
                // Start and end are reset together, so a release without movement gives distance 0
                // and no inertia.
                cam_endPos = cam_startPos = (Camera.main.ScreenToWorldPoint(Input.mousePosition));
                _underInertia = false;
            }

            if (touch.phase == TouchPhase.Moved)
            {
                cam_endPos = (Camera.main.ScreenToWorldPoint(Input.mousePosition));
                // Dragging the finger right gives a negative x step, which moves the camera left
                // so the scene follows the finger.
                cam_velocity = (cam_startPos - cam_endPos);
                // Steps under 1 world unit leave the camera where it is.
                if (Vector2.Distance(cam_startPos, cam_endPos) >= 1f)
                {
                    transform.position += new Vector3(cam_velocity.x, cam_velocity.y, 0);
                    transform.position = new Vector3(
                        Mathf.Clamp(transform.position.x, cameraOffsetLEFT, cameraOffsetRIGHT),
                        Mathf.Clamp(transform.position.y, cameraOffsetDOWN, cameraOffsetUP),
                        -10f);
                }
            }

            if (touch.phase == TouchPhase.Ended)
            {
                if (Vector2.Distance(cam_startPos, cam_endPos) >= 1f)
                {
                    _underInertia = true;
                }
            }
        }
    }

    void CameraZooming()
    {
        if (Input.touchCount == 2)
        {
            var touch = Input.touches;
            
            

            if (!zooming)
            {

                // Positions are divided by the screen size, so they run from 0 to 1 on any
                // resolution.
                touchOnePrev = touchOne = new Vector2(touch[0].position.x / Screen.width, touch[0].position.y / Screen.height);
                touchTwoPrev  = touchTwo = new Vector2(touch[1].position.x / Screen.width, touch[1].position.y / Screen.height);
                zooming = true;
            }
            else
            {
                touches = 2;
                touchOne = new Vector2(touch[0].position.x / Screen.width, touch[0].position.y / Screen.height);
                touchTwo  = new Vector2(touch[1].position.x / Screen.width, touch[1].position.y / Screen.height);

                // zoom
                var d1 = touchOnePrev - touchTwoPrev;
                var d2 = touchOne - touchTwo;
                // Fingers moving apart give a negative dDist and a smaller size; a spread growing
                // from 0.3 to 0.4 with orthoZoomSpeed 1000 changes the size by -100.
                var dDist = d1.magnitude - d2.magnitude;
                Camera.main.orthographicSize += (dDist * orthoZoomSpeed) ;
                Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, cameraMinSize, cameraMaxSize) - 0.001f;
                
                // save positions for next frame
                touchOnePrev = touchOne;
                touchTwoPrev = touchTwo;
            }

            // This also clamps on the first pinch frame, which skips the block above.
            Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, cameraMinSize, cameraMaxSize);

            // Unlike panning, which clamps to a limit, a position at or past a limit is moved 1
            // unit inside it.
            if (Camera.main.transform.position.x >= cameraOffsetRIGHT) {
                Camera.main.transform.position = new Vector3(cameraOffsetRIGHT - 1f, Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            if (Camera.main.transform.position.x <= cameraOffsetLEFT) {
                Camera.main.transform.position = new Vector3(cameraOffsetLEFT + 1f, Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            if (Camera.main.transform.position.y >= cameraOffsetUP) {
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, cameraOffsetUP - 1f, Camera.main.transform.position.z);
            }
            if (Camera.main.transform.position.y <= cameraOffsetDOWN) {
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, cameraOffsetDOWN + 1f, Camera.main.transform.position.z);
            }

        }
        else
        {
            zooming = false;
        }
        

    }

    public void UpdateCameraOffset()
    {
        // Only the upper limit depends on the floor count; 4 floors gives 4 * 58 - 114 = 118.
        cameraOffsetUP = dataC.numberOfFloors * 58 - 114;
    }
}
