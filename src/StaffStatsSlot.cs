/*
 * Shows one staff member's name, face, building type, level stars and three profit lines from
 * strings the caller has already formatted. A profit string of exactly "1" stands for an unused
 * slot and is shown as "-".
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StaffStatsSlot : MonoBehaviour
{
    public TextMeshProUGUI text_name;
    public TextMeshProUGUI text_buildingType;
    public TextMeshProUGUI text_profit_1;
    public TextMeshProUGUI text_profit_2;
    public TextMeshProUGUI text_profit_3;
    public List<Image> stars;
    public Image icon;
    public Sprite star_active;
    public Sprite star_inactive;

    private StaffPanelController staffPanelController;
    private AssignEmployeeWindow assignEmployeeWindow;

    private void Awake()
    {
        assignEmployeeWindow = AssignEmployeeWindow.Instance;
        staffPanelController = StaffPanelController.Instance;
    }

    /// <summary>
    /// profit strings are shown as given. Only the exact text "1" is replaced with "-".
    /// </summary>
    public void SetSlot(string name, Sprite m_icon, string buildingType, string profit_1, string profit_2, string profit_3, int lvl)
    {
        text_name.text = name;
        icon.sprite = m_icon;
        SetStars(lvl);
        text_buildingType.text = buildingType;
        if (profit_1 == "1")
        {
            text_profit_1.text = "-";
        }
        else
        {
            text_profit_1.text = profit_1;
        }        
        if (profit_2 == "1")
        {
            text_profit_2.text = "-";
        }
        else
        {
            text_profit_2.text = profit_2;
        }        
        if (profit_3 == "1")
        {
            text_profit_3.text = "-";
        }
        else
        {
            text_profit_3.text = profit_3;
        }
    }

    /// <summary>
    /// Stars with an index below lvl are active and the rest are inactive. For example, lvl 2
    /// lights the first two.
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


}
