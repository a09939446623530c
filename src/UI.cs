/*
 * The HUD: the big-number formatter, the buy multiplier, the bottom-bar panels, the HUD buttons and
 * their windows (welcome back, prestige, rate, message, diamonds, map, business time, special
 * offer) and the timed boosts (TV ad, X2, business time, special offer), each a coroutine ticking
 * once a second. Windows come from prefabs under canvas (or hud), except the kept welcome and
 * diamonds windows and the map. Diamonds and free boxes fly to their counters through
 * DiamondEffectController and GiftMoveController. What the HUD shows at start is set one frame
 * after Start, once SavingScript has loaded the save. The TV-ad allowance left today, the day it
 * was given, whether the day's diamonds are still to claim and the special offer are kept through
 * SavingScript's save and load events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using I2.Loc;

public class UI : MonoBehaviour
{
    private static UI instance;

    public static UI Instance
    {
        get
        {
            return instance;
        }
    }

    public delegate void Delegate();
    public static event Delegate updateProgressionUIEvent;
    public static event Delegate changeMultiplierEvent;
    public static event Delegate checkPriceEvent;
    public static event Delegate CheckProgressionPanelsVisibilityEvent;

    DataContainer dataC;
    SavingScript savingScript;
    Tutorials tutorials;

    public Transform canvas;
    public GameObject hud;

    [Header("BOTTOM BAR")]
    public GameObject activePanel;
    public GameObject panel_1;
    public GameObject panel_interiors;
    public GameObject panel_staff;
    public GameObject panel_bonus;
    public GameObject panel_store;
    // The bottom-bar panels in button order (each with a CanvasGroup); a button calls OpenPanel(index).
    public List<GameObject> panels;
    // In the same order: the tutorial window shown on the panel's first visit (1 upgrades,
    // 2 employees, 4 bonus, 6 drag panel), -1 for none.
    public List<int> panelTutorials;
    // Shown once the first floor stands.
    public List<GameObject> mainButtons;
    public GameObject n_dot_b2;
    public GameObject n_dot_b4;
    public GameObject n_dot_b5;
    public GameObject n_dot_achievements;
    public AchievementsWindow achievementsWindow;

    [Header("HUD")]
    public TextMeshProUGUI text_multiplier;
    public TextMeshProUGUI text_lvlAll;
    public GameObject dailyRewardButton;
    public Animator dailyRewardButton_anim;
    public GameObject button_businessTime;
    public GameObject button_specialOffer;
    public TextMeshProUGUI text_specialOfferTimer;
    public GameObject panel_map;

    [Header("WINDOWS")]
    public GameObject panel_welcome;
    public TextMeshProUGUI text_welcomeTime;
    public TextMeshProUGUI text_welcomeIncome;
    public NewPurchaseDiamondsWindow window_purchaseDiamonds;
    public GameObject prefab_prestigeWindow;
    public GameObject prefab_rateWindow;
    public GameObject prefab_messageWindow;
    public GameObject prefab_businessTimeWindow;
    public GameObject prefab_specialOfferWindow;

    [Header("EFFECTS")]
    public GameObject prefab_diamondEffect;
    public GameObject gift_bonus;
    public GameObject gift_employee;
    public GameObject prefab_ufo;
    // The UFO starts at x or -x (at random) and this height above the camera.
    public Vector2 ufoSpawnPos;

    public List<MoneyStackTap> activePopUpMoneyStacks = new List<MoneyStackTap>();
    public int globalMultiplier = 1;
    public int tvADMultiplier = 1;
    public int iAPX2Multiplier = 1;
    public int tvADAvailableADS;
    public int businessPanelCounter;
    public int specialOfferCounter;
    public bool tvADCoroutineStarted;
    public bool x2CoroutineStarted;
    public bool specialOfferBuyed;
    public bool showFPS;
    public DateTime specialOfferBuyDate;

    // Three TV-ad boosts a day.
    const int tvADsPerDay = 3;
    // The day the TV-ad allowance and the tickets were last given (yyyyMMdd).
    string lastDay;
    // The day's free diamonds are given and not claimed yet.
    bool dailyClaimable;

    List<DiamondEffectController> diamondEffects = new List<DiamondEffectController>();
    // Tutorial windows shown in this session, so a tutorial not finished yet shows only once.
    bool[] tutorialShown = new bool[7];

    private void Awake()
    {
        instance = this;

        dataC = FindObjectOfType<DataContainer>();
        savingScript = FindObjectOfType<SavingScript>();
        tutorials = FindObjectOfType<Tutorials>();
    }

    void Start()
    {
        StartCoroutine(SetHUDOnStart());
    }

    IEnumerator SetHUDOnStart()
    {
        // SavingScript loads the save in its Start; one frame later every Start has run.
        yield return null;

        UpdateMultiplierText();
        CHeckPanelsVisibilityEvent();
        CheckMainButtonsVisibility();
        dataC.CheckAllLvl();
        dataC.AddMoney(0); // sets the money and prestige texts
        achievementsWindow.CheckDots();

        //What earlier levels unlocked: office lvl 50 and apartment lvl 50
        if (dataC.buildings[1].lvl >= 50)
        {
            dailyRewardButton.SetActive(true);
        }
        if (dataC.buildings[0].lvl >= 50)
        {
            QuestSystem.Instance.questButton.SetActive(true);
        }

        //Boosts with time left (SavingScript has already taken the offline seconds off)
        if (savingScript.tvADCounter > 0)
        {
            StartTVADCounterCoroutine();
        }
        if (savingScript.x2BonusCounter > 0)
        {
            StartX2IAPCounterCoroutine();
        }
        if (specialOfferCounter > 0)
        {
            CheckSpecialOffer();
        }

        businessPanelCounter = 150;
        HideBusinessButton();
        StartBusinesCounterCoroutine();

        tutorials.Tutorial1();

        StartCoroutine(UfoCoroutine());
    }

    //Numbers
    public string IntegerSystem(double value, bool decimals = false)
    {
        if (double.IsInfinity(value) || double.IsNaN(value))
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        string format = "0";
        double limit = 999.5;
        if (decimals)
        {
            format = "0.00";
            limit = 999.995;
        }

        // One group for every factor of 1000; the limit moves a value that would round up to
        // 1000 into the next group, e.g. 999999 -> 1.00M.
        int group = 0;
        while (value >= limit)
        {
            value /= 1000;
            group++;
        }

        return value.ToString(format, CultureInfo.InvariantCulture) + Suffix(group);
    }

    string Suffix(int group)
    {
        switch (group)
        {
            case 0: return "";
            case 1: return "K";
            case 2: return "M";
            case 3: return "B";
            case 4: return "T";
        }

        // 5 -> aa, 6 -> ab, ... 30 -> az, 31 -> ba ...
        int n = group - 5;
        return ((char)('a' + n / 26)).ToString() + (char)('a' + n % 26);
    }

    string TimeText(int seconds)
    {
        int hours = seconds / 3600;
        int minutes = seconds % 3600 / 60;
        int secs = seconds % 60;
        return hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + secs.ToString("D2");
    }

    // A window (or effect) from its prefab, at the middle of its parent.
    GameObject ShowWindow(GameObject prefab, Transform parent)
    {
        GameObject window = Instantiate(prefab, Vector2.zero, Quaternion.identity);
        window.transform.SetParent(parent, false);
        window.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        return window;
    }

    //Diamonds and gifts
    public void AddDiamonds(double amount)
    {
        DiamondEffectController effect = null;
        for (int i = 0; i < diamondEffects.Count; i++)
        {
            if (!diamondEffects[i].gameObject.activeSelf)
            {
                effect = diamondEffects[i];
                break;
            }
        }

        if (effect == null)
        {
            GameObject obj = ShowWindow(prefab_diamondEffect, canvas);
            effect = obj.GetComponent<DiamondEffectController>();
            diamondEffects.Add(effect);
        }
        else
        {
            effect.transform.position = effect.startPos;
        }

        // DataContainer.AddDiamonds is called by the effect when it reaches the counter.
        effect.diamonds = amount;
        effect.ResetMiddlePos();
        effect.gameObject.SetActive(true);
    }

    public void AddGift_Bonus()
    {
        dataC.boxes_bonus++;
        gift_bonus.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        gift_bonus.SetActive(true);
        BonusesPanelController.Instance.UpdatePriceText();
    }

    public void AddGift_Employee()
    {
        dataC.boxes_employee++;
        gift_employee.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        gift_employee.SetActive(true);
        StaffPanelController.Instance.UpdateDiamondsText();
    }

    //Events
    public void UpdateUIEvent()
    {
        if (updateProgressionUIEvent != null)
        {
            updateProgressionUIEvent();
        }
    }

    public void CHeckPriceEvent()
    {
        if (checkPriceEvent != null)
        {
            checkPriceEvent();
        }
    }

    public void CHeckPanelsVisibilityEvent()
    {
        if (CheckProgressionPanelsVisibilityEvent != null)
        {
            CheckProgressionPanelsVisibilityEvent();
        }
    }

    //Buy multiplier button: x1 -> x10 -> x100 -> MAX -> x1
    public void ChangeMultiplier()
    {
        switch (globalMultiplier)
        {
            case 1:
                globalMultiplier = 10;
                break;
            case 10:
                globalMultiplier = 100;
                break;
            case 100:
                globalMultiplier = -1;
                break;
            default:
                globalMultiplier = 1;
                break;
        }

        UpdateMultiplierText();

        if (changeMultiplierEvent != null)
        {
            changeMultiplierEvent();
        }
    }

    void UpdateMultiplierText()
    {
        if (globalMultiplier != -1)
        {
            text_multiplier.text = "X" + globalMultiplier.ToString();
        }
        else
        {
            text_multiplier.text = "MAX";
        }
    }

    //Bottom bar
    public void OpenPanel(int number)
    {
        for (int i = 0; i < panels.Count; i++)
        {
            CanvasGroup cg = panels[i].GetComponent<CanvasGroup>();
            if (i == number)
            {
                cg.alpha = 1;
                cg.interactable = true;
                cg.blocksRaycasts = true;
            }
            else
            {
                cg.alpha = 0;
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
        }

        activePanel = panels[number];

        // Any other panel ends interior mode.
        if (activePanel != panel_interiors)
        {
            IkeaMode.Instance.ikeaModeON = false;
            IkeaMode.Instance.Exit();
        }

        if (activePanel == panel_1)
        {
            Upgradescontroller.Instance.ReloadPanels();
            Upgradescontroller.Instance.UpdateDiamondText();
        }
        else if (activePanel == panel_staff)
        {
            StaffPanelController.Instance.ReloadButtons();
            StaffPanelController.Instance.UpdateDiamondsText();
        }
        else if (activePanel == panel_bonus)
        {
            BonusesPanelController.Instance.ReloadEvent();
            BonusesPanelController.Instance.UpdatePriceText();
        }
        else if (activePanel == panel_store)
        {
            StorePanelController.Instance.UpdateDiamondsText();
        }

        ShowPanelTutorial(panelTutorials[number]);
    }

    void ShowPanelTutorial(int number)
    {
        if (number < 0 || dataC.tutorial_numbers[number] != 0 || tutorialShown[number])
        {
            return;
        }

        tutorialShown[number] = true;

        switch (number)
        {
            case 1:
                tutorials.ShowUpgradesTutorial();
                break;
            case 2:
                tutorials.ShowEmployeesTutorial();
                break;
            case 4:
                tutorials.ShowBonusTutorial();
                break;
            case 6:
                tutorials.ShowDragPanelTutorial();
                break;
        }
    }

    public void CheckMainButtonsVisibility()
    {
        if (dataC.numberOfFloors > 0)
        {
            for (int i = 0; i < mainButtons.Count; i++)
            {
                mainButtons[i].SetActive(true);
            }
        }
    }

    public void UpdateLvlAllText(int counter)
    {
        text_lvlAll.text = "LVL " + dataC.allMLvl.ToString() + " (" + counter.ToString() + "/10)";
    }

    // The HUD dot shows while any achievement track has its dot (AchievementsWindow.CheckDots calls this).
    public void CheckAchievementsDot()
    {
        n_dot_achievements.SetActive(achievementsWindow.notificationDots.Exists(dot => dot.activeSelf));
    }

    //Tutorials (called after every purchase)
    public void ShowAllLevelTutorial()
    {
        if (dataC.tutorial_numbers[3] != 0 || tutorialShown[3])
        {
            return;
        }

        for (int i = 0; i < dataC.buildings.Count; i++)
        {
            if (dataC.buildings[i].lvl == 0)
            {
                return;
            }
        }

        tutorialShown[3] = true;
        tutorials.ShowALLLevelTutorial();
    }

    public void ShowPrestigeTutorial()
    {
        if (dataC.tutorial_numbers[5] == 0 && !tutorialShown[5] && dataC.prestige + dataC.prestige_added >= dataC.target_prestige)
        {
            tutorialShown[5] = true;
            tutorials.ShowPrestigeTutorial();
        }
    }

    //Windows
    public void SetWelcomeWindow()
    {
        text_welcomeTime.text = TimeText(savingScript.secondsDifference);
        text_welcomeIncome.text = "<sprite=2> " + IntegerSystem(OfflineIncome(), true);
    }

    double OfflineIncome()
    {
        return dataC.income_offline + savingScript.income_offline_multiplier_tvAD + savingScript.income_offline_multiplier_x2;
    }

    // The welcome window's collect button (its ad button calls MyADManager.ShowRewardedAd("rewarded_Offline")).
    public void CollectOfflineEarnings()
    {
        dataC.AddMoney(OfflineIncome());
        panel_welcome.SetActive(false);
        CheckAchievementsDot();
        savingScript.SaveAllData();
    }

    public void ShowNewPrestigeWindow()
    {
        GameObject window = ShowWindow(prefab_prestigeWindow, canvas);
        window.GetComponent<NewPrestigeWindow>().SetWindow();

        SystemAchievementsManager.instance.CheckPrestigeAchievement(dataC.prestigeLvl);
    }

    public void ShowRatePanel()
    {
        if (dataC.gameRated == 0)
        {
            ShowWindow(prefab_rateWindow, canvas);
        }
    }

    public void ShowMessageWindow(string text)
    {
        GameObject window = ShowWindow(prefab_messageWindow, canvas);
        window.GetComponentInChildren<TextMeshProUGUI>().text = text;
    }

    public void NotEnoughMoneyShow()
    {
        ShowMessageWindow(LocalizationManager.GetTranslation("NOT ENOUGH MONEY"));
    }

    public void NotEnoughDiamondsShow()
    {
        ShowMessageWindow(LocalizationManager.GetTranslation("NOT ENOUGH DIAMONDS"));
    }

    public void OpenDiamondsPurchaseWindow()
    {
        window_purchaseDiamonds.gameObject.SetActive(true);
        window_purchaseDiamonds.SetWindow();
    }

    public void OpenMapPanel()
    {
        dataC.mapPanelOpen = true;
        panel_map.SetActive(true);
        FindObjectOfType<PrestigeSystem>().MapOpen();
    }

    //Daily
    public void CheckDayForFreeDiamonds()
    {
        string today = DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

        if (lastDay != today)
        {
            lastDay = today;

            StorePanelController.Instance.SetClaimButtonInteractible();
            tvADAvailableADS = tvADsPerDay;
            dataC.ad_tickets += dataC.skipTicketsPerDay;
        }
        else if (dailyClaimable)
        {
            StorePanelController.Instance.SetClaimButtonInteractible();
        }
    }

    //Special offer
    public void CheckSpecialOffer()
    {
        if (!specialOfferBuyed)
        {
            button_specialOffer.SetActive(true);

            StopCoroutine("SpecialOfferCoroutine");
            StartCoroutine("SpecialOfferCoroutine");
        }
    }

    IEnumerator SpecialOfferCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1);

        while (specialOfferCounter > 0 && !specialOfferBuyed)
        {
            text_specialOfferTimer.text = TimeText(specialOfferCounter);
            yield return wait;
            specialOfferCounter--;
        }

        text_specialOfferTimer.text = TimeText(0);
        button_specialOffer.SetActive(false);
    }

    // The special-offer button.
    public void OpenSpecialOfferWindow()
    {
        GameObject window = ShowWindow(prefab_specialOfferWindow, canvas);
        window.GetComponent<NewSpecialOfferWindow>().SetWindow(StorePanelController.Instance.products[11]);
    }

    //Business time
    public void HideBusinessButton()
    {
        button_businessTime.SetActive(false);
    }

    public void StartBusinesCounterCoroutine()
    {
        // Restarted, not doubled: the window's exit and the profit window's OK both start it.
        StopCoroutine("BusinessCounterCoroutine");
        StartCoroutine("BusinessCounterCoroutine");
    }

    IEnumerator BusinessCounterCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1);

        while (businessPanelCounter > 0)
        {
            yield return wait;
            businessPanelCounter--;
        }

        button_businessTime.SetActive(true);
    }

    // The business-time button.
    public void OpenBusinessTimeWindow()
    {
        GameObject window = ShowWindow(prefab_businessTimeWindow, hud.transform);
        window.GetComponent<NewBusinessTimeWindow>().SetWindow(hud);
    }

    //Boosts
    public void StartTVADCounterCoroutine()
    {
        tvADCoroutineStarted = true;
        StartCoroutine(TVADCounterCoroutine());
    }

    IEnumerator TVADCounterCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1);
        NewTVadWindow tvADWindow = MyADManager.Instance.tvAdWindow.GetComponent<NewTVadWindow>();

        while (savingScript.tvADCounter > 0)
        {
            // The TV-ad boost: income x4 (the "XX" parameter reads X4), times the starter pack's
            // x2, also when the pack is bought while the boost runs.
            if (tvADMultiplier != 4 * dataC.tvadMultiplier)
            {
                tvADMultiplier = 4 * dataC.tvadMultiplier;
                UpdateUIEvent();
            }
            int counter = savingScript.tvADCounter;
            tvADWindow.UpdateTimerText(counter / 3600, counter % 3600 / 60, counter % 60);
            yield return wait;
            savingScript.tvADCounter--;
        }

        tvADWindow.UpdateTimerText(0, 0, 0);
        tvADMultiplier = 1;
        tvADCoroutineStarted = false;
        UpdateUIEvent();
    }

    public void StartX2IAPCounterCoroutine()
    {
        x2CoroutineStarted = true;
        StartCoroutine(X2IAPCounterCoroutine());
    }

    IEnumerator X2IAPCounterCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1);

        iAPX2Multiplier = 2;
        UpdateUIEvent();

        while (savingScript.x2BonusCounter > 0)
        {
            yield return wait;
            savingScript.x2BonusCounter--;
        }

        iAPX2Multiplier = 1;
        x2CoroutineStarted = false;
        UpdateUIEvent();
    }

    //UFO
    IEnumerator UfoCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(90);

        while (true)
        {
            yield return wait;

            float x = ufoSpawnPos.x;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                x = -x;
            }
            Instantiate(prefab_ufo, new Vector2(x, Camera.main.transform.position.y + ufoSpawnPos.y), Quaternion.identity);
        }
    }

    void Save()
    {
        savingScript.SaveInt(tvADAvailableADS, "E2");
        savingScript.SaveString(lastDay, "E3");
        savingScript.SaveBool(StorePanelController.Instance.claimButton.interactable, "E4");
        savingScript.SaveInt(specialOfferCounter, "E5");
        savingScript.SaveBool(specialOfferBuyed, "E6");
    }

    void Load()
    {
        tvADAvailableADS = savingScript.LoadInt("E2");
        lastDay = savingScript.LoadString("E3");
        dailyClaimable = savingScript.LoadBool("E4");
        specialOfferCounter = Math.Max(0, savingScript.LoadInt("E5") - savingScript.secondsDifference);
        specialOfferBuyed = savingScript.LoadBool("E6");
    }

    void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }

    void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
}
