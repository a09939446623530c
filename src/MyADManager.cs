/*
 * Handles rewarded-video rewards: the player either spends an ad ticket for an instant reward or
 * watches an Appodeal rewarded video and gets the same reward afterwards. ShowRewardedAd stores
 * the placement name in m_placementName. The Appodeal listener callbacks only set the adFinished
 * or adFailed flags. Two coroutines poll those flags every half second and then apply the reward
 * for the stored placement or show a failure message. ShowMessage opens a shared message window,
 * and its exit button can hand out random gifts when the message came from a reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using I2.Loc;
using GameAnalyticsSDK;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Also receives the rewarded-video callbacks from Appodeal, which Awake registers through
/// setRewardedVideoCallbacks(this).
/// </summary>
public class MyADManager : MonoBehaviour, IRewardedVideoAdListener
{
    public static MyADManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Set in Awake with no duplicate check, so the most recently awakened instance is the one
    /// Instance returns.
    /// </summary>
    private static MyADManager instance = null;
    DataContainer dataC;
    UI ui;
    SavingScript savingScript;
    NewBusinessTimeWindow newBusinessTimeWindow;
    NewTVadWindow newTVadWindow;
    Upgradescontroller upgradescontroller;

    public GameObject window_message;
    public GameObject ticket_popup;
    public GameObject tvAdWindow;
    public TextMeshProUGUI wm_text_description;

    /// <summary>
    /// Shared state between ShowRewardedAd and the callbacks and coroutines: it decides which
    /// reward branch runs after the video, so it must be set before Appodeal.show.
    /// </summary>
    public string m_placementName;
    /// <summary>
    /// Music volume saved before a video mutes the game; it is restored on close and again when the
    /// finish is processed.
    /// </summary>
    float tempMusicLvl;
    /// <summary>
    /// 1 when the open message follows a granted reward, which makes Button_Window_Message_Exit
    /// roll gifts; 0 for errors.
    /// </summary>
    int messageReward;
    /// <summary>
    /// Set by Appodeal callbacks and cleared by the polling coroutines, so each finished or failed
    /// video is handled once.
    /// </summary>
    bool adFinished;
    bool adFailed;

    /// <summary>
    /// Index into upgradescontroller.upgradePanels used by the rewarded_FinishUpgrade branches; it
    /// must point at the right panel before ShowRewardedAd is called with that placement.
    /// </summary>
    public int upgradePanelNumber;

    private void Awake()
    {
        instance = this;

        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        ui = UI.Instance;

        string appKey = "YOUR_APPODEAL_APP_KEY";
        Appodeal.disableLocationPermissionCheck();
        // Automatic caching is off, so every path that uses up or loses a video calls
        // Appodeal.cache itself to queue the next one.
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, false);
        Appodeal.initialize(appKey, Appodeal.REWARDED_VIDEO);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
    }

    void Start()
    {
        // Taken in Start rather than Awake, presumably so the upgrades controller's own Awake has
        // already set its instance.
        upgradescontroller = Upgradescontroller.Instance;
        newTVadWindow = tvAdWindow.GetComponent<NewTVadWindow>();
        // Both loops run for the object's lifetime; without them a finished or failed video would
        // never be rewarded or reported.
        StartCoroutine(VideoFinishedCheck());
        StartCoroutine(VideoFailedCheck());
    }

    void Update()
    {

    }


    public void ShowRewardedAd(string placementName)
    {
        // A ticket skips the video entirely: one is consumed and the reward for the placement is
        // granted at once, matching the rewards in VideoFinishedCheck but with "Ticket:" instead
        // of "AD:" analytics events.
        if (dataC.ad_tickets > 0)
        {
            dataC.ad_tickets--;
            m_placementName = placementName;
            GameObject newTicketPopup;
            // A short-lived popup at the pointer position shows the ticket being spent; it is
            // parented to the UI canvas and destroyed after 1.5 seconds.
            newTicketPopup = Instantiate(ticket_popup, Input.mousePosition, Quaternion.identity);
            newTicketPopup.transform.SetParent(ui.canvas);
            Destroy(newTicketPopup, 1.5f);

            switch (m_placementName)
            {
                case "rewarded_businessTime":
                    newBusinessTimeWindow = FindObjectOfType<NewBusinessTimeWindow>();
                    dataC.b_Time_multiplier = 5;
                    GameAnalytics.NewDesignEvent("Ticket:01-BusinessTime");
                    ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE FINISH B TIME"), 1);
                    break;
                case "rewarded_plane":
                    // Money reward is income_all times 75, for example an income_all of 200 gives
                    // 15000.
                    dataC.AddMoney(dataC.income_all * 5d * 15d);
                    GameAnalytics.NewDesignEvent("Ticket:02-UFO");
                    ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE FINISH UFO"), 1);
                    break;
                case "rewarded_tvAD":
                    // Adds 14400 to the saved TV-ad counter and starts the UI countdown coroutine
                    // only if it is not already running, then uses up one available TV ad.
                    savingScript.tvADCounter += 14400;
                    if (!ui.tvADCoroutineStarted)
                    {
                        ui.StartTVADCounterCoroutine();
                    }
                    ui.tvADAvailableADS -= 1;
                    newTVadWindow.SetWindow();
                    GameAnalytics.NewDesignEvent("Ticket:03-TVAD");
                    ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE FINISH TVAD"), 1);
                    break;
                case "rewarded_Offline":
                    // The offline reward is paid again at double value: the sum of base offline
                    // income and both offline multipliers, times 2.
                    dataC.AddMoney((dataC.income_offline + savingScript.income_offline_multiplier_tvAD + savingScript.income_offline_multiplier_x2) * 2);
                    ui.panel_welcome.SetActive(false);
                    ui.CheckAchievementsDot();
                    savingScript.SaveAllData();
                    GameAnalytics.NewDesignEvent("Ticket:04-Offline/Double");
                    ShowMessage("VIDEO FINISHED! YOU GOT X2 MORE MONEY!", 1);
                    break;
                case "rewarded_FinishUpgrade":
                    upgradescontroller.upgradePanels[upgradePanelNumber].FinishAdCallback();
                    GameAnalytics.NewDesignEvent("Ticket:05-FinishUpgrade");
                    ShowMessage("VIDEO FINISHED! YOUR UPGRADE IS COMPLETE!", 1);
                    break;
                case "rewarded_DiamondsPack":
                    GameAnalytics.NewDesignEvent("Ticket:06-DiamondsPack");
                    dataC.AddDiamonds(200);
                    ShowMessage("VIDEO FINISHED! YOUR GOT <sprite=0> 200!", 1);
                    savingScript.SaveAllData();
                    break;
            }
        }
        else if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            m_placementName = placementName;
            tempMusicLvl = SoundController.Instance.musicLevel_main;
            SoundController.Instance.musicLevel_main = 0;
            savingScript.adShowing = true;
            Appodeal.show(Appodeal.REWARDED_VIDEO, placementName);
        }
        else
        {
            // Neither a ticket nor a loaded video; the upgrade panel is told to resume so its
            // finish-by-ad state is released.
            ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE NOT LOADED"), 0);

            if (placementName == "rewarded_FinishUpgrade")
            {
                upgradescontroller.upgradePanels[upgradePanelNumber].ResumeAdCallback();
            }
        }
    }

    public void onRewardedVideoLoaded()
    {
        Debug.Log("Video LOADED");
    }

    /// <summary>
    /// Only raises adFailed for the coroutine to report and requests a new video; for the upgrade
    /// placement the panel is resumed right away.
    /// </summary>
    public void onRewardedVideoFailedToLoad()
    {
        adFailed = true;
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
        Debug.Log("Video FAILED TO LOAD");

        if (m_placementName == "rewarded_FinishUpgrade")
        {
            upgradescontroller.upgradePanels[upgradePanelNumber].ResumeAdCallback();
        }
    }

    public void onRewardedVideoShown()
    {
        Debug.Log("Video SHOWN");
    }

    /// <summary>
    /// Runs whether or not the video was watched to the end, so music is restored and the next
    /// video cached in every case.
    /// </summary>
    public void onRewardedVideoClosed(bool finished)
    {
        Debug.Log("video CLOSED");
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
        SoundController.Instance.musicLevel_main = tempMusicLvl;

        if (m_placementName == "rewarded_FinishUpgrade")
        {
            upgradescontroller.upgradePanels[upgradePanelNumber].ResumeAdCallback();
        }
    }

    /// <summary>
    /// Marks the video as completed; the reward for m_placementName is applied later by
    /// VideoFinishedCheck.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        adFinished = true;
        Debug.Log("video FINISHED");
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Every 0.5 seconds, checks whether a video finished and, if so, clears the flag first and
    /// then grants the reward for the stored placement, so a reward is applied within about half a
    /// second of the callback.
    /// </summary>
    IEnumerator VideoFinishedCheck()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        while (true)
        {
            yield return wait;

            if (adFinished)
            {
                adFinished = false;
                
                SoundController.Instance.musicLevel_main = tempMusicLvl;

                switch (m_placementName)
                {
                    case "rewarded_businessTime":
                        dataC.b_Time_multiplier = 5;
                        GameAnalytics.NewDesignEvent("AD:01-BusinessTime");
                        ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE FINISH B TIME"), 1);
                        // The business-time window is looked up here because
                        // Button_Window_Message_Exit calls StartTime on it when this message is
                        // closed.
                        newBusinessTimeWindow = FindObjectOfType<NewBusinessTimeWindow>();

                        Debug.Log("video bTimeReward");
                        break;
                    case "rewarded_plane":
                        dataC.AddMoney(dataC.income_all * 5d * 15d);
                        GameAnalytics.NewDesignEvent("AD:02-UFO");
                        ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE FINISH UFO"), 1);
                        Debug.Log("video ufoReward");
                        break;
                    case "rewarded_tvAD":
                        savingScript.tvADCounter += 14400;
                        if (!ui.tvADCoroutineStarted)
                        {
                            ui.StartTVADCounterCoroutine();
                        }
                        ui.tvADAvailableADS -= 1;
                        newTVadWindow.SetWindow();
                        GameAnalytics.NewDesignEvent("AD:03-TVAD");
                        ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE FINISH TVAD"), 1);
                        Debug.Log("video tvADReward");
                        break;
                    case "rewarded_Offline":
                        dataC.AddMoney((dataC.income_offline + savingScript.income_offline_multiplier_tvAD + savingScript.income_offline_multiplier_x2) * 2);
                        ui.panel_welcome.SetActive(false);
                        ui.CheckAchievementsDot();
                        savingScript.SaveAllData();
                        GameAnalytics.NewDesignEvent("AD:04-Offline/Double");
                        ShowMessage("VIDEO FINISHED! YOU GOT X2 MORE MONEY!", 1);
                        Debug.Log("video offlineReward");
                        break;
                    case "rewarded_FinishUpgrade":
                        upgradescontroller.upgradePanels[upgradePanelNumber].FinishAdCallback();
                        GameAnalytics.NewDesignEvent("AD:05-FinishUpgrade");
                        ShowMessage("VIDEO FINISHED! YOUR UPGRADE IS COMPLETE!", 1);
                        break;
                    case "rewarded_DiamondsPack":
                        GameAnalytics.NewDesignEvent("AD:06-DiamondsPack");
                        dataC.AddDiamonds(200);
                        ShowMessage("VIDEO FINISHED! YOUR GOT <sprite=0> 200!", 1);
                        savingScript.SaveAllData();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same half-second polling as VideoFinishedCheck, but it only shows a failure message with no
    /// reward.
    /// </summary>
    IEnumerator VideoFailedCheck()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);
        while (true)
        {
            yield return wait;

            if (adFailed)
            {
                adFailed = false;
                ShowMessage(LocalizationManager.GetTranslation("AD MESSAGE FAILED"), 0);
            }
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            Appodeal.onResume();
        }
    }

    /// <summary>
    /// The second argument is stored in messageReward: 1 lets the exit button hand out gifts, 0
    /// does not.
    /// </summary>
    public void ShowMessage(string myText, int reward)
    {
        window_message.SetActive(true);
        // A high sibling index places the window after its siblings so it is drawn over them.
        window_message.transform.SetSiblingIndex(50);
        messageReward = reward;
        wm_text_description.text = myText;
    }

    public void Button_Window_Message_Exit()
    {
        // Gift rolls use Random.Range(0, 3), which returns 0, 1 or 2 with equal chance.
        if (messageReward == 1)
        {
            if (m_placementName == "rewarded_businessTime")
            {
                newBusinessTimeWindow.StartTime(1);
            }

            // With secondFreeBox at 0: a roll of 1 gives a bonus gift, 2 gives an employee gift,
            // and 0 gives nothing.
            if (dataC.secondFreeBox == 0)
            {
                int rand = UnityEngine.Random.Range(0, 3);
                if (rand == 1)
                {
                    ui.AddGift_Bonus();
                    if (dataC.secondFreeBox == 1)
                    {
                        ui.AddGift_Bonus();
                    }
                }
                else if (rand == 2)
                {
                    ui.AddGift_Employee();
                }
            }
            else
            {
                // Otherwise a bonus gift is always given, a second one when secondFreeBox is 1,
                // plus a one-in-three chance of an employee gift.
                ui.AddGift_Bonus();
                if (dataC.secondFreeBox == 1)
                {
                    ui.AddGift_Bonus();
                }
                int rand = UnityEngine.Random.Range(0, 3);
                if (rand == 2)
                {
                    ui.AddGift_Employee();
                }
            }
        }

        window_message.SetActive(false);
    }
}
