using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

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

    public Transform canvas;
    public GameObject hud;
    public GameObject activePanel;
    public GameObject panel_1;
    public GameObject panel_welcome;
    public GameObject n_dot_b2;
    public GameObject n_dot_b4;
    public GameObject n_dot_b5;
    public GameObject dailyRewardButton;
    public Animator dailyRewardButton_anim;
    public TextMeshProUGUI text_specialOfferTimer;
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

    private void Awake()
    {
        instance = this;
    }

    public string IntegerSystem(double value, bool decimals = false) { return value.ToString(); }
    public void AddDiamonds(double amount) { }
    public void AddGift_Bonus() { }
    public void AddGift_Employee() { }
    public void UpdateUIEvent() { }
    public void CHeckPriceEvent() { }
    public void CHeckPanelsVisibilityEvent() { }
    public void SetWelcomeWindow() { }
    public void ShowNewPrestigeWindow() { }
    public void ShowRatePanel() { }
    public void ShowMessageWindow(string text) { }
    public void NotEnoughMoneyShow() { }
    public void NotEnoughDiamondsShow() { }
    public void OpenDiamondsPurchaseWindow() { }
    public void OpenMapPanel() { }
    public void CheckAchievementsDot() { }
    public void CheckDayForFreeDiamonds() { }
    public void CheckMainButtonsVisibility() { }
    public void CheckSpecialOffer() { }
    public void HideBusinessButton() { }
    public void StartBusinesCounterCoroutine() { }
    public void StartTVADCounterCoroutine() { }
    public void StartX2IAPCounterCoroutine() { }
    public void ShowAllLevelTutorial() { }
    public void ShowPrestigeTutorial() { }
    public void UpdateLvlAllText(int counter) { }
}
