/*
 * Connects the game to Google Play Games achievements through Unity's Social API. Start activates
 * the Play Games platform and signs in if needed. login logs the outcome, runs an optional
 * callback on success, and then loads achievement data, but only to log it. Each Check method maps
 * specific counts to achievement ids, and ReportAchievement unlocks them at full progress.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class SystemAchievementsManager : MonoBehaviour
{

    DataContainer dataC;
    /// <summary>
    /// Public static field set in Awake, with no lazy creation, so it stays null until this
    /// component has awoken.
    /// </summary>
    public static SystemAchievementsManager instance = null;

    //====================================
    //====================================

    private void Awake()
    {
        instance = this;
        dataC = DataContainer.Instance;
    }

    private void Start()
    {
        // Activate makes Play Games the active Social platform, so it has to run before the Social
        // calls that follow.
        GooglePlayGames.PlayGamesPlatform.Activate();
        if (!Social.localUser.authenticated)
        {
            login();
        }
    }

    //====================================
    //====================================

    void login(System.Action onSignedIn = null)
    {
        // Authentication is asynchronous, and everything done on success runs inside this
        // callback.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                Debug.Log("Authentication successful");
                string userInfo = "Username: " + Social.localUser.userName +
                    "\nUser ID: " + Social.localUser.id +
                    "\nIsUnderage: " + Social.localUser.underage;
                Debug.Log(userInfo);
                // The callback runs before the two loads below start and does not wait for them.
                onSignedIn?.Invoke();

                // Both loads only write to the log; nothing is kept.
                Social.LoadAchievementDescriptions(descriptions =>
                {
                    if (descriptions.Length > 0)
                    {
                        Debug.Log("Got " + descriptions.Length + " achievement descriptions");
                        string achievements = "Achievement Descriptions:\n";
                        foreach (var ach in descriptions)
                        {
                            achievements += "\t" + ach.id + " " + ach.title + " " + ach.unachievedDescription + "\n";
                        }
                        Debug.Log(achievements);
                    }
                    else
                        Debug.Log("Failed to load achievement descriptions");
                });

                Social.LoadAchievements(achievements =>
                {
                    if (achievements.Length > 0)
                    {
                        Debug.Log("Got " + achievements.Length + " achievements");
                    }
                    else
                        Debug.Log("Error: no achievements found");
                });
            }
            else
                Debug.Log("Authentication failed");
        });
    }

    //====================================
    //====================================

    public void OpenAchievemenUI()
    {
        // When signed out, ShowAchievementsUI is handed to login as the success callback, so the
        // UI opens only after sign-in succeeds and is not shown on failure.
        if(!Social.localUser.authenticated)
        {
            login(Social.ShowAchievementsUI);
        }
        else
        {
            Social.ShowAchievementsUI();
        }
    }

    public void ReportAchievement(string id)
    {
        // A progress of 100.0 unlocks the achievement fully; the callback only logs the result.
        Social.ReportProgress(id, 100.0, (bool result) =>
            {
                if (result)
                    Debug.Log("Reported achievement");
                else
                    Debug.Log("Failed to report achievement");
            });
    }

    /// <summary>
    /// Reports only when number equals a listed threshold, so callers must pass the count each time
    /// it changes. A count that jumps from 4 to 6 reports nothing for 5. The other Check methods
    /// follow the same exact-match rule.
    /// </summary>
    public void CheckFloorAchievement(int number)
    {
        if (number == 5)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_FLOOR_05");
        else if (number == 10)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_FLOOR_10");
        else if (number == 20)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_FLOOR_20");
        else if (number == 30)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_FLOOR_30");
        else if (number == 40)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_FLOOR_40");
    }

    public void CheckUpgradeAchievement(int number)
    {
        if (number == 1)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UPGRADE_01");
        else if (number == 5)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UPGRADE_05");
        else if (number == 10)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UPGRADE_10");
        else if (number == 20)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UPGRADE_20");
        else if (number == 30)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UPGRADE_30");
    }

    public void CheckEmployeeAchievement(int number)
    {
        if (number == 1)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_EMPLOYEE_01");
        else if (number == 5)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_EMPLOYEE_05");
        else if (number == 10)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_EMPLOYEE_10");
        else if (number == 15)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_EMPLOYEE_15");
        else if (number == 20)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_EMPLOYEE_20");
    }

    public void CheckBonusAchievement(int number)
    {
        if (number == 1)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BONUS_01");
        else if (number == 5)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BONUS_05");
        else if (number == 10)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BONUS_10");
        else if (number == 20)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BONUS_20");
        else if (number == 30)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BONUS_30");
    }

    /// <summary>
    /// The thresholds here are 2, 3, 4, 6 and 11.
    /// </summary>
    public void CheckPrestigeAchievement(int number)
    {
        if (number == 2)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_PRESTIGE_02");
        else if (number == 3)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_PRESTIGE_03");
        else if (number == 4)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_PRESTIGE_04");
        else if (number == 6)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_PRESTIGE_06");
        else if (number == 11)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_PRESTIGE_11");
    }

    /// <summary>
    /// The thresholds here are 50, 100 and 250, as in CheckUFOAchievement.
    /// </summary>
    public void CheckBTimeAchievement(int number)
    {
        if (number == 50)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BTIME_50");
        else if (number == 100)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BTIME_100");
        else if (number == 250)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_BTIME_250");
    }

    public void CheckUFOAchievement(int number)
    {
        if (number == 50)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UFO_50");
        else if (number == 100)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UFO_100");
        else if (number == 250)
            ReportAchievement("YOUR_ACHIEVEMENT_ID_UFO_250");
    }

    //====================================
    //====================================

    public void ResetAchivements ()
    {
    }
}
