/*
 * Runs the staff shop and roster: it buys employees for money, diamonds or a free box, rolls their
 * random stats into the shared employees list, and opens windows that show new hires or fill a
 * building's assignment slots. BuyChef charges first, then RandomEmployee appends one Employee,
 * and the window reads that last entry back. Other panels read employees, names, faces and
 * buildingTypes through the static Instance. The roster is saved and loaded through SavingScript
 * events while this component is enabled, stored as a count plus one record per index.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;

public class StaffPanelController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other components that read Instance in their own Awake get a non-null
    /// reference only if this one woke first.
    /// </summary>
    private static StaffPanelController instance = null;
    public static StaffPanelController Instance { get { return instance; } }

    /// <summary>
    /// The roster. The index of each Employee here is its identity for SaveEmployee and
    /// LoadEmployee and for the slot windows, so entries are only ever appended.
    /// </summary>
    public List<Employee> employees;

    // EMPLOYEE DATA VARIABLES //
    public List <string> names;
    public List <Sprite> faces;
    /// <summary>
    /// Holds the translation keys for the profit kinds, indexed by profit type. Index 3 marks an
    /// empty profit slot, so this list needs at least four entries, because the new-hire window
    /// looks up all three slots.
    /// </summary>
    public List <string> profitsTypes;
    public List <string> profitsTypesLocalized;
    /// <summary>
    /// Overwritten with translated names in Start. It needs at least ten entries, matching the
    /// building type range 0 to 9 that RandomEmployee rolls.
    /// </summary>
    public List <string> buildingTypes;
    /// <summary>
    /// Indexed by building type when staff bonuses are applied.
    /// </summary>
    public List <ProgressionScript> buildings;
    private DataContainer dataC;
    private UI ui;
    private SavingScript savingScript;
    private QuestSystem questSystem;
    private SystemAchievementsManager systemAchievements;

    public TextMeshProUGUI text_diamonds;
    public TextMeshProUGUI text_price;
    public TextMeshProUGUI text_price_2;

    public GameObject newEmployeeWindow_prefab;
    public GameObject assignEmployee_prefab;
    public GameObject hud;
    public GameObject lock_image;

    private void Awake()
    {
        instance = this;
        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        ui = UI.Instance;

        employees = new List<Employee>();
        questSystem = QuestSystem.Instance;
        systemAchievements = SystemAchievementsManager.instance;
    }
    /// <summary>
    /// Runs after every Awake, so the cached singletons are set by then. The notification dot
    /// appears when either kind of purchase is affordable: money at the current price, or the
    /// 100-diamond tier.
    /// </summary>
    private void Start()
    {
        LocalizeNames();

        //PERSONNEL ICON NOTIFICATION
        if (dataC.money >= dataC.employeePrice || dataC.diamonds >= 100)
        {
            ui.n_dot_b4.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes the diamond balance and both price labels. The advanced tier shows as free while
    /// any employee boxes remain.
    /// </summary>
    public void UpdateDiamondsText()
    {
        text_diamonds.text = "<sprite=0>" + ui.IntegerSystem(dataC.diamonds, false);
        if (dataC.boxes_employee > 0)
        {
            text_price_2.text = "<color=#CBE545FF>" + I2.Loc.LocalizationManager.GetTranslation("FREE");
        }
        else
        {
            text_price_2.text = "<sprite=0> 500";
        }
        
        text_price.text = "<sprite=2> " + ui.IntegerSystem(dataC.employeePrice, true);

        // Hides lock_image once building 7 reaches level 5. Nothing here shows it again.
        if (dataC.buildings[7].lvl >= 5)
        {
            lock_image.SetActive(false);
        }
    }

    /// <summary>
    /// Tier 0 costs money, tier 1 costs 100 diamonds and tier 2 costs 500 diamonds or one free box.
    /// When boxes remain, tier 2 always spends a box, even if diamonds would cover the price. Any
    /// other number buys nothing and opens the diamond purchase window.
    /// </summary>
    public void BuyChef(int number)
    {
        bool canBuy = false;
        // FREE - MONEY //
        if (number == 0 && dataC.money >= dataC.employeePrice)
        {
            canBuy = true;
            dataC.RemoveMoney(dataC.employeePrice);
            // Each money purchase raises the price the next one costs, and the label is updated at
            // once.
            dataC.employeePrice *= 1000000000;
            text_price.text = "<sprite=2> " + ui.IntegerSystem(dataC.employeePrice, true);
        }
        // BASIC - DIAMONDS //
        else if (number == 1 && dataC.diamonds >= 100)
        {
            canBuy = true;
            dataC.RemoveDiamonds(100);
        }
        // ADVANCED - DIAMONDS //
        else if (number == 2)
        {
            if (dataC.diamonds >= 500 && dataC.boxes_employee == 0)
            {
                canBuy = true;
                dataC.RemoveDiamonds(500);
            }
            else if (dataC.boxes_employee > 0)
            {
                canBuy = true;
                text_price_2.text = "<sprite=0> 500";
                // Spending a box resets the label to the diamond price early. UpdateDiamondsText
                // at the end shows "FREE" again if boxes are left.
                dataC.boxes_employee--;
            }
        }
        else
        {
            canBuy = false;
        }

        // BUYING EMPLOYEE =================================== //
        if (canBuy)
        {
            //Instantiate.
            GameObject newEmployeeWindow = Instantiate(newEmployeeWindow_prefab, Vector2.zero, Quaternion.identity);
            //Parent the newEmployeeWindow  to hud.
            newEmployeeWindow.transform.SetParent(hud.transform, false);
            // This centres the window in the hud.
            newEmployeeWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
            SoundController.Instance.PlaySound(1);
            // UNLOCK RANDOM EMPLOYEE ============================ //
            switch (number)
            {
                // LVL 1 - 3
                case 0: { RandomEmployee(1, 4); break; }
                // LVL 1 - 4
                case 1: { RandomEmployee(1, 5); break; }
                // LVL 3 - 4
                case 2: { RandomEmployee(3, 5); break; }
                default: { break; }
            }
            // ACTIVATE NEW EMPLOYEE WINDOW ====================== //
            int last = employees.Count - 1;
            newEmployeeWindow.GetComponent<NewEmployeeWindow>().SetWindow(
                names[employees[last].name],
                faces[employees[last].faceNumber],
                            buildingTypes[employees[last].buildingType],
                            ConvertTextToLocalized(profitsTypes[employees[last].profitType_1]) + "+" + employees[last].profitA_1.ToString(),
                            ConvertTextToLocalized(profitsTypes[employees[last].profitType_2]) + "+" + employees[last].profitA_2.ToString(),
                            ConvertTextToLocalized(profitsTypes[employees[last].profitType_3]) + "+" + employees[last].profitA_3.ToString(),
                            employees[last].lvl);
            // SET ANIMATION AND FACE IN DATACONTAINER =========== //
            dataC.AddPerson(CheckFloorForEmployee(employees[last].faceNumber), employees[last].faceNumber, employees[last].buildingType);

            // QUEST SYSTEM ====================================== //
            dataC.buyedEmployees++;
            questSystem.CheckIfCompleted();
            questSystem.ShowQuest();

            // ACHIEVEMENTS SYSTEM =============================== //
            if (dataC.buyedEmployees==1 || dataC.buyedEmployees==5 || dataC.buyedEmployees == 10 || dataC.buyedEmployees ==15 || dataC.buyedEmployees ==20)
            {
                systemAchievements.CheckEmployeeAchievement(dataC.buyedEmployees);
            }
        }
        else
        {
            if (number == 0)
            {
                ui.NotEnoughMoneyShow();
            }
            else
            {
                ui.OpenDiamondsPurchaseWindow();
            }
        }
        // Runs on success and failure alike, so the labels always match the current balances and
        // boxes.
        UpdateDiamondsText();
    }

    /// <summary>
    /// Returns a floor in the range 0 to (largest entry of numberOfFloorsInOneTower − 1), because
    /// Random.Range on ints excludes its upper bound. Max throws if the sequence is empty.
    /// </summary>
    private int CheckFloorForEmployee(int faceNumber)
    {
        return UnityEngine.Random.Range(0, dataC.numberOfFloorsInOneTower.Max());
    }
    /// <summary>
    /// Both bounds are passed to Random.Range on ints, which excludes the maximum. So (1, 4) gives
    /// a level of 1 to 3 and profit amounts of 3 to 11. (3, 5) gives a level of 3 or 4 and amounts
    /// of 9 to 14.
    /// </summary>
    private void RandomEmployee(int lvlMin, int lvlMax)
    {
        int n_name = UnityEngine.Random.Range(0, names.Count);
        int n_faceNumber = UnityEngine.Random.Range(0, faces.Count);
        int n_buildingType = UnityEngine.Random.Range(0, 10);
        int n_lvl = UnityEngine.Random.Range(lvlMin, lvlMax);

        int n_profitType_1 = UnityEngine.Random.Range(0, 3);
        int n_profitType_2 = UnityEngine.Random.Range(0, 3);
        int n_assigned = -1;

        // There are only three profit types, so these two loops end with the three types as a
        // permutation of 0, 1 and 2. Each redraw has at least a one-in-three chance to succeed.
        while (n_profitType_2 == n_profitType_1)
        {
            n_profitType_2 = UnityEngine.Random.Range(0, 3);
        }
        int n_profitType_3 = UnityEngine.Random.Range(0, 3);
        while (n_profitType_3 == n_profitType_2 || n_profitType_3 == n_profitType_1)
        {
            n_profitType_3 = UnityEngine.Random.Range(0, 3);
        }

        int n_profitA_1 = UnityEngine.Random.Range(lvlMin * 3, lvlMax * 3);
        int n_profitA_2 = UnityEngine.Random.Range(lvlMin * 3, lvlMax * 3);
        int n_profitA_3 = UnityEngine.Random.Range(lvlMin * 3, lvlMax * 3);

        AddNewEmployeeToList(n_name, n_faceNumber, n_buildingType, n_lvl, n_profitType_1, n_profitType_2, n_profitType_3, n_profitA_1, n_profitA_2, n_profitA_3, n_assigned);
    }
    /// <summary>
    /// The level decides how many profit slots are real. Below 3 it keeps one slot, at 3 or 4 it
    /// keeps two, and at 5 it keeps three. Unused slots get type 3 and amount 1, which the panels
    /// show as "-". The bonus code matches no case for type 3. A level above 5 sets no profit
    /// fields.
    /// </summary>
    private void AddNewEmployeeToList(int n_name, int n_faceNumber, int n_buildingType, int n_lvl, int n_profitType_1, int n_profitType_2, int n_profitType_3, int n_profitA_1, int n_profitA_2, int n_profitA_3, int n_assigned)
    {
        Employee newEmployee = new Employee();
        newEmployee.name = n_name;
        newEmployee.faceNumber = n_faceNumber;
        newEmployee.buildingType = n_buildingType;
        newEmployee.lvl = n_lvl;
        newEmployee.assigned = n_assigned;
        if (n_lvl < 3)
        {
            newEmployee.profitType_1 = n_profitType_1;
            newEmployee.profitType_2 = 3;
            newEmployee.profitType_3 = 3;
            newEmployee.profitA_1 = n_profitA_1;
            newEmployee.profitA_2 = 1;
            newEmployee.profitA_3 = 1;
        }
        else if (n_lvl == 3 || n_lvl == 4)
        {
            newEmployee.profitType_1 = n_profitType_1;
            newEmployee.profitType_2 = n_profitType_2;
            newEmployee.profitType_3 = 3;
            newEmployee.profitA_1 = n_profitA_1;
            newEmployee.profitA_2 = n_profitA_2;
            newEmployee.profitA_3 = 1;
        }
        else if (n_lvl == 5)
        {
            newEmployee.profitType_1 = n_profitType_1;
            newEmployee.profitType_2 = n_profitType_2;
            newEmployee.profitType_3 = n_profitType_3;
            newEmployee.profitA_1 = n_profitA_1;
            newEmployee.profitA_2 = n_profitA_2;
            newEmployee.profitA_3 = n_profitA_3;
        }
        employees.Add(newEmployee);
    }

    /// <summary>
    /// Lists up to three employees whose assigned value equals buildingType, in roster order. Each
    /// one is passed with its roster index so the window can refer back to it. Any slots left
    /// unfilled are then turned off.
    /// </summary>
    public void AssignStaff(int buildingType)
    {
        //Instantiate.
        GameObject assignEmployee = Instantiate(assignEmployee_prefab, Vector2.zero, Quaternion.identity);
        //Parent the assignEmployee window to canvas.
        assignEmployee.transform.SetParent(ui.canvas.transform, false);
        assignEmployee.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
        AssignEmployeeWindow assinWindow= assignEmployee.GetComponent<AssignEmployeeWindow>();
        assinWindow.SetWindow(buildingType);
        //SELECT EMPLOYEES TO SLOTS
        int slot = 0;
        for (int i = 0; i < employees.Count; i++)
        {
            if (employees[i].assigned == buildingType)
            {
                assinWindow.SetSlots(employees[i], slot, i);
                slot++;
                if (slot == 3)
                {
                    break;
                }
            }
        }
        assinWindow.DeactivateSlotsPanels();
    }

    /// <summary>
    /// Subscribers refresh their own button icons. The price labels update only when at least one
    /// subscriber exists.
    /// </summary>
    public delegate void Delegate();
    public static event Delegate ReloadButtonIcons;
    public void ReloadButtons()
    {
        if (ReloadButtonIcons != null)
        {
            ReloadButtonIcons();
            UpdateDiamondsText();
        }
    }

    private void LocalizeNames()
    {
        buildingTypes[0] = I2.Loc.LocalizationManager.GetTranslation("APARTMENT");
        buildingTypes[1] = I2.Loc.LocalizationManager.GetTranslation("OFFICE");
        buildingTypes[2] = I2.Loc.LocalizationManager.GetTranslation("PIZZA RESTAURANT");
        buildingTypes[3] = I2.Loc.LocalizationManager.GetTranslation("CAFE");
        buildingTypes[4] = I2.Loc.LocalizationManager.GetTranslation("PUB");
        buildingTypes[5] = I2.Loc.LocalizationManager.GetTranslation("ELECTRONICS STORE");
        buildingTypes[6] = I2.Loc.LocalizationManager.GetTranslation("CANDY STORE");
        buildingTypes[7] = I2.Loc.LocalizationManager.GetTranslation("CLOTHING STORE");
        buildingTypes[8] = I2.Loc.LocalizationManager.GetTranslation("ARCADE");
        buildingTypes[9] = I2.Loc.LocalizationManager.GetTranslation("BANK");
    }
    private string ConvertTextToLocalized(string text_input)
    {
        return I2.Loc.LocalizationManager.GetTranslation(text_input);
    }

    /// <summary>
    /// Stores the count under "G0" and then each employee by its index. Load reads them back in the
    /// same order.
    /// </summary>
    private void Save()
    {
        savingScript.SaveInt(employees.Count, "G0");
        for (int i = 0; i < employees.Count; i++)
        {
            savingScript.SaveEmployee(i, employees[i].name,employees[i].faceNumber, employees[i].buildingType, employees[i].lvl, employees[i].profitType_1, employees[i].profitType_2, employees[i].profitType_3, employees[i].profitA_1, employees[i].profitA_2, employees[i].profitA_3, employees[i].assigned);
        }
    }
    /// <summary>
    /// Guards Load so that a second load event does not add the saved employees to the list again.
    /// </summary>
    bool onceLoaded;

    private void Load()
    {
        if (!onceLoaded)
        {
            int employeeCount = savingScript.LoadInt("G0");
            for (int i = 0; i < employeeCount; i++)
            {
                employees.Add(savingScript.LoadEmployee(i));
            }
            onceLoaded = true;
        }
    }

    /// <summary>
    /// Subscribes only while enabled, so a disabled controller neither saves nor loads the roster.
    /// </summary>
    private void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }
    private void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }

    /// <summary>
    /// Fields are indexes and amounts, not text. name indexes names, faceNumber indexes faces, and
    /// buildingType indexes buildingTypes and buildings. Each profitType indexes profitsTypes.
    /// assigned is −1 while the employee is free, or else the building type they work at.
    /// </summary>
    public class Employee
    {
        public int name;
        public int lvl;
        public int faceNumber;
        public int buildingType;
        public int profitA_1;
        public int profitA_2;
        public int profitA_3;
        public int profitType_1;
        public int profitType_2;
        public int profitType_3; 
        public int assigned;
    }
}
