/*
 * Supplies values for localization placeholders through the I2 Localization parameter hook. While
 * enabled it stays registered in LocalizationManager.ParamManagers. GetParameterValue matches a
 * parameter name and returns text built from live income, daily diamonds or store product amounts,
 * or a fixed string. Unknown names return null.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class I2GlobalParams : MonoBehaviour, ILocalizationParamsManager
{
    DataContainer dataC;
    UI ui;
    StorePanelController storePanelController;

    void Awake()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        storePanelController = StorePanelController.Instance;

    }

    void Start()
    {

    }

    public void OnEnable()
    {
        // The Contains check stops a second registration if OnEnable runs again. Localizing
        // everything right after adding lets texts already on screen pick up these parameters.
        if (!LocalizationManager.ParamManagers.Contains(this))
        {
            LocalizationManager.ParamManagers.Add(this);
            LocalizationManager.LocalizeAll(true);
        }
    }

    public void OnDisable()
    {
        LocalizationManager.ParamManagers.Remove(this);
    }

    public virtual string GetParameterValue(string ParamName)
    {
        if (ParamName == "INCOMEPERTAP")
        {
            // b_Time_multiplier is divided by 100, so income 40 with a multiplier of 250 gives
            // 100. IntegerSystem formats the number, which follows a sprite tag and a non-breaking
            // space that keeps the icon and the number together.
            return " <sprite=2>\u00A0" + ui.IntegerSystem(dataC.income_all * dataC.b_Time_multiplier / 100, true);
        }

        if (ParamName == "INCOMEPERTAPX5")
        {
            return " <sprite=2>\u00A0" + ui.IntegerSystem((dataC.income_all * dataC.b_Time_multiplier / 100) * 5, true);
        }

        if (ParamName == "UFOINCOME")
        {
            // UFO values are ten times income, the same amount EconomyTester grants for a UFO.
            return ui.IntegerSystem((dataC.income_all * 10), true);
        }

        if (ParamName == "UFOINCOMEX5")
        {
            return ui.IntegerSystem((dataC.income_all * 10) * 5, true);
        }

        if (ParamName == "DAILYDIAMONDS")
        {
            return dataC.daily_diamonds.ToString();
        }

        // Store parameters are answered only once the store controller exists. While it is null,
        // the lookup is retried for a later call and these names fall through to null.
        if (storePanelController != null)
        {
            // IAP_n reads products[n-1], so these names need at least 11 store entries. The _D
            // names use profit_1_amount, the _E names add profit_5 and profit_6, and IAP_1_T uses
            // profit_6.
            if (ParamName == "IAP_1_T")
            {
                return storePanelController.products[0].profit_6_amount.ToString();
            }

            if (ParamName == "IAP_1_D")
            {
                return storePanelController.products[0].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_2_D")
            {
                return storePanelController.products[1].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_3_D")
            {
                return storePanelController.products[2].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_4_D")
            {
                return storePanelController.products[3].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_5_D")
            {
                return storePanelController.products[4].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_6_D")
            {
                return storePanelController.products[5].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_7_E")
            {
                return (storePanelController.products[6].profit_5_amount + storePanelController.products[6].profit_6_amount).ToString();
            }
            if (ParamName == "IAP_7_D")
            {
                return storePanelController.products[6].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_8_E")
            {
                return (storePanelController.products[7].profit_5_amount + storePanelController.products[7].profit_6_amount).ToString();
            }
            if (ParamName == "IAP_8_D")
            {
                return storePanelController.products[7].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_9_E")
            {
                return (storePanelController.products[8].profit_5_amount + storePanelController.products[8].profit_6_amount).ToString();
            }
            if (ParamName == "IAP_9_D")
            {
                return storePanelController.products[8].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_10_E")
            {
                return (storePanelController.products[9].profit_5_amount + storePanelController.products[9].profit_6_amount).ToString();
            }
            if (ParamName == "IAP_10_D")
            {
                return storePanelController.products[9].profit_1_amount.ToString();
            }

            if (ParamName == "IAP_11_E")
            {
                return (storePanelController.products[10].profit_5_amount + storePanelController.products[10].profit_6_amount).ToString();
            }
            if (ParamName == "IAP_11_D")
            {
                return storePanelController.products[10].profit_1_amount.ToString();
            }
        }
        else
        {
            storePanelController = StorePanelController.Instance;
        }
        // These percentages and the X4 label are constants, not read from game data.
        if (ParamName == "IAP_13_P")
        {
            return "44%";
        }

        if (ParamName == "IAP_14_P")
        {
            return "77%";
        }

        if (ParamName == "IAP_15_P")
        {
            return "100%";
        }

        if (ParamName == "IAP_16_P")
        {
            return "110%";
        }

        if (ParamName == "IAP_17_P")
        {
            return "133%";
        }

        if (ParamName == "LANG")
        {
            // Returns the name of the language the localization manager currently uses.
            return LocalizationManager.CurrentLanguage;
        }

        if (ParamName == "XX")
        {
            return "X4";
        }

        return null;
    }
}
