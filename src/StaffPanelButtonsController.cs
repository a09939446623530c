/*
 * Fills one building's three staff slots in the staff panel and writes a summary of their combined
 * bonuses. On each ReloadButtonIcons event, SetIcons first lays out locked and unlocked slots from
 * the building's level. It then puts the face of every employee assigned to this buildingType into
 * the next slot and folds their bonus amounts together. SetDescription turns the combined values
 * into localized text lines and falls back to a no-employees message.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StaffPanelButtonsController : MonoBehaviour {

    StaffPanelController staffPanelController;

    /// <summary>
    /// Index into staffPanelController.buildings and the value compared with each employee's
    /// assigned field.
    /// </summary>
    public int buildingType;

    public List<GameObject> lockTexts;
    public List<GameObject> icons_locked;
    public List<GameObject> icons_unlocked;
    public List<Image> faceIconsImages;

    public TextMeshProUGUI text_lock_1;
    public TextMeshProUGUI text_lock_2;
    public TextMeshProUGUI text_lock_3;
    public TextMeshProUGUI text_description;
    /// <summary>
    /// Three entries each, one per bonus kind: profits holds the localized label and
    /// profitsMultipliers the combined amount.
    /// </summary>
    List<string> profits;
    List<int> profitsMultipliers;

    // Use this for initialization
    void Awake ()
    {
        InitializeProfits();

        staffPanelController = StaffPanelController.Instance;
    }

    /// <summary>
    /// Both lists get three entries up front, so SetIcons and SetDescription can write and read
    /// them by index.
    /// </summary>
    private void InitializeProfits()
    {
        profits = new List<string>();
        profitsMultipliers = new List<int>();

        profitsMultipliers.Add(1);
        profitsMultipliers.Add(0);
        profitsMultipliers.Add(1);

        profits.Add(string.Empty);
        profits.Add(string.Empty);
        profits.Add(string.Empty);
    }
    
    void OnEnable()
    {
        StaffPanelController.ReloadButtonIcons += SetIcons;
    }

    void OnDisable()
    {
        StaffPanelController.ReloadButtonIcons -= SetIcons;
    }

    /// <summary>
    /// SetLockTexts runs first because it hides every face image; the loop then shows faces only
    /// for assigned employees. The multipliers reset to 1, 0, 1 because the first and third bonuses
    /// are multiplied and the second is summed.
    /// </summary>
    public void SetIcons()
    {
        SetLockTexts();

        profitsMultipliers[0] = 1;
        profitsMultipliers[1] = 0;
        profitsMultipliers[2] = 1;

        int index = 0;

        // Slots fill in employee list order. For example, two assigned employees with profitA_1 of
        // 2 and 3 give 6 for the first bonus, and the label comes from the last of them.
        for (int idx = 0; idx < staffPanelController.employees.Count; idx++)
        {
            if (staffPanelController.employees[idx].assigned == buildingType)
            {

                lockTexts[index].SetActive(false);
                faceIconsImages[index].gameObject.SetActive(true);

                icons_unlocked[index].SetActive(false);
                faceIconsImages[index].sprite = staffPanelController.faces[staffPanelController.employees[idx].faceNumber];

                profitsMultipliers[0] *= staffPanelController.employees[idx].profitA_1;

                profits[0] = ConvertTextToLocalized(staffPanelController.profitsTypes[staffPanelController.employees[idx].profitType_1]);

                // The second bonus is added and labelled only when positive, so an employee
                // without it keeps the previous label.
                if(staffPanelController.employees[idx].profitA_2>0)
                {
                    profitsMultipliers[1] += staffPanelController.employees[idx].profitA_2;
                    profits[1] = ConvertTextToLocalized(staffPanelController.profitsTypes[staffPanelController.employees[idx].profitType_2]);
                }

                profitsMultipliers[2] *= staffPanelController.employees[idx].profitA_3;

                profits[2] = ConvertTextToLocalized(staffPanelController.profitsTypes[staffPanelController.employees[idx].profitType_3]);

                index++;
            }
        }

        SetDescription();
    }

    /// <summary>
    /// Unlocks slots by building level: 0 locks all three, 1 to 999 opens the first, 1000 to 3499
    /// the first two, and 3500 and above all three. For example, level 1200 shows slot 3 locked
    /// with the label 3500.
    /// </summary>
    private void SetLockTexts()
    {
        text_lock_1.text = "1";
        text_lock_2.text = "1000";
        text_lock_3.text = "3500";

        if (staffPanelController.buildings[buildingType].lvl == 0)  // 0 doby - wszystko zamknięte
        {
            for (int idx = 0; idx < 3; idx++)
            {
                faceIconsImages[idx].gameObject.SetActive(false);
                icons_locked[idx].SetActive(true);
                icons_unlocked[idx].SetActive(false);
                lockTexts[idx].SetActive(true);
            }
        }

        if (staffPanelController.buildings[buildingType].lvl < 1000 && staffPanelController.buildings[buildingType].lvl > 0)   // 0 doby - jedna odblokowana
        {
            for (int idx = 0; idx < 3; idx++)
            {
                if(idx == 0)
                {
                    faceIconsImages[idx].gameObject.SetActive(false);
                    icons_locked[idx].SetActive(false);
                    icons_unlocked[idx].SetActive(true);
                    lockTexts[idx].SetActive(false);
                }
                else
                {
                    faceIconsImages[idx].gameObject.SetActive(false);
                    icons_locked[idx].SetActive(true);
                    icons_unlocked[idx].SetActive(false);
                    lockTexts[idx].SetActive(true);
                }
            }
        }

        if (staffPanelController.buildings[buildingType].lvl < 3500 && staffPanelController.buildings[buildingType].lvl >= 1000)   // 1k doby - dwie odblokowane
        {
            for (int idx = 0; idx < 3; idx++)
            {
                if (idx <= 1)
                {
                    faceIconsImages[idx].gameObject.SetActive(false);
                    icons_locked[idx].SetActive(false);
                    icons_unlocked[idx].SetActive(true);
                    lockTexts[idx].SetActive(false);
                }
                else
                {
                    faceIconsImages[idx].gameObject.SetActive(false);
                    icons_locked[idx].SetActive(true);
                    icons_unlocked[idx].SetActive(false);
                    lockTexts[idx].SetActive(true);
                }
            }
        }

        if (staffPanelController.buildings[buildingType].lvl >= 3500)   // 3.5k doby - wszystkie odblokowane
        {
            for (int idx = 0; idx < 3; idx++)
            {
                faceIconsImages[idx].gameObject.SetActive(false);
                icons_locked[idx].SetActive(false);
                icons_unlocked[idx].SetActive(true);
                lockTexts[idx].SetActive(false);
            }
        }
    }

    /// <summary>
    /// A bonus line appears only when its value has left the starting one (1 for the products, 0
    /// for the sum); each line is the label followed by the number.
    /// </summary>
    private void SetDescription()
    {
        
        text_description.text = string.Empty;
        string text1 = string.Empty;
        string text2 = string.Empty;
        string text3 = string.Empty;

        if (profitsMultipliers[0] == 1)
        {
            text1 = string.Empty;
        }
        else
        {
            text1 = profits[0] + profitsMultipliers[0];
            text_description.text += text1; 
        }

        if (profitsMultipliers[1] == 0)
        {
            text2 = string.Empty;
        }
        else
        {
            text2 = profits[1] + profitsMultipliers[1];
            text_description.text += "\n" + text2;
        }

        if (profitsMultipliers[2] == 1)
        {
            text3 = string.Empty;
        }
        else
        {
            text3 = profits[2] + profitsMultipliers[2];
            text_description.text += "\n" + text3;
        }

        // When no bonus line was written, the translated NO EMPLOYEES term is shown instead.
        if(text_description.text == string.Empty)
        {
            text_description.text = I2.Loc.LocalizationManager.GetTranslation("NO EMPLOYEES");
        }

    }

    /// <summary>
    /// Looks up the profit type term in I2 Localization and returns its translation.
    /// </summary>
    private string ConvertTextToLocalized(string text_input)
    {
        return I2.Loc.LocalizationManager.GetTranslation(text_input);
    }
}
