/*
 * Holds the game's shared state as a scene singleton: currency, prestige, the floors and interiors
 * of ten towers, the people walking to them, and assorted counters. Floors enter either through
 * AddFloor, which builds one floor during play, or through LoadFloors/LoadFloorsCloud, which fill
 * the per-tower lists from saved keys and then rebuild every tower in AddFloorOnStart. AddMoney
 * recomputes prestige from lifetime earnings each time it runs. BasicPrestige and SpecialPrestige
 * change state, call SavingScript.SaveAllData and reload scene 0, so the fresh instance starts
 * from what was just saved. Save and Load run only through SavingScript's static events, which
 * this object subscribes to in OnEnable and leaves in OnDisable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameAnalyticsSDK;

/// <summary>
/// Singleton component: Awake stores the newest instance, so after a scene reload Instance points
/// at the new object. Most fields are public so other components and the inspector can read and
/// write them directly.
/// </summary>
public class DataContainer : MonoBehaviour
{

    private static DataContainer instance;

    /// <summary>
    /// Returns null until this object's Awake has run, so other scripts should read it in Start or
    /// later.
    /// </summary>
    public static DataContainer Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Inspector-ordered array of Parameters records; the record type is declared at the bottom of
    /// this class.
    /// </summary>
    [SubjectNerd.Utilities.Reorderable]
    public Parameters[] parameters;

    /// <summary>
    /// Found in Awake; both prestige methods use it to save before reloading the scene.
    /// </summary>
    private SavingScript savingScript;
    private UI ui;

    /// <summary>
    /// Fetched in Awake with FindObjectOfType; AddFloor and AddFloorOnStart call its
    /// UpdateCameraOffset after floors change.
    /// </summary>
    private ClickDetector clickDetector;
    /// <summary>
    /// Fetched in Start from the manager's static field, so that manager must have set it before
    /// this Start runs.
    /// </summary>
    private SystemAchievementsManager systemAchievements;
    private Upgradescontroller upgradescontroller;
    StaffPanelController staffPanelController;

    /// GLOBAL VARIABLES ///
    [Header("GLOBAL VARIABLES")]
    public double prestigeMultiplier = 1;
    /// <summary>
    /// Restored from key "CF" only when that key exists or a cloud load is active; otherwise the
    /// inspector value stays.
    /// </summary>
    public double employeePrice = 300000;
    /// <summary>
    /// Loaded from key "C2" with a fallback of 1.
    /// </summary>
    public int globalIncomeMultiplier = 1;
    /// <summary>
    /// Set by CheckAllLvl to twice allMLvl each time all ten buildings pass the shared threshold.
    /// </summary>
    public int allIncomeMultiplier = 1;
    /// <summary>
    /// Tier factor chosen by CheckAllLvlMultiplier from allMLvl: 1, 2, 4 or 10.
    /// </summary>
    public int allMlvlMultiplier = 1;


    /// <summary>
    /// Number of times CheckAllLvl has found every building above the shared threshold; each step
    /// raises that threshold.
    /// </summary>
    public int allMLvl = 0;
    public int tvadMultiplier = 1;
    /// <summary>
    /// Loaded from "C13" with a fallback of 5, so a first run starts with 5.
    /// </summary>
    public int daily_diamonds = 5;
    public int b_Time_multiplier = 1;
    public int notifications = 1;
    public int adMultiplier = 1;
    public int ad_tickets = 0;

    /// <summary>
    /// These counters are written by Save under their own keys and read back by Load with a
    /// fallback of 0.
    /// </summary>
    public int ecomode;
    public int buyedUpgrades;
    public int buyedEmployees;
    public int buyedBonuses;
    public int ufoTaps;
    public int b_TimeAmount;
    public int gameRated;
    public int skipTicketsPerDay;
    public int p100Box;
    public int secondFreeBox;
    public int daysInARow;
    public int daysInARowRecord;




    [Header("TEXT")]
    public TextMeshProUGUI text_money;
    public TextMeshProUGUI text_diamonds;
    public TextMeshProUGUI text_prestige;

    [Header("CURRENCY")]
    public double money;
    public double money_all;
    public double diamonds;


    [Header("INCOME")]
    public double income_all;
    public double income_offline;
    /// <summary>
    /// Starts at 1 and rises by one per prestige; Start derives maximumTowerHeight from it.
    /// </summary>
    public int prestigeLvl = 1; //Lvl game
    /// <summary>
    /// Recomputed by AddMoney from money_all on every addition; it is not accumulated.
    /// </summary>
    public double prestige = 0;
    public double prestige_added = 0;
    /// <summary>
    /// Awake sets 10; Load overwrites it only when key "C8" exists or a cloud load is active.
    /// </summary>
    public double target_prestige;
    public GameObject lvl_gradient;




    [Header("FLOORS")]
    public GameObject canvas_world;
    public GameObject floor_prefab;
    public GameObject roof_prefab;
    public GameObject height_line;
    /// <summary>
    /// Floor cap per tower, set in Start to 30 + prestigeLvl * 10: level 1 gives 40, level 3 gives
    /// 60.
    /// </summary>
    public double maximumTowerHeight;
    /// <summary>
    /// Total floors across all towers; AddFloor checks floor achievements on this total.
    /// </summary>
    public int numberOfFloors = 0;
    /// <summary>
    /// One count per tower, indexed by business index 0–9; it also sets each new floor's height and
    /// the lengths LoadFloors reads.
    /// </summary>
    public List<int> numberOfFloorsInOneTower;


    [Header("TOWERS")]
    public List<Sprite> roomSprites_0;
    public List<Sprite> roomSprites_1;
    public List<Sprite> roomSprites_2;
    public List<Sprite> roomSprites_3;
    public List<Sprite> roomSprites_4;
    public List<Sprite> roomSprites_5;
    public List<Sprite> roomSprites_6;
    public List<Sprite> roomSprites_7;
    public List<Sprite> roomSprites_8;
    public List<Sprite> roomSprites_9;


    [Header("FLOORS DATA")]

    public List<int> floors;
    /// <summary>
    /// Room numbers of tower 0, one per floor from the bottom up; index i is floor i. Kept the same
    /// length as interiors_0, and likewise for towers 1–9 below.
    /// </summary>
    public List<int> floors_0;
    public List<int> floors_1;
    public List<int> floors_2;
    public List<int> floors_3;
    public List<int> floors_4;
    public List<int> floors_5;
    public List<int> floors_6;
    public List<int> floors_7;
    public List<int> floors_8;
    public List<int> floors_9;


    [Header("INTERIORS DATA")]
    public List<Sprite> sprite_interiors_0;



    /// <summary>
    /// Interior type per floor of tower 0; AddFloor appends 0 for each new floor, and Save reads
    /// interiors_N[i] for every index of floors_N.
    /// </summary>
    public List<int> interiors_0;
    public List<int> interiors_1;
    public List<int> interiors_2;
    public List<int> interiors_3;
    public List<int> interiors_4;
    public List<int> interiors_5;
    public List<int> interiors_6;
    public List<int> interiors_7;
    public List<int> interiors_8;
    public List<int> interiors_9;




    [Header("PERSONS")]
    public GameObject personsSpawn;
    public List<GameObject> persons_prefab; //prefab with script;
    public List<GameObject> persons_gameObjects;
    public int numberOfPersons = 0; //save | Number of Persons on game Start
    public List<int> persons; //persons with list value of floor they stay on; "-1" if stays on walk. Save it ...
    public List<int> personsType; //... and this.
    /// <summary>
    /// Parallel to persons and personsType: entry i of all three lists describes the same person,
    /// so they must grow and shrink together.
    /// </summary>
    public List<int> personsTowerTarget;

    /// <summary>
    /// Speech lines available to the people in the scene; nothing in this class reads from the
    /// list.
    /// </summary>
    public List<string> dialog_texts = new List<string>()
    {
        "THIS TOWER SHOULD BE MUCH HIGHER!",
        "I'M HAPPY CITIZEN.",
        "I SHOULD BUY A BOAT",
        "MORE FLOORS MEANS MORE MONEY!",
        "HIRE NEW EMPLOYEES, BOSS!",
        "BUY SOME TICKETS TO SKIP ADS, BOSS!",
        "I LIKE HOW YOU MANAGE OUR TOWER, BOSS!",
        "I LOVE ARCADE GAMES",
        "I WISH I COULD FLY.",
        "TELL KATE THAT WE HAVE TO GO BACK, BOSS!",
        "THEY'RE MINERALS MARIE.",
        "DRINK MILK, BOSS!",
        "ONCE I JOINED THE DARK SIDE, BUT I WASN'T LIKE IT",
        "SUIT UP, TED!",
        "I'M GONNA TEACH YOU HOW TO LIVE.",
        "MAYBE WE NEED TO MOVE TO ANOTHER CITY, BOSS?",
        "GOOD MORNING, BOSS!",
        "SAY MY NAME...",
        "LET'S GO SHOPPING!",
        "WE NEED MORE FLOORS!",
        "COFEE BREAK, BOSS.",
        "I'M YOUR FATHER LUKE",
        "I CAN SEE YOU, BOSS",
        "I REGRET NOTHING",
        "WATCH YOUR LANGUAGE, BOSS!",
        "FRIENDS DON'T LIE",
        "SHOULD I STAY OR SHOULD I GO?",
        "MAP PANEL IS AVAILABLE AFTER REACHING CERTAIN LEVEL!",
        "WAR, WAR NEVER CHANGES",
        "I'M SUCH A NERD",
        "I THINK THAT DEMO-DOGS ARE CUTE"
    };


    [Header("POOL")]
    public List<GameObject> hammer_gameObjects;
    public GameObject popup_hammer_prefab;


    public GameObject popup_money_prefab; //Numbers on Money Text on Start
    public GameObject popup_lvl_prefab;
    /// <summary>
    /// Pool of fifteen inactive level popups, parented to canvas_world in Start.
    /// </summary>
    public List<GameObject> popup_lvl_pool;

    

    /// <summary>
    /// One shared 1.2-second wait, reused by HideHammer and HidePopupLvl so each spawn does not
    /// allocate a new wait object.
    /// </summary>
    private WaitForSeconds wait = new WaitForSeconds(1.2f);
    /// <summary>
    /// Countdown for the level gradient; HideLvlGradient subtracts 0.5 per tick and ShowLvlGradient
    /// resets it to 1 to keep the gradient visible longer.
    /// </summary>
    private float timer_gradient = 1;

    /// <summary>
    /// One roof per tower, null until that tower gets its first floor; Awake creates the ten null
    /// slots.
    /// </summary>
    private List<GameObject> roofs;
    /// <summary>
    /// Animator of the most recently created roof; overwritten on each roof creation.
    /// </summary>
    private Animator anim_roof;
    /// <summary>
    /// Points at whichever roof was touched last by AddFloor or AddFloorOnStart; the cap branch of
    /// AddFloor calls ShowQButton on this roof.
    /// </summary>
    private RoofController roofController;


    [Header("TUTORIAL")]
    public List<int> tutorial_numbers;
    /// <summary>
    /// Save and Load each touch exactly eight entries, so this list needs at least eight elements.
    /// </summary>
    public List<int> newDayPanelsCollected;
    /// <summary>
    /// Read from PlayerPrefs keys "Tut_0"+i in LoadTutorialData, bypassing SavingScript.
    /// </summary>
    public List<int> tutorials_0_completed;
    /// <summary>
    /// True for each tower until its roof is created during the session; prevents a second roof
    /// being built for the same tower.
    /// </summary>
    private List<bool> firstFloorInSession;


    [Header("BUILDINGS DATA")]
    public List<ProgressionScript> buildings;
    public List<ProgressionUIPanel> progressionUIPanels;

    [Header("ACHIEVEMENTS")]
    public int[,] achievementsCompletion = new int[11, 55];
    //[0,0] bonus flag
    //[0,1] completion piece number
    //[0,2-10] gold,diamond,accomplished,invisible flag for all three categories
    //[0,11] bonus to be collected
    //[0,12] invisible bonus flag,used only for invisible diamonds (first business) achievement 10:[11-13]

    //First business
    //[1,0] flag to track completion 
    //[1,1] completion economic counter   
    //[1,2] completion click counter
    //[1,3] completion ad counter
    //[1,4] gold,diamond,accomplished,invisible(click gold+click diamond,ad gold+ad diamond) flag for all four categories
    //[1,12] invisible vip bonus paid flag, used only for invisible diamonds achievement
    //2-10 same structure


    [Header("MAP PANEL")]
    public bool mapPanelOpen;

    /// <summary>
    /// Saved under "C11" and "C12" and loaded with a fallback of 0.
    /// </summary>
    [Header("Staff Panel")]
    public int boxes_employee;
    public int boxes_bonus;
    /// <summary>
    /// Set by both prestige methods before the scene reload and saved under "C6", so the next
    /// session can tell a prestige just happened.
    /// </summary>
    public bool afterPrestige;

    /// <summary>
    /// Base and exponent of the divisor in the prestige formula of AddMoney and SpecialPrestige:
    /// with 10 and 6 the divisor is 1,000,000.
    /// </summary>
    public int prestige_int_1;
    public int prestige_int_2;

    /// <summary>
    /// Base and exponent of the divisor in BasicPrestige's target formula.
    /// </summary>
    public int target_prestige_int_1;
    public int target_prestige_int_2;

    /// <summary>
    /// Runs before any Start, so it prepares the lists that the load methods append into: the ten
    /// floors_N lists are replaced with empty lists on each scene load, the per-tower counts get
    /// ten zero slots, and the person lists start empty.
    /// </summary>
    void Awake()
    {
        // Latest instance wins, which matters after each prestige reloads the scene.
        instance = this;
        savingScript = FindObjectOfType<SavingScript>();

        //floors
        floors_0 = new List<int>();
        floors_1 = new List<int>();
        floors_2 = new List<int>();
        floors_3 = new List<int>();
        floors_4 = new List<int>();
        floors_5 = new List<int>();
        floors_6 = new List<int>();
        floors_7 = new List<int>();
        floors_8 = new List<int>();
        floors_9 = new List<int>();


        // Exactly ten slots, so business indexes must stay within 0–9; LoadFloors overwrites these
        // zeros with saved counts.
        numberOfFloorsInOneTower = new List<int>();
        for (int i = 0; i < 10; i++)
        {
            numberOfFloorsInOneTower.Add(0);
        }


        // All ten start true; the first floor built for a tower this session creates its roof and
        // clears its flag.
        firstFloorInSession = new List<bool>();
        for (int i = 0; i < 10; i++)
        {
            firstFloorInSession.Add(true);
        }



        // Null entries let the AddFloorOnStart passes skip snapping towers that have no floors.
        roofs = new List<GameObject>();
        for (int i = 0; i < 10; i++)
        {
            roofs.Add(null);
        }

        // Fresh lists each load; LoadPersons appends to them and AddPerson adds to all three
        // together.
        persons = new List<int>();
        personsType = new List<int>();
        personsTowerTarget = new List<int>();





        // UI and ClickDetector are found here because AddMoney and AddFloor use them as soon as
        // they are called.
        ui = FindObjectOfType<UI>();
        clickDetector = FindObjectOfType<ClickDetector>();

        // Default target before Load replaces it from "C8" when that key exists.
        target_prestige = 10;

        // Initialized here so the error events sent from AddMoney and RemoveMoney have a ready
        // SDK.
        GameAnalytics.Initialize();
    }

    /// <summary>
    /// Runs after every Awake, so the singletons fetched here are already set.
    /// </summary>
    void Start()
    {
        upgradescontroller = Upgradescontroller.Instance;
        systemAchievements = SystemAchievementsManager.instance;
        staffPanelController = StaffPanelController.Instance;

		// A balance of exactly 0 or 1 is raised by 2; this also goes through AddMoney, so
		// money_all and prestige grow too.
		if(money == 0 || money == 1)
		AddMoney(2);


        // Draws the starting diamond count before any change, then builds the two popup pools.
        UpdateDiamondsText();
        CreateHammerPool();
        CreateLvlPopupPool();


        // Cap is derived here, after Load has set prestigeLvl: level 2 allows 50 floors per tower.
        maximumTowerHeight = 30 + prestigeLvl * 10;

        // The marker uses the same 58-unit floor step: with a cap of 40 it sits at y = 2320.
        height_line.transform.position = new Vector2(0, (float)maximumTowerHeight * 58);


    }

    /// <summary>
    /// Ten pooled hammers; when all ten are active, SpawnHammer shows nothing.
    /// </summary>
    private void CreateHammerPool()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject hammer = Instantiate(popup_hammer_prefab, transform.position, Quaternion.identity);
            hammer_gameObjects.Add(hammer);
            hammer.SetActive(false);
        }
    }

    /// <summary>
    /// Fifteen pooled popups; when all are active, SpawnPopupLvl shows nothing.
    /// </summary>
    private void CreateLvlPopupPool()
    {
        for (int i = 0; i < 15; i++)
        {
            GameObject lvl_popup = Instantiate(popup_lvl_prefab, transform.position, Quaternion.identity);
            // Parented to the world canvas so the popups render with the world UI.
            lvl_popup.transform.SetParent(canvas_world.transform);
            popup_lvl_pool.Add(lvl_popup);
            lvl_popup.SetActive(false);
        }
    }


    //Floors
    //1
    public void AddFloor(int number,int businessIdx,int _interiorType)
    {
        // Adds one floor to tower businessIdx at its next free height, or at the cap shows the
        // roof button instead. The check uses the tallest of all towers, so once any tower reaches
        // maximumTowerHeight no floor is added to any tower: cap 40 with tower 2 at 40 refuses a
        // floor for tower 0 as well.
        if (numberOfFloorsInOneTower.Max() < maximumTowerHeight)
        {
            // Towers are 285 units apart and floors 58 apart from a base of -114.5: businessIdx 2
            // with 3 floors puts the new floor at (570, 59.5). The count is read before it is
            // incremented below, so it equals the new floor's index.
            GameObject floor = Instantiate(floor_prefab, new Vector2(businessIdx * 285, -114.5f + numberOfFloorsInOneTower[businessIdx] * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(number, _interiorType);//sets sprite type ,interior type type sprite

            // Shake and sound fire 0.45 seconds later; Invoke finds CamShake by name, so renaming
            // it breaks the call silently.
            Invoke("CamShake", 0.45f);
            // Keeps interiors_N one entry longer in step with floors_N, which Save relies on.
            AddInteriorToList(businessIdx);
            // First floor of the tower: the roof is created one floor step up, -114.5 + 58 =
            // -56.5, and its text is updated once.
            if (numberOfFloorsInOneTower[businessIdx] == 0)
            {
                roofs[businessIdx] = Instantiate(roof_prefab, new Vector2(businessIdx * 285, -56.5f), Quaternion.identity);
                anim_roof = roofs[businessIdx].GetComponent<Animator>();
                roofController = roofs[businessIdx].GetComponent<RoofController>();
                roofController.UpdateText(); //First-Price-Text-Update
                firstFloorInSession[businessIdx] = false;
            }
            else
            {
                // Later floors move the existing roof; the final target wins: with 3 floors before
                // this one the roof heads to -114.5 + 58 * 4 = 117.5.
                roofController = roofs[businessIdx].GetComponent<RoofController>();
                roofController.currentTargetPos = new Vector2(roofs[businessIdx].transform.position.x, roofs[businessIdx].transform.position.y + 58);
                roofController.currentTargetPos = new Vector2(businessIdx * 285, -114.5f + 58 * (numberOfFloorsInOneTower[businessIdx] + 1));
                roofController.StartMoving();//Roof goes up with Animation
            }

            // Lists are updated before the counters so both use the same index for this floor.
            AddToFloorLists(number, businessIdx);
            // Per-tower and total counters both rise by one; Save writes both.
            numberOfFloorsInOneTower[businessIdx]++; //Number of floors in THAT business
            numberOfFloors++; //Number of floors TOTAL            

            // Called after the counts change so the camera offset sees the new height.
            clickDetector.UpdateCameraOffset();



            // Floor achievements are checked only when the total lands exactly on 5, 10, 20, 30 or
            // 40.
            if (numberOfFloors == 5 || numberOfFloors == 10 || numberOfFloors == 20 || numberOfFloors == 30 || numberOfFloors == 40)
            {
                systemAchievements.CheckFloorAchievement(numberOfFloors);
            }
        }
        else
        {
            // Uses the roof referenced last, not necessarily the roof of businessIdx.
            roofController.ShowQButton();
        }

        // Runs whether or not a floor was added.
        ui.CheckMainButtonsVisibility();
    }

    /// <summary>
    /// Appends a 0 interior for the new floor; an index outside 0–9 adds nothing.
    /// </summary>
    private void AddInteriorToList(int businessIdx)
    {
        switch (businessIdx)
        {
            case 0:
                interiors_0.Add(0);
                break;
            case 1:
                interiors_1.Add(0);
                break;
            case 2:
                interiors_2.Add(0);
                break;
            case 3:
                interiors_3.Add(0);
                break;
            case 4:
                interiors_4.Add(0);
                break;
            case 5:
                interiors_5.Add(0);
                break;
            case 6:
                interiors_6.Add(0);
                break;
            case 7:
                interiors_7.Add(0);
                break;
            case 8:
                interiors_8.Add(0);
                break;
            case 9:
                interiors_9.Add(0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Appends the room number to the tower's list; an index outside 0–9 adds nothing, leaving the
    /// counters in AddFloor ahead of the lists.
    /// </summary>
    private void AddToFloorLists(int number, int listNumber)
    {
        switch (listNumber)
        {
            case 0:
                floors_0.Add(number);
                break;
            case 1:
                floors_1.Add(number);
                break;
            case 2:
                floors_2.Add(number);
                break;
            case 3:
                floors_3.Add(number);
                break;
            case 4:
                floors_4.Add(number);
                break;
            case 5:
                floors_5.Add(number);
                break;
            case 6:
                floors_6.Add(number);
                break;
            case 7:
                floors_7.Add(number);
                break;
            case 8:
                floors_8.Add(number);
                break;
            case 9:
                floors_9.Add(number);
                break;
        }
    }






    /// <summary>
    /// Activates the first inactive pooled hammer near pos and schedules it to hide after 1.2
    /// seconds; at most one hammer per call.
    /// </summary>
    public void SpawnHammer(Vector2 pos)
    {
        for (int i = 0; i < hammer_gameObjects.Count; i++)
        {
            if (hammer_gameObjects[i].activeInHierarchy == false)
            {
                // Integer Random.Range excludes its maximum, so each offset is from -5 to 4.
                hammer_gameObjects[i].transform.position = pos + new Vector2(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5));
                hammer_gameObjects[i].SetActive(true);
                StartCoroutine(HideHammer(hammer_gameObjects[i]));
                break;
            }
        }
    }

    /// <summary>
    /// Same pooling as SpawnHammer over fifteen popups, restarting the popup animation from the
    /// beginning.
    /// </summary>
    public void SpawnPopupLvl(Vector2 pos)
    {
        for (int i = 0; i < popup_lvl_pool.Count; i++)
        {
            if (popup_lvl_pool[i].activeInHierarchy == false)
            {
                // Offsets span -90 to 89 horizontally and -50 to 49 vertically because the integer
                // maximum is excluded.
                popup_lvl_pool[i].transform.position = pos + new Vector2(UnityEngine.Random.Range(-90, 90), UnityEngine.Random.Range(-50, 50));
                popup_lvl_pool[i].SetActive(true);
                popup_lvl_pool[i].GetComponentInChildren<Animator>().Play("Money_popup");
                StartCoroutine(HidePopupLvl(popup_lvl_pool[i]));
                break;
            }
        }
    }

    /// <summary>
    /// True while a HideLvlGradient coroutine is running, so only one runs at a time.
    /// </summary>
    private bool gradientShow;
    /// <summary>
    /// The first call shows the gradient and starts its countdown; calls while it is visible only
    /// move it and reset the countdown to 1, extending the display instead of starting another
    /// coroutine.
    /// </summary>
    public void ShowLvlGradient(Vector2 pos)
    {
        if (gradientShow == false)
        {
            lvl_gradient.transform.position = pos;
            lvl_gradient.SetActive(true);
            lvl_gradient.GetComponent<Animator>().Play("lvl_gradient");
            StartCoroutine(HideLvlGradient(lvl_gradient));
            gradientShow = true;
        }
        else
        {
            lvl_gradient.transform.position = pos;
            timer_gradient = 1f;
        }

    }

    /// <summary>
    /// Returns the hammer to the pool after the shared 1.2-second wait.
    /// </summary>
    IEnumerator HideHammer(GameObject hammer)
    {
        yield return wait;
        hammer.SetActive(false);
    }

    IEnumerator HidePopupLvl(GameObject popup)
    {
        yield return wait;
        popup.SetActive(false);
    }

    /// <summary>
    /// Ticks every 0.5 seconds until timer_gradient reaches 0. Shown at t = 0 and shown again at t
    /// = 0.7: the tick at 0.5 leaves 0.5, the reset makes it 1, ticks at 1.0 and 1.5 reach 0, and
    /// the gradient hides at about 1.5 seconds.
    /// </summary>
    IEnumerator HideLvlGradient(GameObject popup)
    {
        var waits = new WaitForSeconds(0.5f);

        while (timer_gradient > 0)
        {
            yield return waits;
            timer_gradient -= 0.5f;
        }

        // Clearing the flag and restoring the timer lets the next ShowLvlGradient start a new
        // cycle.
        popup.SetActive(false);
        gradientShow = false;
        timer_gradient = 1f;
    }

    //2 Load
    private void AddFloorOnStart()
    {
        //PLayerPREFS Tower 1
        for (int i = 0; i < floors_0.Count; i++)
        {

            // Rebuilds tower 0 from floors_0 and interiors_0; interiors_0 must be at least as long
            // as floors_0. Floor i sits at y = -114.5 + 58 * i.
            GameObject floor = Instantiate(floor_prefab, new Vector2(0, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_0[i], interiors_0[i]);


                // The first floor of the session creates the roof, and each later floor sends it
                // one step higher, to -114.5 + 58 * (i + 1).
                if (firstFloorInSession[0] == true)
                {
                    roofs[0] = Instantiate(roof_prefab, new Vector2(0, -56.5f), Quaternion.identity);
                    anim_roof = roofs[0].GetComponent<Animator>();

                    roofController = roofs[0].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[0] = false;
                }
                else
                {
                    roofController = roofs[0].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[0].transform.position.x,
                        roofs[0].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(0, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation

                }
        }

        // Snaps the roof straight to its final height so loading does not wait for the animation:
        // 5 floors give -114.5 + 290 = 175.5. This reads numberOfFloorsInOneTower, so the counts
        // must be loaded before this method runs.
        if (roofs[0] != null)
        {
            roofs[0].transform.position = new Vector2(roofs[0].transform.position.x, -114.5f + 58 * numberOfFloorsInOneTower[0]);
        }
        //PLayerPREFS Tower 2
        for (int i = 0; i < floors_1.Count; i++)
        {
            // Tower 1 repeats the same steps at x = 285; each later tower adds another 285.
            GameObject floor = Instantiate(floor_prefab, new Vector2(285, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_1[i], interiors_1[i]);                          

                if (firstFloorInSession[1] == true)
                {
                    roofs[1] = Instantiate(roof_prefab, new Vector2(285, -56.5f), Quaternion.identity);
                    anim_roof = roofs[1].GetComponent<Animator>();

                    roofController = roofs[1].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[1] = false;
                }
                else
                {
                    roofController = roofs[1].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[1].transform.position.x,
                        roofs[1].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(285, -114.5f + 58 * (i + 1));
                    roofController.StartMoving(); //Roof goes up with Animation
                }
        }
        if (roofs[1] != null)
        {
            roofs[1].transform.position = new Vector2(roofs[1].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[1]);
        }


        //PLayerPREFS Tower 3
        for (int i = 0; i < floors_2.Count; i++)
        {

            // Tower 2 at x = 570, with the same roof creation, raising and final snap.
            GameObject floor = Instantiate(floor_prefab, new Vector2(570, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_2[i], interiors_2[i]);

                if (firstFloorInSession[2] == true)
                {
                    roofs[2] = Instantiate(roof_prefab, new Vector2(570, -56.5f), Quaternion.identity);
                    anim_roof = roofs[2].GetComponent<Animator>();

                    roofController = roofs[2].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[2] = false;
                }
                else
                {
                    roofController = roofs[2].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[2].transform.position.x,
                        roofs[2].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(570, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[2] != null)
        {
            roofs[2].transform.position = new Vector2(roofs[2].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[2]);
        }


        //PLayerPREFS Tower 4
        for (int i = 0; i < floors_3.Count; i++)
        {
            GameObject floor = Instantiate(floor_prefab, new Vector2(855, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_3[i], interiors_3[i]);

                if (firstFloorInSession[3] == true)
                {
                    roofs[3] = Instantiate(roof_prefab, new Vector2(855, -56.5f), Quaternion.identity);
                    anim_roof = roofs[3].GetComponent<Animator>();

                    roofController = roofs[3].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[3] = false;
                }
                else
                {
                    roofController = roofs[3].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[3].transform.position.x,
                        roofs[3].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(855, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[3] != null)
        {
            roofs[3].transform.position = new Vector2(roofs[3].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[3]);
        }



        //PLayerPREFS Tower 5
        for (int i = 0; i < floors_4.Count; i++)
        {
            GameObject floor = Instantiate(floor_prefab, new Vector2(1140, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_4[i], interiors_4[i]);
            
                if (firstFloorInSession[4] == true)
                {
                    roofs[4] = Instantiate(roof_prefab, new Vector2(1140, -56.5f), Quaternion.identity);
                    anim_roof = roofs[4].GetComponent<Animator>();

                    roofController = roofs[4].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[4] = false;
                }
                else
                {
                    roofController = roofs[4].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[4].transform.position.x,
                        roofs[4].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(1140, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[4] != null)
        {
            roofs[4].transform.position = new Vector2(roofs[4].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[4]);
        }


        //PLayerPREFS Tower 6
        for (int i = 0; i < floors_5.Count; i++)
        {
            GameObject floor = Instantiate(floor_prefab, new Vector2(1425, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_5[i], interiors_5[i]);

                if (firstFloorInSession[5] == true)
                {
                    roofs[5] = Instantiate(roof_prefab, new Vector2(1425, -56.5f), Quaternion.identity);
                    anim_roof = roofs[5].GetComponent<Animator>();

                    roofController = roofs[5].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[5] = false;
                }
                else
                {
                    roofController = roofs[5].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[5].transform.position.x,
                        roofs[5].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(1425, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[5] != null)
        {
            roofs[5].transform.position = new Vector2(roofs[5].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[5]);
        }


        //PLayerPREFS Tower 7
        for (int i = 0; i < floors_6.Count; i++)
        {

            GameObject floor = Instantiate(floor_prefab, new Vector2(1710, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_6[i], interiors_6[i]);

                if (firstFloorInSession[6] == true)
                {
                    roofs[6] = Instantiate(roof_prefab, new Vector2(1710, -56.5f), Quaternion.identity);
                    anim_roof = roofs[6].GetComponent<Animator>();

                    roofController = roofs[6].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[6] = false;
                }
                else
                {
                    roofController = roofs[6].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[6].transform.position.x,
                        roofs[6].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(1710, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[6] != null)
        {
            roofs[6].transform.position = new Vector2(roofs[6].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[6]);
        }


        //PLayerPREFS Tower 8
        for (int i = 0; i < floors_7.Count; i++)
        {
            GameObject floor = Instantiate(floor_prefab, new Vector2(1995, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_7[i], interiors_7[i]);

                if (firstFloorInSession[7] == true)
                {
                    roofs[7] = Instantiate(roof_prefab, new Vector2(1995, -56.5f), Quaternion.identity);
                    anim_roof = roofs[7].GetComponent<Animator>();

                    roofController = roofs[7].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[7] = false;
                }
                else
                {
                    roofController = roofs[7].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[7].transform.position.x,
                        roofs[7].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(1995, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[7] != null)
        {
            roofs[7].transform.position = new Vector2(roofs[7].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[7]);
        }


        //PLayerPREFS Tower 9
        for (int i = 0; i < floors_8.Count; i++)
        {
            GameObject floor = Instantiate(floor_prefab, new Vector2(2280, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_8[i], interiors_8[i]);

                if (firstFloorInSession[8] == true)
                {
                    roofs[8] = Instantiate(roof_prefab, new Vector2(2280, -56.5f), Quaternion.identity);
                    anim_roof = roofs[8].GetComponent<Animator>();

                    roofController = roofs[8].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[8] = false;
                }
                else
                {
                    roofController = roofs[8].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[8].transform.position.x,
                        roofs[8].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(2280, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[8] != null)
        {
            roofs[8].transform.position = new Vector2(roofs[8].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[8]);
        }


        //PLayerPREFS Tower 10
        for (int i = 0; i < floors_9.Count; i++)
        {
            // Tower 9, the last, at x = 2565 = 9 * 285.
            GameObject floor = Instantiate(floor_prefab, new Vector2(2565, -114.5f + i * 58), Quaternion.identity);
            floor.GetComponent<RoomController>().SetRoomOnStart(floors_9[i], interiors_9[i]);

                if (firstFloorInSession[9] == true)
                {
                    roofs[9] = Instantiate(roof_prefab, new Vector2(2565, -56.5f), Quaternion.identity);
                    anim_roof = roofs[9].GetComponent<Animator>();

                    roofController = roofs[9].GetComponent<RoofController>();
                    roofController.UpdateText(); //First-Price-Text-Update
                    firstFloorInSession[9] = false;
                }
                else
                {
                    roofController = roofs[9].GetComponent<RoofController>();
                    roofController.currentTargetPos = new Vector2(roofs[9].transform.position.x,
                        roofs[9].transform.position.y + 58);
                    roofController.currentTargetPos = new Vector2(2565, -114.5f + 58 * (i + 1));
                    roofController.StartMoving();//Roof goes up with Animation
                }
        }
        if (roofs[9] != null)
        {
            roofs[9].transform.position = new Vector2(roofs[9].transform.position.x,  -114.5f + 58 * numberOfFloorsInOneTower[9]);
        }

        // One camera update after all ten towers are rebuilt.
        clickDetector.UpdateCameraOffset();
    }

    /// <summary>
    /// Called only by name through Invoke from AddFloor.
    /// </summary>
    private void CamShake()
    {
        CameraShake.Shake(0.4f, 6);
        SoundController.Instance.PlaySound(6);
    }

    //Persons
    public void AddPerson(int floor, int type, int tower)
    {
        // Spawns a person who walks to the given floor and tower, unless the count at index type
        // is at the cap. The three parallel lists and persons_gameObjects all grow by one
        // together.
        if (numberOfFloorsInOneTower[type] < maximumTowerHeight)
        {
            // type selects the prefab, so it must be a valid index into persons_prefab.
            GameObject person = Instantiate(persons_prefab[type],personsSpawn.transform.position, Quaternion.identity);
            person.GetComponent<PersonController>().targetFloor = floor;
            person.GetComponent<PersonController>().targetTower = tower;

            // Appended in the same order in all three lists so index i keeps describing one
            // person.
            persons.Add(floor);
            personsType.Add(type);
            personsTowerTarget.Add(tower);

            persons_gameObjects.Add(person);
            numberOfPersons++;
        }
    }

    /// <summary>
    /// Spawns a GameObject for every stored person. The first pass with updateInt at 0 sets it to 1
    /// and assigns new random targets; later passes reuse the stored floor and tower.
    /// </summary>
    public void AddPersonOnStart()
    {
        // Save writes updateInt under "C31", so the randomizing branch runs once per save.
        if (updateInt == 0)
        {
            updateInt = 1;
            for (int i = 0; i < persons.Count; i++)
            {
                // Each person starts 20 to 119 units right of the spawn point.
                int randomPos = UnityEngine.Random.Range(20, 120);
                Vector2 pos = new Vector2(personsSpawn.transform.position.x + randomPos, personsSpawn.transform.position.y);
                GameObject person = Instantiate(persons_prefab[personsType[i]], pos, Quaternion.identity);

                // The stored value is used as an index into the per-tower counts and then replaced
                // with a random floor below that count; if that count is 0, Random.Range(0, 0)
                // returns 0.
                persons[i] = UnityEngine.Random.Range(0, numberOfFloorsInOneTower[persons[i]]);
                person.GetComponent<PersonController>().targetFloor = persons[i];
                // The tower comes from the flat floors list at the new floor index and is also
                // written back to personsTowerTarget.
                person.GetComponent<PersonController>().targetTower = floors[persons[i]];
                personsTowerTarget[i] = floors[persons[i]];

                persons_gameObjects.Add(person);
            }
        }
        else
        {
            // Later loads keep the saved targets unchanged.
            for (int i = 0; i < persons.Count; i++)
            {
                int randomPos = UnityEngine.Random.Range(20, 120);
                Vector2 pos = new Vector2(personsSpawn.transform.position.x + randomPos, personsSpawn.transform.position.y);
                GameObject person = Instantiate(persons_prefab[personsType[i]], pos, Quaternion.identity);

                person.GetComponent<PersonController>().targetFloor = persons[i];
                person.GetComponent<PersonController>().targetTower = personsTowerTarget[i];

                persons_gameObjects.Add(person);
            }
        }
    }

    /// <summary>
    /// Persisted under "C31"; 0 means AddPersonOnStart will assign new random targets on its next
    /// call.
    /// </summary>
    public int updateInt; //for loading











    /// <summary>
    /// Sums each building's offline contribution into income_offline, starting from 0.
    /// </summary>
    public void CountOfflineIncome()
    {
        income_offline = 0;

        for (int i = 0; i < buildings.Count; i++)
        {
            income_offline += buildings[i].AddToOfflineIncome();
        }
    }

    /// <summary>
    /// Sums income per unit of production time over buildings with level above 0: income 10 and
    /// time 2 add 5.
    /// </summary>
    public void CountAllIncome()
    {
        income_all = 0;

        for (int i = 0; i < buildings.Count; i++)
        {
            // Level-0 buildings are skipped.
            if (buildings[i].lvl > 0)
            {
                income_all += ((buildings[i].income / buildings[i].productionTime));
            }
        }
    }

    //Money-Logic//
    //+
    public void AddMoney(double m)
    {
        // Adds m to money, reports a negative m or a drop from positive to negative to
        // GameAnalytics without stopping, then adds m to lifetime earnings and recomputes
        // prestige.
        var startMoney = money;

        // The exceptions are thrown and caught here only to send a report; the change to money has
        // already happened and stays.
        try
        {
            money += m;
            if(m < 0)
            {
                throw new Exception("AddMoney: You are adding negative m value to the money");
            }
            if (startMoney > 0 && money < 0)
            {
                throw new Exception("AddMoney: Money gets negative now!");
            }
        }
        catch(Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, e.ToString());
        }
        


        // money_all also receives a negative m.
        money_all += m;
        // prestige = 450000 * sqrt(money_all / base^exponent). With base 10, exponent 6 and
        // money_all 4,000,000 the result is 450000 * 2 = 900,000. A divisor of 0 gives infinity
        // rather than an exception.
        prestige = 450000 * Math.Sqrt(money_all / Math.Pow(prestige_int_1, prestige_int_2));//+++      

        UpdateMoneyText();
        UpdatePrestigeText();
    }

    /// <summary>
    /// Returns true only while money is below zero.
    /// </summary>
    private bool CheckNegative()
    {
        if (money < 0)
            return true;
        else
            return false;
    }

    //-
    public void RemoveMoney(double m)
    {
        // Subtracts m, reports the same two conditions to GameAnalytics, then checks them again
        // and throws to the caller. Money is already reduced when that throw happens, and the
        // second check throws whenever money is negative, even if it was negative before. It does
        // not refresh the money text or prestige.
        var startMoney = money;

        try
        {
            money -= m;
            if (m < 0)
            {
                throw new Exception("RemoveMoney: You are removing negative m value from the money");
            }
            if (startMoney > 0 && money < 0)
            {
                throw new Exception("RemoveMoney: Money gets negative now!");
            }
        }
        catch (Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, e.ToString());
        }

        // Rethrown outside the try so the caller sees the error after it has been reported.
        if (m < 0)
        {
            throw new Exception("RemoveMoney: You are removing negative m value from the money");
        }

        if (money < 0)
        {
            throw new Exception("RemoveMoney: Money gets negative now!");
        }
    }


    /// <summary>
    /// Money text starts with a TextMeshPro sprite tag at index 2, then the value formatted by
    /// ui.IntegerSystem.
    /// </summary>
    public void UpdateMoneyText()
    {
        text_money.text = "<sprite=2> " + ui.IntegerSystem(money, true);
    }

    /// <summary>
    /// Shows prestige plus prestige_added, the same sum the prestige methods turn into
    /// prestigeMultiplier.
    /// </summary>
    private void UpdatePrestigeText()
    {
        text_prestige.text = ui.IntegerSystem(prestige + prestige_added, true);
    }
    #region diamonds
    /// <summary>
    /// Adds without checks and redraws; a negative m lowers the balance.
    /// </summary>
    public void AddDiamonds(double m)
    {
        diamonds += m;
        UpdateDiamondsText();
    }

    /// <summary>
    /// Subtracts without checks, so the balance can go below zero; callers check first, as
    /// SpecialPrestige does.
    /// </summary>
    public void RemoveDiamonds(double m)
    {
        diamonds -= m;
        UpdateDiamondsText();
    }

    /// <summary>
    /// Switches the second argument of ui.IntegerSystem at 1000, so small counts and large counts
    /// are formatted differently.
    /// </summary>
    public void UpdateDiamondsText()
    {
        if (diamonds < 1000)
        {
            text_diamonds.text = ui.IntegerSystem(diamonds, false);
        }
        else
        {
            text_diamonds.text = ui.IntegerSystem(diamonds, true);
        }
    }
    #endregion

    //BASIC
    public void BasicPrestige()
    {
        // Full reset: raises the level, keeps prestige as a multiplier, zeros money, floors,
        // people, building and upgrade progress, then saves and reloads scene 0 so the rebuilt
        // scene loads the reset state.
        prestigeLvl++;
        // Multiplier is twice the total prestige: 900,000 plus 100,000 added gives 2,000,000.
        prestigeMultiplier = (prestige + prestige_added) * 2;
        money = 0;
        // Lifetime earnings are weighted by 1 + 0.8 * P / 5, where P is total prestige: P = 5
        // gives money_all * 1.8 before the square root.
        target_prestige =450000 * Math.Sqrt((money_all + money_all * 0.8f * (prestige + prestige_added) / 5f) / Math.Pow(target_prestige_int_1,target_prestige_int_2));
        // Above level 7 the exponent grows by prestigeLvl / 4 using integer division: level 8 adds
        // 2 and level 12 adds 3, which shrinks the target.
        if (prestigeLvl > 7)
        {
            target_prestige = 450000 * Math.Sqrt((money_all + money_all * 0.8f * (prestige + prestige_added) / 5f) / Math.Pow(target_prestige_int_1, target_prestige_int_2+(prestigeLvl/4)));
        }

        // Total count and all per-tower room lists are cleared; the per-tower counts are zeroed in
        // the building loop below.
        numberOfFloors = 0;
        floors_0.Clear();
        floors_1.Clear();
        floors_2.Clear();
        floors_3.Clear();
        floors_4.Clear();
        floors_5.Clear();
        floors_6.Clear();
        floors_7.Clear();
        floors_8.Clear();
        floors_9.Clear();

        // Count set to 0 so the next LoadPersons reads no people from "CE".
        numberOfPersons = 0;
        persons.Clear();

        // Saved with the rest so the next session knows a prestige just happened.
        afterPrestige = true;

        // Resets each building to level 0 with its starting production time and multipliers of 1,
        // and stops its UI event.
        for (int i = 0; i < buildings.Count; i++)
        {
            buildings[i].lvl = 0;
            // Uses the building index for the tower count, tying building i to tower i.
            numberOfFloorsInOneTower[i] = 0;
            buildings[i].masterlvl = 0;
            buildings[i].incomeMLvlMultiplier = 1;
            buildings[i].productionTime = buildings[i].startProductionTime;
            buildings[i].StopUIEvent();
            buildings[i].upgradesMultiplier = 1;
        }

        // Every upgrade level returns to 0.
        for (int j = 0; j < upgradescontroller.upgradeLvls.Count; j++)
        {
            upgradescontroller.upgradeLvls[j] = 0;
        }

        // Every employee gets assigned = -1.
        for (int k = 0; k < staffPanelController.employees.Count; k++)
        {
			staffPanelController.employees[k].assigned = -1;
		}

        // Save must finish before the reload, since the new scene's Load reads these values back.
        savingScript.SaveAllData();
        // Reloading destroys this object; OnDisable then removes it from the save and load events.
        SceneManager.LoadScene(0);
    }

    //SPECIAL

    public void SpecialPrestige()
    {
        // Costs 300 diamonds; money, floors and buildings are kept. Only the level, multiplier,
        // target and diamonds change before saving and reloading.
        if (diamonds >= 300)
        {
            prestigeLvl++;
            prestigeMultiplier = (prestige + prestige_added) * 2;
            // target = 5000 * sqrt(1.5 * money_all / base^exponent) * sqrt(prestigeLvl), using the
            // level already raised: level 4 doubles the square-root term.
            target_prestige = 5000 * Math.Sqrt((money_all+money_all*0.5) / Math.Pow(prestige_int_1, prestige_int_2)) * (Math.Sqrt(prestigeLvl));
            afterPrestige = true;
            // Diamonds are subtracted directly, so the diamond text is not redrawn before the
            // reload.
            diamonds -= 300;
            savingScript.SaveAllData();
            SceneManager.LoadScene(0);
        }
        else
        {
            // Below 300 diamonds nothing changes and the purchase window opens instead.
            ui.OpenDiamondsPurchaseWindow();
        }
    }

    /// <summary>
    /// Scales target_prestige by a factor chosen from prestigeLvl: level 7 turns a target of 1000
    /// into 2800, and levels outside 4–13 keep a factor of 1.
    /// </summary>
    private void MultiplyTargetOnSomeLevels()
    {
        float multiplier = 1;

        switch (prestigeLvl)
        {
            case 4:
                multiplier = 1.1f;
                break;
            case 5:
                multiplier = 1.1f;
                break;
            case 6:
                multiplier = 1.8f;
                break;
            case 7:
                multiplier = 2.8f;
                break;
            case 8:
                multiplier = 3;
                break;
            case 9:
                multiplier = 2.5f;
                break;
            case 10:
                multiplier = 1.9f;
                break;
            case 11:
                multiplier = 1.9f;
                break;
            case 12:
                multiplier = 1.9f;
                break;
            case 13:
                multiplier = 1.8f;
                break;
            default:
                break;
        }

        // The factor is a float, so the product is widened to double before it is stored.
        target_prestige *= multiplier;
    }
    /// <summary>
    /// Handler for SavingScript's save event. Every key written here must match the key Load,
    /// LoadFloors or LoadPersons reads. List entries use a prefix plus their index, so "C1E0"+10
    /// and "C1E1"+0 stay distinct.
    /// </summary>
    void Save()
    {

        savingScript.SaveDouble(income_all, "C1");
        savingScript.SaveInt(globalIncomeMultiplier, "C2");
        savingScript.SaveInt(allIncomeMultiplier, "C3");
        savingScript.SaveDouble(prestige, "C4");
        savingScript.SaveDouble(prestigeMultiplier, "C5");
        savingScript.SaveBool(afterPrestige, "C6");
        savingScript.SaveInt(prestigeLvl, "C7");
        savingScript.SaveDouble(target_prestige, "C8");
        savingScript.SaveInt(allMLvl, "C9");

        savingScript.SaveDouble(money, "CA");
        savingScript.SaveDouble(diamonds, "CB");
        savingScript.SaveDouble(money_all, "CC");

        savingScript.SaveInt(numberOfFloors, "CD");


        // One count per tower under "CD"+index; LoadFloors reads these before the room lists.
        for (int i = 0; i < numberOfFloorsInOneTower.Count; i++)
        {
            savingScript.SaveInt(numberOfFloorsInOneTower[i], "CD" + i);
        }


        // The person count is saved separately from the lists; the load methods read "CE" entries.
        savingScript.SaveInt(numberOfPersons, "CE");
        savingScript.SaveDouble(employeePrice, "CF");

        // tvadMultiplier is written under both "C10" and "C23"; Load reads "C23" last, so that
        // value wins.
        savingScript.SaveInt(tvadMultiplier, "C10");
        savingScript.SaveInt(boxes_employee, "C11");
        savingScript.SaveInt(boxes_bonus, "C12");
        savingScript.SaveInt(daily_diamonds, "C13");
        savingScript.SaveInt(ad_tickets, "C14");
        savingScript.SaveDouble(prestige_added, "C15");
        savingScript.SaveInt(ecomode, "C16");

        savingScript.SaveInt(buyedUpgrades, "C17");
        savingScript.SaveInt(buyedEmployees, "C18");
        savingScript.SaveInt(buyedBonuses, "C19");
        savingScript.SaveInt(ufoTaps, "C1A");

        savingScript.SaveInt(b_TimeAmount, "C1B");
        savingScript.SaveInt(gameRated, "C1C");


        // Writes floors.Count entries, while LoadFloors reads back the saved total "CD" entries,
        // so the two counts need to agree.
        for (int i = 0; i < floors.Count; i++)
        {
            savingScript.SaveInt(floors[i], "C1D" + i);
        }

        // Room and interior of each floor share the index, so interiors_0 must be at least as long
        // as floors_0.
        for (int i = 0; i < floors_0.Count; i++)
        {
            savingScript.SaveInt(floors_0[i], "C1E0" + i);
            savingScript.SaveInt(interiors_0[i], "Ci1E0" + i);
        }

        for (int i = 0; i < floors_1.Count; i++)
        {
            savingScript.SaveInt(floors_1[i], "C1E1" + i);
            savingScript.SaveInt(interiors_1[i], "Ci1E1" + i);
        }

        for (int i = 0; i < floors_2.Count; i++)
        {
            savingScript.SaveInt(floors_2[i], "C1E2" + i);
            savingScript.SaveInt(interiors_2[i], "Ci1E2" + i);
        }

        for (int i = 0; i < floors_3.Count; i++)
        {
            savingScript.SaveInt(floors_3[i], "C1E3" + i);
            savingScript.SaveInt(interiors_3[i], "Ci1E3" + i);
        }

        for (int i = 0; i < floors_4.Count; i++)
        {
            savingScript.SaveInt(floors_4[i], "C1E4" + i);
            savingScript.SaveInt(interiors_4[i], "Ci1E4" + i);
        }

        for (int i = 0; i < floors_5.Count; i++)
        {
            savingScript.SaveInt(floors_5[i], "C1E5" + i);
            savingScript.SaveInt(interiors_5[i], "Ci1E5" + i);
        }

        for (int i = 0; i < floors_6.Count; i++)
        {
            savingScript.SaveInt(floors_6[i], "C1E6" + i);
            savingScript.SaveInt(interiors_6[i], "Ci1E6" + i);
        }

        for (int i = 0; i < floors_7.Count; i++)
        {
            savingScript.SaveInt(floors_7[i], "C1E7" + i);
            savingScript.SaveInt(interiors_7[i], "Ci1E7" + i);
        }

        for (int i = 0; i < floors_8.Count; i++)
        {
            savingScript.SaveInt(floors_8[i], "C1E8" + i);
            savingScript.SaveInt(interiors_8[i], "Ci1E8" + i);
        }

        for (int i = 0; i < floors_9.Count; i++)
        {
            savingScript.SaveInt(floors_9[i], "C1E9" + i);
            savingScript.SaveInt(interiors_9[i], "Ci1E9" + i);
        }



        // Writes persons.Count entries of each parallel list; personsType and personsTowerTarget
        // must be at least that long.
        for (int i = 0; i < persons.Count; i++)
        {
            savingScript.SaveInt(persons[i], "C1F" + i);
            savingScript.SaveInt(personsType[i], "C20" + i);
            savingScript.SaveInt(personsTowerTarget[i], "C21" + i);
        }
        // The achievement grid is flattened to one string by SavingScript.
        savingScript.SaveString(savingScript.generateAStringFromAnArray(achievementsCompletion), "X");

        for (int i = 0; i < tutorial_numbers.Count; i++)
        {
            savingScript.SaveInt(tutorial_numbers[i], "C22" + i);
        }

        savingScript.SaveInt(tvadMultiplier, "C23");
        savingScript.SaveInt(skipTicketsPerDay, "C24");
        savingScript.SaveInt(p100Box, "C25");
        savingScript.SaveInt(secondFreeBox, "C26");
        savingScript.SaveInt(notifications, "C27");
        savingScript.SaveInt(daysInARow, "C28");
        savingScript.SaveInt(daysInARowRecord, "C29");

        // Fixed count of eight, matching the loop in Load.
        for (int i = 0; i < 8; i++)
        {
            savingScript.SaveInt(newDayPanelsCollected[i], "C30" + i);
        }

        savingScript.SaveInt(updateInt, "C31");//for change list of tower
    }

    /// <summary>
    /// Handler for SavingScript's load event. It restores scalar state; floors and persons are
    /// loaded separately by the public LoadFloors/LoadPersons methods. Missing keys fall back to
    /// the defaults passed in, and a few fields are overwritten only when their key exists or a
    /// cloud load is active.
    /// </summary>
    void Load()
    {
        globalIncomeMultiplier = savingScript.LoadInt("C2", 1);
        allIncomeMultiplier = savingScript.LoadInt("C3", 1);

        allMLvl = savingScript.LoadInt("C9", 0);

        // No default is passed for these doubles, so whatever LoadDouble returns for a missing key
        // is used.
        money = savingScript.LoadDouble("CA");
        diamonds = savingScript.LoadDouble("CB");
        money_all = savingScript.LoadDouble("CC");

        prestige = savingScript.LoadDouble("C4");
        afterPrestige = savingScript.LoadBool("C6");
        prestigeLvl = savingScript.LoadInt("C7", 1);
        // Guarded reads keep Awake's target of 10 and the inspector's employee price on a first
        // run.
        if (SaveSystem.HasKey("C8") || savingScript.loadFromCloud)
        {
            target_prestige = savingScript.LoadDouble("C8");
        }
        if (SaveSystem.HasKey("CF") || savingScript.loadFromCloud)
        {
            employeePrice = savingScript.LoadDouble("CF");
        }
        // Also set from "C23" further down, which replaces this value.
        tvadMultiplier = savingScript.LoadInt("C10", 1);
        boxes_employee = savingScript.LoadInt("C11", 0);
        boxes_bonus = savingScript.LoadInt("C12", 0);
        daily_diamonds = savingScript.LoadInt("C13", 5);//on first playthrough has value 5
        ad_tickets = savingScript.LoadInt("C14", 0);//-||-
        prestige_added = savingScript.LoadDouble("C15");
        ecomode = savingScript.LoadInt("C16", 0);

        buyedUpgrades = savingScript.LoadInt("C17", 0);
        buyedEmployees = savingScript.LoadInt("C18", 0);
        buyedBonuses = savingScript.LoadInt("C19", 0);
		ufoTaps = savingScript.LoadInt("C1A", 0);
        b_TimeAmount = savingScript.LoadInt("C1B", 0);
        gameRated = savingScript.LoadInt("C1C", 0);

        #region firstPlaythrough
        // A missing "C5" key marks a first playthrough, giving a multiplier of 1.
        if (SaveSystem.HasKey("C5") || savingScript.loadFromCloud)
        {
            prestigeMultiplier = savingScript.LoadDouble("C5");
        }
        else
        { //first playthrough
            prestigeMultiplier = 1;
        }

        // Without a saved grid, the zero-filled 11 × 55 array from the field initializer stays.
        if (SaveSystem.HasKey("X") || savingScript.loadFromCloud)
        {
            achievementsCompletion = savingScript.loadAnArrayFromString(savingScript.LoadString("X"));
        }

        LoadTutorialData();//if exists load

        // Only the first tutorial key is checked; if it exists, each entry is read with a fallback
        // of 0.
        if (SaveSystem.HasKey("C220") || savingScript.loadFromCloud)
        {
            for (int i = 0; i < tutorial_numbers.Count; i++)
            {
                tutorial_numbers[i] = savingScript.LoadInt("C22" + i, 0);
            }
        }

        tvadMultiplier = savingScript.LoadInt("C23", 1);
        skipTicketsPerDay = savingScript.LoadInt("C24", 0);
        p100Box = savingScript.LoadInt("C25", 0);
        secondFreeBox = savingScript.LoadInt("C26", 0);
        notifications = savingScript.LoadInt("C27", 1);
        daysInARow = savingScript.LoadInt("C28", 0);
        daysInARowRecord = savingScript.LoadInt("C29", 0);

        // Needs at least eight elements in newDayPanelsCollected, as Save does.
        for (int i =0;i<8;i++)
        {
            newDayPanelsCollected[i] = savingScript.LoadInt("C30" + i, 0);
        }

        // Restored so AddPersonOnStart knows whether the one-time randomizing pass has run.
        updateInt = savingScript.LoadInt("C31", 0);

        #endregion
    }

    /// <summary>
    /// Reads each tutorial flag straight from PlayerPrefs; a missing key reads as 0.
    /// </summary>
    private void LoadTutorialData()
    {
        for (int i = 0; i < tutorials_0_completed.Count; i++)
        {
            tutorials_0_completed[i] = PlayerPrefs.GetInt("Tut_0"+i);
        }
    }

    /// <summary>
    /// Restores the total, the flat floors list, the per-tower counts and each tower's room and
    /// interior lists, then rebuilds the towers. The order matters because AddFloorOnStart reads
    /// the counts. Entries are appended, so the lists need to be empty first, as Awake leaves the
    /// floors_N lists.
    /// </summary>
    public void LoadFloors()
    {
        numberOfFloors = savingScript.LoadInt("CD", 0);

        // Reads as many flat entries as the saved total.
        for (int i = 0; i < numberOfFloors; i++)
        {
            floors.Add(savingScript.LoadInt("C1D" + i, 0));
        }

        // Counts must come before the per-tower loops, which use them as lengths.
        for (int i = 0;i < numberOfFloorsInOneTower.Count;i++)
        {
            numberOfFloorsInOneTower[i] = savingScript.LoadInt("CD" + i, 0);
        }

        for (int i = 0; i < numberOfFloorsInOneTower[0]; i++)
        {
            floors_0.Add(savingScript.LoadInt("C1E0" + i, 0));
            interiors_0.Add(savingScript.LoadInt("Ci1E0" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[1]; i++)
        {
            floors_1.Add(savingScript.LoadInt("C1E1" + i, 0));
            interiors_1.Add(savingScript.LoadInt("Ci1E1" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[2]; i++)
        {
            floors_2.Add(savingScript.LoadInt("C1E2" + i, 0));
            interiors_2.Add(savingScript.LoadInt("Ci1E2" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[3]; i++)
        {
            floors_3.Add(savingScript.LoadInt("C1E3" + i, 0));
            interiors_3.Add(savingScript.LoadInt("Ci1E3" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[4]; i++)
        {
            floors_4.Add(savingScript.LoadInt("C1E4" + i, 0));
            interiors_4.Add(savingScript.LoadInt("Ci1E4" + i, 0));

        }

        for (int i = 0; i < numberOfFloorsInOneTower[5]; i++)
        {
            floors_5.Add(savingScript.LoadInt("C1E5" + i, 0));
            interiors_5.Add(savingScript.LoadInt("Ci1E5" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[6]; i++)
        {
            floors_6.Add(savingScript.LoadInt("C1E6" + i, 0));
            interiors_6.Add(savingScript.LoadInt("Ci1E6" + i, 0));

        }

        for (int i = 0; i < numberOfFloorsInOneTower[7]; i++)
        {
            floors_7.Add(savingScript.LoadInt("C1E7" + i, 0));
            interiors_7.Add(savingScript.LoadInt("Ci1E7" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[8]; i++)
        {
            floors_8.Add(savingScript.LoadInt("C1E8" + i, 0));
            interiors_8.Add(savingScript.LoadInt("Ci1E8" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[9]; i++)
        {
            floors_9.Add(savingScript.LoadInt("C1E9" + i, 0));
            interiors_9.Add(savingScript.LoadInt("Ci1E9" + i, 0));
        }

        // Rebuilds all towers from the lists just filled.
        AddFloorOnStart();
    }

    /// <summary>
    /// Same per-tower load as LoadFloors, but it neither reads the total "CD" nor refills the flat
    /// floors list.
    /// </summary>
    public void LoadFloorsCloud()
    {
        for (int i = 0; i < numberOfFloorsInOneTower.Count; i++)
        {
            numberOfFloorsInOneTower[i] = savingScript.LoadInt("CD" + i, 0);
        }

        for (int i = 0; i < numberOfFloorsInOneTower[0]; i++)
        {
            floors_0.Add(savingScript.LoadInt("C1E0" + i, 0));
            interiors_0.Add(savingScript.LoadInt("Ci1E0" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[1]; i++)
        {
            floors_1.Add(savingScript.LoadInt("C1E1" + i, 0));         
            interiors_1.Add(savingScript.LoadInt("Ci1E1" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[2]; i++)
        {
            floors_2.Add(savingScript.LoadInt("C1E2" + i, 0));
            interiors_2.Add(savingScript.LoadInt("Ci1E2" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[3]; i++)
        {
            floors_3.Add(savingScript.LoadInt("C1E3" + i, 0));
            interiors_3.Add(savingScript.LoadInt("Ci1E3" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[4]; i++)
        {
            floors_4.Add(savingScript.LoadInt("C1E4" + i, 0));
            interiors_4.Add(savingScript.LoadInt("Ci1E4" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[5]; i++)
        {
            floors_5.Add(savingScript.LoadInt("C1E5" + i, 0));
            interiors_5.Add(savingScript.LoadInt("Ci1E5" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[6]; i++)
        {
            floors_6.Add(savingScript.LoadInt("C1E6" + i, 0));
            interiors_6.Add(savingScript.LoadInt("Ci1E6" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[7]; i++)
        {
            floors_7.Add(savingScript.LoadInt("C1E7" + i, 0));
            interiors_7.Add(savingScript.LoadInt("Ci1E7" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[8]; i++)
        {
            floors_8.Add(savingScript.LoadInt("C1E8" + i, 0));
            interiors_8.Add(savingScript.LoadInt("Ci1E8" + i, 0));
        }

        for (int i = 0; i < numberOfFloorsInOneTower[9]; i++)
        {
            floors_9.Add(savingScript.LoadInt("C1E9" + i, 0));
            interiors_9.Add(savingScript.LoadInt("Ci1E9" + i, 0));
        }

        AddFloorOnStart();
    }

    /// <summary>
    /// Restores people from the loaded keys, overwriting existing entries in place and appending
    /// past the current length. Entries beyond the saved count stay in the lists, and
    /// AddPersonOnStart spawns one object per entry of persons.
    /// </summary>
    public void LoadPersonsCloud()
    {

        numberOfPersons = savingScript.LoadInt("CE", 0);

        for (int i = 0; i < numberOfPersons; i++)
        {
            // Indexes that already exist are replaced so the list does not grow on a repeated
            // cloud load.
            if (i < persons.Count)
            {
                persons[i] = savingScript.LoadInt("C1F" + i, 0);
                personsType[i] = savingScript.LoadInt("C20" + i, 0);
                personsTowerTarget[i] = savingScript.LoadInt("C21" + i, 0);
            }
            else
            {
                persons.Add(savingScript.LoadInt("C1F" + i, 0));
                personsType.Add(savingScript.LoadInt("C20" + i, 0));
                personsTowerTarget.Add(savingScript.LoadInt("C21" + i, 0));
            }
        }

        // Spawns the restored people.
        AddPersonOnStart();
    }

    /// <summary>
    /// Appends the saved people to the lists that Awake created empty, then spawns them.
    /// </summary>
    public void LoadPersons()
    {
        numberOfPersons = savingScript.LoadInt("CE", 0);

        for (int i = 0; i < numberOfPersons; i++)
        {
            persons.Add(savingScript.LoadInt("C1F" + i, 0));
            personsType.Add(savingScript.LoadInt("C20" + i, 0)); //get information about the persons type
            personsTowerTarget.Add(savingScript.LoadInt("C21" + i, 0));
        }

        AddPersonOnStart();
    }

    // ALL LEVEL
    public void CheckAllLvl()
    {
        // Refreshes the tier factor first so the threshold below uses the current allMLvl.
        CheckAllLvlMultiplier();
        int counter = 0;
        for (int i = 0; i < buildings.Count; i++)
        {
			// A building counts when its master level times its own multiplier exceeds allMLvl
			// times the tier factor: with allMLvl 3 and factor 1, every building needs more than
			// 3.
			if (buildings[i].masterlvl * buildings[i].masterlvl_multiplier > allMLvl * allMlvlMultiplier)
			{
                counter++;
            }
        }

        // Requires exactly ten qualifying buildings; fewer buildings in the list can never trigger
        // a step.
        if (counter == 10)
        {
            allMLvl++;

            if (allMLvl > 0)
            {
                // Income multiplier is twice the level reached: allMLvl 4 gives 8.
                allIncomeMultiplier = allMLvl * 2;
                ui.UpdateUIEvent();
            }

            // Runs again half a second later, so several steps can happen in turn while all
            // buildings stay above the rising threshold.
            Invoke("CheckAllLvl", 0.5f);
        }
        // The UI receives how many buildings qualify, even when no step was taken.
        ui.UpdateLvlAllText(counter);
    }

    /// <summary>
    /// Picks the tier factor from allMLvl: below 4 gives 1, 4–19 gives 2, 20–79 gives 4, and 80 or
    /// more gives 10.
    /// </summary>
    public void CheckAllLvlMultiplier()
    {
        if (allMLvl < 4)
        {
            allMlvlMultiplier = 1;
        }
        else if (allMLvl >= 4 && allMLvl < 20)
        {
            allMlvlMultiplier = 2;
        }
        else if (allMLvl >= 20 && allMLvl < 80)
        {
            allMlvlMultiplier = 4;
        }
        else if (allMLvl >= 80)
        {
            allMlvlMultiplier = 10;
        }
    }

    #region Subscriber
    /// <summary>
    /// Subscribes Save and Load to SavingScript's static events while enabled.
    /// </summary>
    private void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }

    /// <summary>
    /// Removing the handlers keeps the static events from holding and calling an instance destroyed
    /// by a scene reload.
    /// </summary>
    private void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
    #endregion

    /// <summary>
    /// Serializable so the parameters array shows and saves in the inspector.
    /// </summary>
    [System.Serializable]
    public class Parameters
    {
        public double upgradeStartPrice;
        public double incomeConstance;
        public int startProductionTime;
        public float upgradePriceMultiplier;

    }
}
