/*
 * One row of the timed-upgrade list, spawned by Upgradescontroller from upgradePanelPrefab with the
 * same index as upgradesData, upgradeLvls and dataC.buildings. Buying pays the price and starts a
 * timer; when it ends (or a rewarded ad or a ticket finishes it, or it ended while the game was
 * closed) the upgrade level rises and the building's income doubles, every building's for a global
 * upgrade. Levels and remaining times are saved by Upgradescontroller from upgradeLvls and
 * actualUpgradeTime.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradesPanel : MonoBehaviour
{
    private DataContainer dataC;
    private UI ui;
    private Upgradescontroller upgradescontroller;
    private SystemAchievementsManager systemAchievements;

    public TextMeshProUGUI text_title;
    public TextMeshProUGUI text_description;
    public TextMeshProUGUI text_lvl;
    public TextMeshProUGUI text_price;
    public TextMeshProUGUI text_time;
    public Image image_icon;
    public Slider slider_time;

    public GameObject button_upgrade;
    public GameObject button_finish;
    public GameObject lock_image;

    // An upgrade takes baseUpgradeTime seconds times the level it leads to (lvl + 1).
    public float baseUpgradeTime = 60f;

    public double price;
    public float upgradeTime;
    /// <summary>
    /// Seconds left of the running upgrade; 0 when none runs.
    /// </summary>
    public float actualUpgradeTime;
    public float slider_t;

    private int index;
    private int objectToUpgradeNumber;
    private bool global;
    private bool timerRunning;
    private bool timerPaused;

    private void Awake()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        upgradescontroller = Upgradescontroller.Instance;
        systemAchievements = SystemAchievementsManager.instance;
    }

    public void UpdateParameters(string title, string description, int lvl, Sprite icon, int objectToUpgradeNumber, int index)
    {
        this.index = index;
        this.objectToUpgradeNumber = objectToUpgradeNumber;

        Upgradescontroller.Upgrade data = upgradescontroller.upgradesData[index];
        global = data.global;
        price = data.startPrice * Math.Pow(data.multiplier, lvl);
        upgradeTime = baseUpgradeTime * (lvl + 1);

        text_title.text = title;
        text_description.text = description;
        text_lvl.text = "LVL " + lvl;
        text_price.text = "<sprite=2> " + ui.IntegerSystem(price, true);
        image_icon.sprite = icon;

        UpdateTimerView();
    }

    public void Enable()
    {
        lock_image.SetActive(false);
        UpdateButtons();
    }

    public void Disable()
    {
        lock_image.SetActive(true);
        button_upgrade.SetActive(false);
        button_finish.SetActive(false);
    }

    public void UpgradeClicked()
    {
        if (actualUpgradeTime <= 0 && price <= dataC.money)
        {
            dataC.RemoveMoney(price);
            dataC.UpdateMoneyText();

            actualUpgradeTime = upgradeTime;
            slider_t = 0;

            UpdateButtons();
            StartTimer();
        }
        else if (price > dataC.money)
        {
            ui.NotEnoughMoneyShow();
        }
    }

    // The "finish now" button: the timer waits while the rewarded ad runs.
    public void FinishClicked()
    {
        MyADManager.Instance.upgradePanelNumber = index;
        timerPaused = true;
        MyADManager.Instance.ShowRewardedAd("rewarded_FinishUpgrade");
    }

    // A timer that was still running when the game was saved; Upgradescontroller has set
    // actualUpgradeTime and slider_t less the time away.
    public void UpdatePanelOnStart()
    {
        UpdateButtons();
        UpdateTimerView();
        StartTimer();
    }

    // The timer ended while the game was closed.
    public void UpgradeOnStart()
    {
        UpgradeCompleted();
    }

    public void FinishAdCallback()
    {
        // MyADManager resumes the timer when the ad closes and pays the reward up to 0.5 s later,
        // so the timer may have ended by itself in between.
        if (actualUpgradeTime > 0)
        {
            UpgradeCompleted();
        }
    }

    public void ResumeAdCallback()
    {
        timerPaused = false;
    }

    private void UpgradeCompleted()
    {
        actualUpgradeTime = 0;
        slider_t = 0;
        timerPaused = false;

        upgradescontroller.upgradeLvls[index]++;

        if (global)
        {
            for (int i = 0; i < dataC.buildings.Count; i++)
            {
                dataC.buildings[i].upgradesMultiplier *= 2;
                dataC.buildings[i].UpdateUI();
            }
        }
        else
        {
            dataC.buildings[objectToUpgradeNumber].upgradesMultiplier *= 2;
            dataC.buildings[objectToUpgradeNumber].UpdateUI();
        }

        dataC.buyedUpgrades++;
        if (dataC.buyedUpgrades == 1 || dataC.buyedUpgrades == 5 || dataC.buyedUpgrades == 10 || dataC.buyedUpgrades == 20 || dataC.buyedUpgrades == 30)
        {
            systemAchievements.CheckUpgradeAchievement(dataC.buyedUpgrades);
        }

        upgradescontroller.ReloadOnePanel(index);
    }

    private void StartTimer()
    {
        // Runs on Upgradescontroller, which stays active, so the timer goes on while the upgrades
        // screen is hidden.
        if (!timerRunning)
        {
            timerRunning = true;
            upgradescontroller.StartCoroutine(UpgradeTimer());
        }
    }

    private IEnumerator UpgradeTimer()
    {
        while (actualUpgradeTime > 0)
        {
            yield return null;

            if (!timerPaused && actualUpgradeTime > 0)
            {
                actualUpgradeTime -= Time.deltaTime;
                slider_t = 1f - actualUpgradeTime / upgradeTime;

                if (actualUpgradeTime <= 0)
                {
                    UpgradeCompleted();
                }
                else
                {
                    UpdateTimerView();
                }
            }
        }

        timerRunning = false;
    }

    private void UpdateButtons()
    {
        button_upgrade.SetActive(actualUpgradeTime <= 0);
        button_finish.SetActive(actualUpgradeTime > 0);
    }

    // Time left while the upgrade runs, otherwise how long it will take.
    private void UpdateTimerView()
    {
        float time = upgradeTime;
        if (actualUpgradeTime > 0)
        {
            time = actualUpgradeTime;
        }

        int hours = (int)(time / 3600);
        int minutes = (int)((time % 3600) / 60);
        int seconds = (int)((time % 3600) % 60);
        text_time.text = hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");

        slider_time.value = slider_t;
    }
}
