/*
 * Offers the player a business-time round, started either directly or after a rewarded ad.
 * StartTime spawns the tapping panel under the HUD given to SetWindow and passes it a per-tap
 * income derived from total income and the shared multiplier. It then closes through ExitWindow,
 * which resets the business counter to 150, restarts its coroutine and hides the business button.
 * SetWindow must run first, since it resets the multiplier to 1 and supplies the HUD parent.
 */
using GameAnalyticsSDK;
using TMPro;
using UnityEngine;

public class NewBusinessTimeWindow : MonoBehaviour
{
    #region VARIABLES

    private UI ui;
    private DataContainer dataC;
    private MyADManager myADManager;

    //windows references
    public TextMeshProUGUI text_description;
    public GameObject prefab_panel_businessTime;
    private GameObject hud;

    #endregion

    #region METHODS

    private void Awake()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        myADManager = MyADManager.Instance;
    }

    public void SetWindow(GameObject n_hud)
    {
        dataC.b_Time_multiplier = 1;
        hud = n_hud;
    }

    public void ExitWindow(int startCoroutine)
    {
        ui.businessPanelCounter = 150;
        ui.StartBusinesCounterCoroutine();
        ui.HideBusinessButton();

        Destroy(gameObject);
    }

    public void StartTime(int x5)
    {
        ui.HideBusinessButton();

        GameObject businessTimePanel = Instantiate(prefab_panel_businessTime, Vector2.zero, Quaternion.identity);
        businessTimePanel.transform.SetParent(hud.transform, false);

        businessTimePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dataC.CountAllIncome();
        // Per-tap income is income_all × b_Time_multiplier / 100; with income_all 2000 and
        // multiplier 1 that is 20 per tap. CountAllIncome is called just before income_all is
        // read.
        businessTimePanel.GetComponent<NewBusinessTimePanel>().SetWindow(dataC.income_all * dataC.b_Time_multiplier / 100, x5);

        ExitWindow(0);
    }

    /// <summary>
    /// Logs an analytics design event, sets the placement name on the ad manager and requests the
    /// rewarded ad; nothing here starts the round.
    /// </summary>
    public void StartTime_X5()
    {
        GameAnalytics.NewDesignEvent("ADStarted:02-Business");
        myADManager.m_placementName = "rewarded_businessTime";
        myADManager.ShowRewardedAd("rewarded_businessTime");
    }

    #endregion
}
