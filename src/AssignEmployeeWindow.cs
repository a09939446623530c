/*
 * Drives a window that lists every employee and shows up to three employees assigned to one
 * building. SetWindow picks the building and redraws the lock icons. SetSlots fills one slot's
 * stats card and records which employee index sits in it. UnAssign frees an employee, reverses
 * that employee's bonuses on the building, then rebuilds the slots from every employee whose
 * assigned value equals the building index. The employee selection panels are spawned on enable
 * and refreshed after each change, and ExitWindow saves before the window destroys itself.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AssignEmployeeWindow : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened window is the one other scripts reach through
    /// Instance.
    /// </summary>
    private static AssignEmployeeWindow instance = null;
    /// <summary>
    /// Filled by SpawnPanels with one panel per employee, in employee-list order; ReloadPanels
    /// walks it after assignments change.
    /// </summary>
    [HideInInspector] public List<GameObject> panels;

    public GameObject slot_1;
    public GameObject slot_2;
    public GameObject slot_3;
    public GameObject slot_1_noAssigned;
    public GameObject slot_2_noAssigned;
    public GameObject slot_3_noAssigned;
    /// <summary>
    /// Cached from the three slot objects in Awake; each must carry a StaffStatsSlot component.
    /// </summary>
    private StaffStatsSlot slot_1_stats;
    private StaffStatsSlot slot_2_stats;
    private StaffStatsSlot slot_3_stats;

    public GameObject employeePanel_prefab;

    private StaffPanelController staffPanelController;
    private SavingScript savingScript;
    
    /// <summary>
    /// Index into staffPanelController.buildingTypes and buildings; it stays -1 until SetWindow
    /// runs, so SetWindow must be called before SetSlots or UnAssign.
    /// </summary>
    public int buildingType = -1;
    public RectTransform contentParent;
    public TextMeshProUGUI text_title;
    /// <summary>
    /// Vertical spacing between spawned panels; ePanel_Offset_b0y is the y position of the first
    /// panel.
    /// </summary>
    public float ePanels_Offset_0y;
    public float ePanel_Offset_b0y;
    /// <summary>
    /// Maps slot index 0..2 to an index in staffPanelController.employees, with -1 when nothing is
    /// recorded; UnAssign and UnAssignProfitsFromBuilding find the employee through this list.
    /// </summary>
    private List<int> slotEmployeeNumbers = new List<int>() { -1, -1, -1 };

    /// <summary>
    /// These flags decide whether DeactivateSlotsPanels shows a slot's card or its empty
    /// placeholder, and whether SetLockTexts shows a face icon in that slot.
    /// </summary>
    private bool slot1_set;
    private bool slot2_set;
    private bool slot3_set;

    /// <summary>
    /// The lists below are indexed by slot, 0 to 2, and need at least three entries each.
    /// </summary>
    public List<TextMeshProUGUI> texts_lock;
    public List<GameObject> icons_locked;
    public List<GameObject> icons_unlocked;
    public List<GameObject> buttons_unassign;
    public List<Image> faceIconsImages;

    public static AssignEmployeeWindow Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // Unity runs Awake before the first OnEnable, so these references are cached before
        // SpawnPanels reads the employee list.
        instance = this;

        // Both singletons must already have run their own Awake, or these fields stay null.
        staffPanelController = StaffPanelController.Instance;
        savingScript = SavingScript.Instance;

        slot_1_stats = slot_1.GetComponent<StaffStatsSlot>();
        slot_2_stats = slot_2.GetComponent<StaffStatsSlot>();
        slot_3_stats = slot_3.GetComponent<StaffStatsSlot>();
    }

    private void OnEnable()
    {
        // Panels are built on every enable and added to the panels list.
        SpawnPanels();
    }

    public void SetWindow(int n_buildingType)
    {
        buildingType = n_buildingType;
        // The title is the raw entry from buildingTypes for this building index, with no
        // translation applied.
        text_title.text = staffPanelController.buildingTypes[buildingType];
        SetLockTexts();
    }

    /// <summary>
    /// slotNumber 0, 1 or 2 picks the card; any other value changes no slot and only refreshes the
    /// lock icons. Each profit line is the translated profit type name followed directly by its
    /// amount.
    /// </summary>
    public void SetSlots(StaffPanelController.Employee employee, int slotNumber, int employeeNumber)
    {       
        switch (slotNumber)
        {
            case 0:
                slot_1_stats.SetSlot(staffPanelController.names[employee.name],
                           staffPanelController.faces[employee.faceNumber],
                           staffPanelController.buildingTypes[employee.buildingType],
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_1]) + string.Empty + employee.profitA_1,
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_2]) + string.Empty + employee.profitA_2,
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_3]) + string.Empty + employee.profitA_3,
                           employee.lvl);

                // Recorded so that UnAssign can later find this employee from the slot number
                // alone.
                slotEmployeeNumbers[0] = employeeNumber;
                slot1_set = true;
                buttons_unassign[0].SetActive(true);
                break;
            case 1:
                slot_2_stats.SetSlot(staffPanelController.names[employee.name],
                           staffPanelController.faces[employee.faceNumber],
                           staffPanelController.buildingTypes[employee.buildingType],
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_1]) + string.Empty + employee.profitA_1,
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_2]) + string.Empty + employee.profitA_2,
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_3]) + string.Empty + employee.profitA_3,
                           employee.lvl);

                slotEmployeeNumbers[1] = employeeNumber;
                slot2_set = true;
                buttons_unassign[1].SetActive(true);
                break;
            case 2:
                slot_3_stats.SetSlot(staffPanelController.names[employee.name],
                           staffPanelController.faces[employee.faceNumber],
                           staffPanelController.buildingTypes[employee.buildingType],
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_1]) + string.Empty + employee.profitA_1,
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_2]) + string.Empty + employee.profitA_2,
                           LocalizationManager.GetTranslation(staffPanelController.profitsTypes[employee.profitType_3]) + string.Empty + employee.profitA_3,
                           employee.lvl);

                slotEmployeeNumbers[2] = employeeNumber;
                slot3_set = true;
                buttons_unassign[2].SetActive(true);
                break;
        }

        // Redrawn so that the newly filled slot shows its face icon instead of the empty-slot
        // icon.
        SetLockTexts();
    }

    /// <summary>
    /// Clears the slot, undoes the employee's bonuses, then repacks the employees still assigned to
    /// this building into slots from 0 in list order.
    /// </summary>
    public void UnAssign(int slotNumber)
    {
        switch(slotNumber)
        {
            case 0:
                // Setting assigned to -1 also keeps this employee out of the rebuild loop below.
                staffPanelController.employees[slotEmployeeNumbers[0]].assigned = -1;
                buttons_unassign[0].SetActive(false);
                slot1_set = false;
                break;
            case 1:
                staffPanelController.employees[slotEmployeeNumbers[1]].assigned = -1;
                buttons_unassign[1].SetActive(false);
                slot2_set = false;
                break;
            case 2:
                staffPanelController.employees[slotEmployeeNumbers[2]].assigned = -1;
                buttons_unassign[2].SetActive(false);
                slot3_set = false;
                break;
        }

        // Must run before the rebuild, while slotEmployeeNumbers still points at the employee
        // being removed.
        UnAssignProfitsFromBuilding(slotNumber);
        // The repack below starts from three empty slots, so no card or Unassign button stays from
        // before.
        slot1_set = slot2_set = slot3_set = false;
        for (int i = 0; i < 3; i++) buttons_unassign[i].SetActive(false);
        // Redraws the title and lock icons using the cleared slot flags and any level change made
        // by the bonus reversal.
        SetWindow(buildingType);

        // Example: if employees 2 and 7 filled slots 0 and 1 and slot 0 is cleared, employee 7 is
        // found first and written into slot 0.
        int slot = 0;

        for (int i = 0; i < staffPanelController.employees.Count; i++)
        {
            if (staffPanelController.employees[i].assigned == buildingType)
            {
                SetSlots(staffPanelController.employees[i], slot, i);
                slot++;

                // At most three employees are placed, matching the three slots.
                if (slot == 3)
                {
                    break;
                }
            }
        }

        DeactivateSlotsPanels();
        ReloadPanels();
    }

    /// <summary>
    /// Each slot shows exactly one of its stats card or its empty placeholder, chosen by its flag.
    /// </summary>
    public void DeactivateSlotsPanels()
    {
        if (!slot1_set)
        {
            slot_1.SetActive(false);
            slot_1_noAssigned.SetActive(true);
        }
        else
        {
            slot_1.SetActive(true);
            slot_1_noAssigned.SetActive(false);
        }

        if (!slot2_set)
        {
            slot_2.SetActive(false);
            slot_2_noAssigned.SetActive(true);
        }
        else
        {
            slot_2.SetActive(true);
            slot_2_noAssigned.SetActive(false);
        }

        if (!slot3_set)
        {
            slot_3.SetActive(false);
            slot_3_noAssigned.SetActive(true);
        }
        else
        {
            slot_3.SetActive(true);
            slot_3_noAssigned.SetActive(false);
        }
    }

    /// <summary>
    /// Reverses all three of the employee's bonuses on the building. Profit type 0 divides
    /// staffMultiplier by the amount, type 1 subtracts the amount from lvl, and type 2 multiplies
    /// productionTime by it; any other type leaves the building unchanged. Example: a
    /// staffMultiplier of 6 and a type 0 amount of 3 gives 2.
    /// </summary>
    public void UnAssignProfitsFromBuilding(int slot)
    {
        if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_1 == 0)
        {
            staffPanelController.buildings[buildingType].staffMultiplier /= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_1;
        }
        else if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_1 == 1)
        {
            // Lowering lvl here can change which slots SetLockTexts treats as unlocked when
            // SetWindow runs next in UnAssign.
            staffPanelController.buildings[buildingType].lvl -= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_1;
        }
        else if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_1 == 2)
        {
            staffPanelController.buildings[buildingType].productionTime *= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_1;
        }

        if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_2 == 0)
        {
            staffPanelController.buildings[buildingType].staffMultiplier /= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_2;
        }
        else if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_2 == 1)
        {
            staffPanelController.buildings[buildingType].lvl -= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_2;
        }
        else if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_2 == 2)
        {
            staffPanelController.buildings[buildingType].productionTime *= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_2;
        }

        if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_3 == 0)
        {
            staffPanelController.buildings[buildingType].staffMultiplier /= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_3;
        }
        else if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_3 == 1)
        {
            staffPanelController.buildings[buildingType].lvl -= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_3;
        }
        else if (staffPanelController.employees[slotEmployeeNumbers[slot]].profitType_3 == 2)
        {
            staffPanelController.buildings[buildingType].productionTime *= staffPanelController.employees[slotEmployeeNumbers[slot]].profitA_3;
        }

        // The building redraws its own display after all three values are changed.
        staffPanelController.buildings[buildingType].UpdateUI();
    }

    /// <summary>
    /// Stacks one panel per employee downward from the base offset and grows the scroll content to
    /// fit. Example: with three employees the third panel sits at y = -2 × spacing + base offset
    /// and the content height ends at 3 × 164 = 492.
    /// </summary>
    private void SpawnPanels()
    {
        int panelCount = 0;

        for (int i = 0; i < staffPanelController.employees.Count; i++)
        {
            GameObject employePanel = Instantiate(employeePanel_prefab, Vector2.zero, Quaternion.identity);
            // Passing false keeps the prefab's local layout values instead of keeping its world
            // position.
            employePanel.transform.SetParent(contentParent.transform, false);

            Vector2 spawnPosition = new Vector2(0, -ePanels_Offset_0y * panelCount + ePanel_Offset_b0y);
            panels.Add(employePanel);

            employePanel.GetComponent<RectTransform>().anchoredPosition = spawnPosition;
            // The panel is bound to employee index i, the same index used by slotEmployeeNumbers.
            employePanel.GetComponent<StaffSelectPanel>().SetEmployee(i);

            contentParent.sizeDelta = new Vector2(760, (panelCount + 1) * 164);

            panelCount++;
        }
    }

    /// <summary>
    /// Each panel re-reads its employee's assigned value so its assigned state matches the change
    /// just made.
    /// </summary>
    private void ReloadPanels()
    {
        for (int i = 0; i < panels.Count; i++)
        {
            StaffSelectPanel selectP = panels[i].GetComponent<StaffSelectPanel>();
            selectP.CheckIfAssigned(selectP.m_employee.assigned);
        }
    }

    /// <summary>
    /// The lock labels 1, 1000 and 3500 match the level bounds checked below. Level 0 locks all
    /// three slots; 1 to 999 opens slot 0; 1000 to 3499 opens slots 0 and 1; 3500 and above opens
    /// all three. In an open slot the face icon is shown if the slot is filled, otherwise the
    /// unlocked icon.
    /// </summary>
    private void SetLockTexts()
    {
        texts_lock[0].text = "1";
        texts_lock[1].text = "1000";
        texts_lock[2].text = "3500";

        // The four level ranges do not overlap, so exactly one block runs for any level of zero or
        // more, and none runs for a negative level.
        if (staffPanelController.buildings[buildingType].lvl == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                faceIconsImages[i].gameObject.SetActive(false);
                icons_locked[i].SetActive(true);
                icons_unlocked[i].SetActive(false);
                texts_lock[i].gameObject.SetActive(true);
            }
        }
        if (staffPanelController.buildings[buildingType].lvl < 1000 && staffPanelController.buildings[buildingType].lvl > 0)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == 0)
                {
                    if (slot1_set)
                    {
                        faceIconsImages[i].gameObject.SetActive(true);
                        icons_unlocked[i].SetActive(false);
                    }
                    else
                    {
                        faceIconsImages[i].gameObject.SetActive(false);
                        icons_unlocked[i].SetActive(true);
                    }

                    icons_locked[i].SetActive(false);
                    texts_lock[i].gameObject.SetActive(false);
                }
                else
                {
                    faceIconsImages[i].gameObject.SetActive(false);
                    icons_locked[i].SetActive(true);
                    icons_unlocked[i].SetActive(false);
                    texts_lock[i].gameObject.SetActive(true);
                }
            }
        }
        if (staffPanelController.buildings[buildingType].lvl < 3500 && staffPanelController.buildings[buildingType].lvl >= 1000)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i <= 1)
                {
                    if (slot1_set && i == 0)
                    {
                        faceIconsImages[i].gameObject.SetActive(true);
                        icons_unlocked[i].SetActive(false);
                    }
                    else if (i == 0)
                    {
                        faceIconsImages[i].gameObject.SetActive(false);
                        icons_unlocked[i].SetActive(true);
                    }

                    if (slot2_set && i == 1)
                    {
                        faceIconsImages[i].gameObject.SetActive(true);
                        icons_unlocked[i].SetActive(false);
                    }
                    else if (i == 1)
                    {
                        faceIconsImages[i].gameObject.SetActive(false);
                        icons_unlocked[i].SetActive(true);
                    }
                    icons_locked[i].SetActive(false);
                    texts_lock[i].gameObject.SetActive(false);
                }
                else
                {
                    faceIconsImages[i].gameObject.SetActive(false);
                    icons_locked[i].SetActive(true);
                    icons_unlocked[i].SetActive(false);
                    texts_lock[i].gameObject.SetActive(true);
                }
            }
        }
        if (staffPanelController.buildings[buildingType].lvl >=  3500)
        {
            for (int i = 0; i < 3; i++)
            {
                if (slot1_set && i == 0)
                {
                    faceIconsImages[i].gameObject.SetActive(true);
                    icons_unlocked[i].SetActive(false);
                }
                else if (i == 0)
                {
                    faceIconsImages[i].gameObject.SetActive(false);
                    icons_unlocked[i].SetActive(true);
                }

                if (slot2_set && i == 1)
                {
                    faceIconsImages[i].gameObject.SetActive(true);
                    icons_unlocked[i].SetActive(false);
                }
                else if (i == 1)
                {
                    faceIconsImages[i].gameObject.SetActive(false);
                    icons_unlocked[i].SetActive(true);
                }

                if (slot3_set && i == 2)
                {
                    faceIconsImages[i].gameObject.SetActive(true);
                    icons_unlocked[i].SetActive(false);
                }
                else if (i == 2)
                {
                    faceIconsImages[i].gameObject.SetActive(false);
                    icons_unlocked[i].SetActive(true);
                }

                icons_locked[i].SetActive(false);
                texts_lock[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Buttons are reloaded and all data saved before the window is destroyed, so the assignment
    /// changes persist.
    /// </summary>
    public void ExitWindow()
    {
        staffPanelController.ReloadButtons();

        savingScript.SaveAllData();

        Destroy(gameObject);
    }

    private string ConvertTextToLocalized(string text_input)
    {
        return LocalizationManager.GetTranslation(text_input);
    }
}
