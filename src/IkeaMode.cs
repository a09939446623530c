/*
 * Furnishing mode for one selected floor. SetFloor records the tower, floor and room, moves a
 * highlight frame onto it, blocks tower movement through ClickDetector and opens the
 * IkeaPanelController panel for the room type. Exit and Buy hide the frame and allow movement
 * again. Only Exit also closes panel_ui.
 */
using UnityEngine;
public class IkeaMode : MonoBehaviour
{
    private static IkeaMode instance = null;
    private ClickDetector clickDetector;
    private IkeaPanelController ikeaPanelController;
    
    public bool ikeaModeON;
    public GameObject frame;
    public GameObject panel_ui;

    public int actualFloorNumer;
    public int actualTowerNumber;

    public GameObject actualRoom;

    public static IkeaMode Instance
    {
        get { return instance; }
    }
    void Awake()
    { 
        instance = this; 
    }
    /// <summary>
    /// Both singletons are read here rather than in Awake, because each one sets its instance in
    /// its own Awake.
    /// </summary>
    private void Start()
    {
        clickDetector = ClickDetector.Instance;
        ikeaPanelController = IkeaPanelController.Instance;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OpenIkeaMode()
    {
        ikeaModeON = true;
        
    }

    public void SetFloor(int _towerNumber,int _floorNumber,int _roomType, GameObject _room)
    {
        
        frame.SetActive(true);
        // Towers are 285 units apart and floors are 58 units apart. For example, tower 2 and floor
        // 3 give (570, 59.5).
        frame.transform.position = new Vector2(_towerNumber * 285, -114.5f + _floorNumber * 58);
        actualFloorNumer = _floorNumber;
        actualTowerNumber = _towerNumber;
        actualRoom = _room;

        // tower bloc movemnet

        clickDetector.canMove = false;

        // ui set

        panel_ui.SetActive(true);
        // _roomType is used directly as the panel index.
        ikeaPanelController.OpenPanel(_roomType);

    }
    /// <summary>
    /// Buy leaves panel_ui open, unlike Exit.
    /// </summary>
    public void Buy()
    {
       
        frame.SetActive(false);
        clickDetector.canMove = true;
        frame.SetActive(false);

       
    }
    public void Exit()
    {

        frame.SetActive(false);
        clickDetector.canMove = true;
        panel_ui.SetActive(false);
    }
}
