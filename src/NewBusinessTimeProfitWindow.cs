/*
 * Shows the total earned in a business-time round and credits it only when OK is pressed. At that
 * point it counts the completed round, checks milestone achievements, restarts the business
 * counter at 150, shows the rate panel, saves and closes. SetWindow must be called first to store
 * the income.
 */
using TMPro;
using UnityEngine;

public class NewBusinessTimeProfitWindow : MonoBehaviour
{
    #region VARIABLES

    private UI ui;
    private DataContainer dataC;
    private SavingScript savingScript;
    private SystemAchievementsManager systemAchievements;

    //windows children
    public TextMeshProUGUI text_income;

    //values
    private double income;

    #endregion

    #region METHODS

    private void Awake()
    {
        ui = UI.Instance;
        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        systemAchievements = SystemAchievementsManager.instance;
    }

    public void SetWindow(double n_income)
    {
        income = n_income;
        text_income.text = "<sprite=2> " + ui.IntegerSystem(income, true);
    }

    public void ButtonOK()
    {
        // The round's income reaches the player's money only at this point.
        dataC.AddMoney(income);
        dataC.b_TimeAmount++;
        ui.businessPanelCounter = 150;

        // Achievements are checked only when the completed-round count lands exactly on 50, 100 or
        // 250.
        if (dataC.b_TimeAmount == 50 || dataC.b_TimeAmount == 100 || dataC.b_TimeAmount == 250)
        {
            systemAchievements.CheckBTimeAchievement(dataC.b_TimeAmount);
        }

        ui.StartBusinesCounterCoroutine();
        ui.ShowRatePanel();

        savingScript.SaveAllData();

        Destroy(gameObject);
    }

    #endregion
}
