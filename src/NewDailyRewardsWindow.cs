/*
 * Shows the daily streak rewards. While the streak is under 8 days, the regular window lays out
 * each day panel as locked, claimable or claimed. From day 8 on, a separate window shows one panel
 * for the current day. The window also keeps the best-streak record current. On exit it turns off
 * the reward button popup if today's reward is claimed, then saves and hides itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewDailyRewardsWIndow : MonoBehaviour
{
    #region VARIABLES

    public List<GameObject> dayPanels;
    public List<NewDayPanel> newDayPanels;

    //script references
    private DataContainer dataC;
    private SavingScript savingScript;
    private UI ui;

    //windows references
    public GameObject window;
    public GameObject d7window;

    #endregion

    #region METHODS

    private void Awake()
    {
        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        ui = UI.Instance;

        // Built in the same order as dayPanels, so index i in both lists refers to the same panel.
        newDayPanels = new List<NewDayPanel>();

        for (int i = 0; i < dayPanels.Count; i++)
        {
            newDayPanels.Add(dayPanels[i].GetComponent<NewDayPanel>());
        }
    }

    private void Start()
    {
        SetWindow();
    }

    public void SetWindow()
    {
        if (dataC.daysInARow > dataC.daysInARowRecord)
        {
            dataC.daysInARowRecord = dataC.daysInARow;
        }

        if (dataC.daysInARow < 8)
        {
            window.SetActive(true);
            d7window.SetActive(false);

            SetDayPanels();
        }
        else
        {
            window.SetActive(false);
            d7window.SetActive(true);
            SetOver7DayPanel();
        }
    }

    private void SetDayPanels()
    {
        // The last entry is left out of this loop; SetOver7DayPanel uses index 7.
        for (int i = 0; i < dayPanels.Count - 1; i++)
        {
            // Later days are locked, today's panel is flagged and opened, and earlier days are
            // opened, which shows them as claimable or claimed from their saved flag.
            if (dataC.daysInARow < newDayPanels[i].day)
            {
                newDayPanels[i].SetPanelInactive();
            }

            if (dataC.daysInARow == newDayPanels[i].day)
            {
                newDayPanels[i].today = true;
                newDayPanels[i].SetPanelActive();
            }

            if (dataC.daysInARow > newDayPanels[i].day)
            {
                newDayPanels[i].SetPanelActive();
            }
        }
    }

    private void SetOver7DayPanel()
    {
        // The over-7 panel takes the current streak as its day.
        newDayPanels[7].day = dataC.daysInARow;
        newDayPanels[7].today = true;
        newDayPanels[7].SetPanelActive();
    }

    public void Exit()
    {
        // Streaks past 7 share slot 7, e.g. day 10 checks slot 7.
        if (dataC.newDayPanelsCollected[Mathf.Min(dataC.daysInARow, 7)] == 1)
        {
            ui.dailyRewardButton_anim.SetTrigger("popup_off");
        }
        
        savingScript.SaveAllData();
        // The window is deactivated rather than destroyed; Start will not run again, so SetWindow
        // must be called to refresh it when reopened.
        gameObject.SetActive(false);
    }

    #endregion
}
