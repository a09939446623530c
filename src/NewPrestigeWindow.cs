/*
 * Announces a new prestige level by building the ordinal title, choosing the city and country to
 * show from the level and displaying the prestige multiplier as a percentage. The city index is
 * written into the shared PrestigeSystem, so later readers of currentCity see the change.
 */
using TMPro;
using UnityEngine;

public class NewPrestigeWindow : MonoBehaviour
{
    #region VARIABLES

    //script references
    DataContainer dataC;
    UI ui;
    PrestigeSystem prestigeSystem;
    SavingScript savingScript;

    //windows children
    public TextMeshProUGUI text_title;
    public TextMeshProUGUI text_town;
    public TextMeshProUGUI text_country;
    public TextMeshProUGUI text_profit;

    #endregion

    #region METHODS

    private void Awake()
    {
        prestigeSystem = FindObjectOfType<PrestigeSystem>();
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        savingScript = SavingScript.Instance;
    }

    public void SetWindow()
    {
        string ordinalSuffix;

        // A tens digit of 1 (11 to 19, 111 to 119) maps to case 0 and gets "th"; otherwise the
        // last digit decides: 12 gives "th", 22 "nd", 3 "rd".
        switch (dataC.prestigeLvl % 100 / 10 == 1 ? 0 : dataC.prestigeLvl % 10)
        {
            case 1: ordinalSuffix = "st"; break;
            case 2: ordinalSuffix = "nd"; break;
            case 3: ordinalSuffix = "rd"; break;
            default: ordinalSuffix = "th"; break;
        }

        // From level 5, the city becomes the smallest i with i × 5 ≥ level: level 5 gives 1, level
        // 7 gives 2, level 10 gives 2. Below 5, currentCity keeps its previous value.
        if(dataC.prestigeLvl >= 5)
        {
            for (int i = 0; i < dataC.prestigeLvl; i++)
            {
                if (i * 5 >= dataC.prestigeLvl)
                {
                    prestigeSystem.currentCity = i;
                    break;
                }
            }
        }

        text_title.text = "THE " + dataC.prestigeLvl + ordinalSuffix + " TOWER!";
        // currentCity must be a valid index into both name arrays.
        text_town.text = prestigeSystem.cityNames[prestigeSystem.currentCity];
        text_country.text = prestigeSystem.countryNames[prestigeSystem.currentCity];
        text_profit.text = "+" + ui.IntegerSystem(dataC.prestigeMultiplier, false) + "%";
    }

    public void OKButton()
    {
        savingScript.SaveAllData();
        Destroy(gameObject);
    }

    #endregion
}
