/*
 * Shows one employee from the shared roster as a row in the assignment window and handles its
 * Assign button. SetEmployee binds the row to a roster index and draws it. Assign checks capacity,
 * matches the employee's building type against the window's, records the assignment, applies the
 * employee's profits to that building, and then refreshes the window's slots. The building type in
 * play always comes from the open AssignEmployeeWindow singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StaffSelectPanel : MonoBehaviour
{
    private UI ui;
    private StaffPanelController staffPanelController;
    private AssignEmployeeWindow assignEmployeeWindow;

    public TextMeshProUGUI text_name;
    public TextMeshProUGUI text_buildingType;
    public TextMeshProUGUI text_profit_1;
    public TextMeshProUGUI text_profit_2;
    public TextMeshProUGUI text_profit_3;
    public List<Image> stars;
    public Image icon;
    public Image background;
    public Sprite backgroundAssigned;
    public Sprite backgroundNotAssigned;
    public Sprite star_active;
    public Sprite star_inactive;

    /// <summary>
    /// Employee is a class, so after SetEmployee this is the same object as the roster entry, not a
    /// copy.
    /// </summary>
    public StaffPanelController.Employee m_employee = new StaffPanelController.Employee();
    private int employeeNumber;


    private void Awake()
    {
        ui = UI.Instance;
        assignEmployeeWindow = AssignEmployeeWindow.Instance;
        staffPanelController = StaffPanelController.Instance;
    }

    /// <summary>
    /// i must be a valid index into the controller's employees. Assign writes back through it.
    /// </summary>
    public void SetEmployee(int i)
    {
        employeeNumber = i;
        m_employee = staffPanelController.employees[i];
        SetPanel();
    }

    public void SetPanel()
    {
        text_name.text = staffPanelController.names[m_employee.name];
        text_buildingType.text = staffPanelController.buildingTypes[m_employee.buildingType];

        SetStars(m_employee.lvl);

        icon.sprite = staffPanelController.faces[m_employee.faceNumber];


        CheckIfAssigned(m_employee.assigned);

        // An amount of 1 marks an unused profit slot, so the row shows "-" instead of a bonus.
        if (m_employee.profitA_1 == 1)
        {
            text_profit_1.text = "-";
        }
        else
        {
            text_profit_1.text = ConvertTextToLocalized(staffPanelController.profitsTypes[m_employee.profitType_1]) + "+" + m_employee.profitA_1.ToString();
        }
        if (m_employee.profitA_2 == 1)
        {
            text_profit_2.text = "-";
        }
        else
        {
            text_profit_2.text = ConvertTextToLocalized(staffPanelController.profitsTypes[m_employee.profitType_2]) + "+" + m_employee.profitA_2.ToString();
        }
        if (m_employee.profitA_3 == 1)
        {
            text_profit_3.text = "-";
        }
        else
        {
            text_profit_3.text = ConvertTextToLocalized(staffPanelController.profitsTypes[m_employee.profitType_3]) + "+" + m_employee.profitA_3.ToString();
        }    
    }

    /// <summary>
    /// Lights the first numberOfStars images and dims the rest. For example, lvl 3 with five stars
    /// gives three active stars and two inactive ones.
    /// </summary>
    private void SetStars(int numberOfStars)
    {
        for (int i = 0; i < stars.Count; i++)
        {
            if (i < numberOfStars)
            {
                stars[i].sprite = star_active;
            }
            else
            {
                stars[i].sprite = star_inactive;
            }
        }
    }

    /// <summary>
    /// Any value other than −1 counts as assigned, whichever building it is.
    /// </summary>
    public void CheckIfAssigned(int assigned)
    {
        if (assigned != -1)
        {
            background.sprite = backgroundAssigned;
        }
        else
        {
            background.sprite = backgroundNotAssigned;
        }
    }

    /// <summary>
    /// An employee who is already assigned passes through without change, but the slots and
    /// background are still refreshed. When capacity blocks the assignment, the message says
    /// whether the cause is the wrong building type or the slot limit.
    /// </summary>
    public void Assign()
    {
        if (CheckifCanAssign())
        {
            if (m_employee.assigned == -1)
            {
                if (m_employee.buildingType == assignEmployeeWindow.buildingType)
                {
                    // Writes the roster entry and the row's copy, so both hold the new value even
                    // if they were bound separately.
                    staffPanelController.employees[employeeNumber].assigned = assignEmployeeWindow.buildingType;
                    m_employee.assigned = assignEmployeeWindow.buildingType;
                    AssignProfitsToBuilding();
                }
                else
                {
                    ui.ShowMessageWindow(I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE MESSAGE"));
                }
            }


            // Redraws up to three assigned employees, the same way AssignStaff fills the window
            // when it opens.
            int slot = 0;
            for (int i = 0; i < staffPanelController.employees.Count; i++)
            {
                if (staffPanelController.employees[i].assigned == assignEmployeeWindow.buildingType)
                {
                    assignEmployeeWindow.SetSlots(staffPanelController.employees[i], slot, i);
                    slot++;
                    if (slot == 3)
                    {
                        break;
                    }
                }
            }
            assignEmployeeWindow.DeactivateSlotsPanels();
            CheckIfAssigned(m_employee.assigned);
        }
        else
        {
            if (m_employee.buildingType != assignEmployeeWindow.buildingType)
            {
                ui.ShowMessageWindow(I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE MESSAGE"));
            }
            else
            {
                ui.ShowMessageWindow(I2.Loc.LocalizationManager.GetTranslation("EMPLOYEE MESSAGE 2"));
            }
        }
    }

    /// <summary>
    /// Applies each of the three slots to the window's building. Type 0 multiplies staffMultiplier,
    /// type 1 adds to lvl, and type 2 divides productionTime. For example, type 2 with amount 6
    /// turns a productionTime of 12 into 2. Type 3, the unused slot, matches no branch. UpdateUI
    /// then redraws the building.
    /// </summary>
    private void AssignProfitsToBuilding()
    {
        //PROFIT TYPE 1
        if (m_employee.profitType_1 == 0)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].staffMultiplier *= m_employee.profitA_1;
        }
        else if (m_employee.profitType_1 == 1)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].lvl += m_employee.profitA_1;
        }
        else if (m_employee.profitType_1 == 2)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].productionTime /= m_employee.profitA_1;
        }
        //PROFIT TYPE 2
        if (m_employee.profitType_2 == 0)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].staffMultiplier *= m_employee.profitA_2;
        }
        else if (m_employee.profitType_2 == 1)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].lvl += m_employee.profitA_2;
        }
        else if (m_employee.profitType_2 == 2)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].productionTime /= m_employee.profitA_2;
        }
        //PROFIT TYPE 3
        if (m_employee.profitType_3 == 0)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].staffMultiplier *= m_employee.profitA_3;
        }
        else if (m_employee.profitType_3 == 1)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].lvl += m_employee.profitA_3;
        }
        else if (m_employee.profitType_3 == 2)
        {
            staffPanelController.buildings[assignEmployeeWindow.buildingType].productionTime /= m_employee.profitA_3;
        }

        staffPanelController.buildings[assignEmployeeWindow.buildingType].UpdateUI();
    }

    /// <summary>
    /// Counts the employees already at the window's building, then checks the level of the building
    /// at this employee's own type. With 0 assigned the level must be above 0, with 1 assigned at
    /// least 1000, and with 2 assigned at least 3500. With three or more it always refuses. For
    /// example, one assigned at level 1200 allows a second.
    /// </summary>
    private bool CheckifCanAssign()
    {

        int assignedCount=0;
        for (int i = 0; i < staffPanelController.employees.Count; i++)
        {
            if(staffPanelController.employees[i].assigned == assignEmployeeWindow.buildingType)
            {
                assignedCount++;
            }
        }

        switch (assignedCount)
        {
            case 0:
                {
                    if (staffPanelController.buildings[m_employee.buildingType].lvl > 0)
                    {
                        return true;
                    }
                    break;
                }
            case 1:
                {
                    if (staffPanelController.buildings[m_employee.buildingType].lvl >= 1000)
                    {
                        return true;
                    }
                    break;
                }
            case 2:
                {
                    if (staffPanelController.buildings[m_employee.buildingType].lvl >= 3500)
                    {
                        return true;
                    }
                    break;
                }
            default:
                {
                    break;
                }
        }
        return false;
    }

    private string ConvertTextToLocalized(string text_input)
    {
        return I2.Loc.LocalizationManager.GetTranslation(text_input);
    }


}
