/*
 * Schedules local Android reminders for when the player is away and exposes the component as a
 * singleton through Instance, which is set in Awake. RequestAndroidNotifications first cancels
 * every pending notification so repeated calls do not stack up. It then recomputes income and
 * schedules three money reminders at 2, 6 and 24 hours, plus a daily-reward reminder.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class Notifications : MonoBehaviour {
	DataContainer dataC;
	UI ui;
	SavingScript savingScript;

    private static Notifications instance = null;
    public static Notifications Instance { get { return instance; } }

    List<string> notifTxts = new List<string>(){"We miss you, Boss! You have ", "Boss! You have ", "Hey Boss! You have", "Save us please! Too much money Boss! You have "};

    void Awake()
    {
		dataC = DataContainer.Instance;
		ui = UI.Instance;
		savingScript = SavingScript.Instance;

        instance = this;
    }

    public void RequestiOSNotifications(){
    }

    void RemoveiOSNotifications(){
    }

    public void RequestAndroidNotifications(){

        CancelAll();

        dataC.CountAllIncome();
        // giftTime is the time left until 24 hours after the saved gift date; if that moment has
        // already passed, the daily-reward notice is skipped.
        System.TimeSpan giftTime = savingScript.giftDate.Add(System.TimeSpan.FromHours(24)).Subtract(System.DateTime.Now);

        // Each amount shown is the current money plus income_all times the delay in seconds, e.g.
        // 7200 s adds two hours of income.
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(7200), "We miss you, Boss!", "You have " + ui.IntegerSystem(dataC.money + dataC.income_all * 7200, true) + "  money to collect!", new Color(0, 0.6f, 1), NotificationIcon.Message);
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(21600), "We miss you, Boss!", "You have " + ui.IntegerSystem(dataC.money + dataC.income_all * 21600, true) + " money to build your tower much higher!", new Color(0, 0.6f, 1), NotificationIcon.Message);
        NotificationManager.SendWithAppIcon(System.TimeSpan.FromSeconds(86400), "We miss you, Boss!", "You have " + ui.IntegerSystem(dataC.money + dataC.income_all * 86400, true) + " money in your pocket!", new Color(0, 0.6f, 1), NotificationIcon.Message);
        if (giftTime > System.TimeSpan.Zero)
            NotificationManager.SendWithAppIcon(giftTime, "Daily Reward!", "Boss! You have daily reward!", new Color(0, 0.6f, 1), NotificationIcon.Message);

    }

    public void CancelAll(){

        NotificationManager.CancelAll();

    }
}
