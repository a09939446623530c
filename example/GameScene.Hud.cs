// The HUD part of the scene: the counters, the business list, the bottom bar and the buttons and
// windows UI drives.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class GameScene
{
    static void BuildHud()
    {
        // A screen-space canvas: UI positions are screen pixels.
        canvas.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        ui.canvas = canvas.transform;
        ui.hud = hud;

        dataC.text_money = Text("Money", hud);
        dataC.text_prestige = Text("Prestige", hud);
        Button diamonds = Button("Diamonds", hud, ui, "OpenDiamondsPurchaseWindow");
        diamonds.transform.localPosition = new Vector3(400, 900, 0);
        dataC.text_diamonds = Text("Count", diamonds.gameObject);
        ui.text_lvlAll = Text("AllLevel", hud);
        // Only the label under the Multiplier button is kept; the button itself is not stored.
        ui.text_multiplier = Text("Label", Button("Multiplier", hud, ui, "ChangeMultiplier").gameObject);

        Button("Map", hud, ui, "OpenMapPanel");
        Button("TvAd", hud, tvAdWindow, "SetActive", true);
        Button achievements = Button("Achievements", hud, achievementsWindow, "SetActive", true);
        // FindObjectOfType returns the AchievementsWindow that BuildAchievementsWindow adds under
        // managers. If that builder has not run, it returns null, and both the SetWindow wiring
        // and ui.achievementsWindow get null.
        ui.achievementsWindow = Object.FindObjectOfType<AchievementsWindow>();
        Wire(achievements, ui.achievementsWindow, "SetWindow");
        ui.n_dot_achievements = Ui("Dot", achievements.gameObject, false);

        // The last false is the active flag, so the daily reward button starts hidden. The quest,
        // business-time and special-offer buttons below also start hidden.
        Button daily = Button("DailyReward", hud, dailyRewardsWindow, "SetActive", true, false);
        Wire(daily, dailyRewardsWindow.GetComponent<NewDailyRewardsWIndow>(), "SetWindow");
        ui.dailyRewardButton = daily.gameObject;
        // The Animator is added bare; no controller is assigned here.
        ui.dailyRewardButton_anim = daily.gameObject.AddComponent<Animator>();
        quests.questButton = Button("Quest", hud, quests, "OpenQuestPanel", null, false).gameObject;
        ui.button_businessTime = Button("BusinessTime", hud, ui, "OpenBusinessTimeWindow", null, false).gameObject;
        Button offer = Button("SpecialOffer", hud, ui, "OpenSpecialOfferWindow", null, false);
        ui.text_specialOfferTimer = Text("Timer", offer.gameObject);
        ui.button_specialOffer = offer.gameObject;

        // The bottom bar: one button a panel, shown once the first floor stands.
        GameObject bar = Ui("BottomBar", hud);
        ui.panels = new List<GameObject> { panelBusinesses, panelUpgrades, panelInteriors, panelBonuses, panelStaff, panelStore, panelSettings };
        // Pairs each panel, index by index, with a tutorial window number. For example, staff
        // (index 4) gets 2, the staff tutorial in TutorialSteps. Interiors, store and settings get
        // -1.
        ui.panelTutorials = new List<int> { 6, 1, -1, 4, 2, -1, -1 };
        for (int i = 0; i < ui.panels.Count; i++)
            ui.mainButtons.Add(Button("Open" + ui.panels[i].name, bar, ui, "OpenPanel", i, false).gameObject);
        // The interiors button gets three more listeners on top of OpenPanel(2): open the IKEA
        // mode, show its panel and reset the panel controller.
        Button openInteriors = ui.mainButtons[2].GetComponent<Button>();
        IkeaMode ikeaMode = Object.FindObjectOfType<IkeaMode>();
        Wire(openInteriors, ikeaMode, "OpenIkeaMode");
        Wire(openInteriors, ikeaMode.panel_ui, "SetActive", true);
        Wire(openInteriors, Object.FindObjectOfType<IkeaPanelController>(), "ResetPanel");
        // The settings button also shows panelSettings directly, because ExitMenu hides that
        // panel.
        Wire(ui.mainButtons[6].GetComponent<Button>(), panelSettings, "SetActive", true);
        ui.n_dot_b2 = Ui("Dot", ui.mainButtons[2], false);
        ui.n_dot_b4 = Ui("Dot", ui.mainButtons[4], false);
        ui.n_dot_b5 = Ui("Dot", ui.mainButtons[5], false);
        ui.panel_1 = panelUpgrades;
        ui.panel_interiors = panelInteriors;
        ui.panel_bonus = panelBonuses;
        ui.panel_staff = panelStaff;
        ui.panel_store = panelStore;
        ui.activePanel = panelBusinesses;

        // Indexes 0..9 are read from BusinessNames, BusinessTerms, businesses and businessPanels,
        // so each must hold at least ten entries.
        for (int i = 0; i < 10; i++)
            BuildBusinessPanel(i);
        // Taken only after all ten slots are filled.
        dataC.progressionUIPanels = businessPanels.ToList();

        // Welcome back: the time away and the earnings; collect them, or double them with an ad.
        ui.panel_welcome = Ui("Welcome", canvas, false);
        ui.text_welcomeTime = Text("TimeAway", ui.panel_welcome);
        ui.text_welcomeIncome = Text("Earnings", ui.panel_welcome);
        Button("Collect", ui.panel_welcome, ui, "CollectOfflineEarnings");
        // "rewarded_Offline" is passed as the argument to ShowRewardedAd.
        Button("Double", ui.panel_welcome, ads, "ShowRewardedAd", "rewarded_Offline");

        // Diamonds fly from the middle of the screen to the counter; gifts to their panel's button.
        GameObject diamond = Ui("DiamondEffect", null);
        DiamondEffectController effect = diamond.AddComponent<DiamondEffectController>();
        effect.target = diamonds.gameObject;
        effect.popupAnim = Prefab(Ui("DiamondPopup", null));
        effect.radius = 80;
        // Both motion phases share the same smoothing time (0.2), speed cap (5000) and step
        // (0.02).
        effect.smoothTime_1 = effect.smoothTime_2 = 0.2f;
        effect.maxSpeed_1 = effect.maxSpeed_2 = 5000;
        effect.deltaTime_1 = effect.deltaTime_2 = 0.02f;
        ui.prefab_diamondEffect = Prefab(diamond);
        // Gifts fly to the bottom-bar buttons by index: 3 is bonuses and 4 is staff.
        ui.gift_bonus = Gift("GiftBonus", ui.mainButtons[3]);
        ui.gift_employee = Gift("GiftEmployee", ui.mainButtons[4]);
        ui.prefab_ufo = ufoPrefab;
        ui.ufoSpawnPos = new Vector2(700, 300);

        ui.panel_map = mapPanel;
        ui.window_purchaseDiamonds = diamondsWindow;
        ui.prefab_prestigeWindow = prestigeWindowPrefab;
        ui.prefab_rateWindow = rateWindowPrefab;
        ui.prefab_messageWindow = messageWindowPrefab;
        ui.prefab_businessTimeWindow = businessTimeWindowPrefab;
        ui.prefab_specialOfferWindow = specialOfferWindowPrefab;
    }

    // Business i's panel in the list: its level, income, price and upgrade button.
    static void BuildBusinessPanel(int i)
    {
        GameObject panel = Ui(BusinessNames[i], panelBusinesses);
        // Stacks panels 200 pixels apart: panel 0 at y 0, panel 3 at y -600, panel 9 at y -1800.
        panel.transform.localPosition = new Vector3(0, -200 * i, 0);
        panel.AddComponent<CanvasGroup>();
        ProgressionUIPanel p = panel.AddComponent<ProgressionUIPanel>();
        p.idx = i;
        p.multiplier = 1;
        p.objectToUpgrade = businesses[i].gameObject;
        p.text_title = Label("Name", panel, BusinessTerms[i]);
        p.text_lvl = Text("Level", panel);
        p.text_income = Text("Income", panel);
        p.text_nextMlvl = Text("NextMasterLevel", panel);
        p.text_nextMultiplier = Text("NextBoost", panel);
        p.slider_income = Ui<Slider>("IncomeBar", panel);
        p.slider_lvl = Ui<Slider>("LevelBar", panel);
        p.sliderAnimObject = Ui("FastBar", panel, false);
        p.sliderAnimWhite = Ui("Flash", panel, false);
        p.sliderStartImage = Ui("BuyToStart", panel);
        p.button_upgrade = Button("Upgrade", panel, p, "Upgrade");
        p.text_upgradeMultiplier = Text("Amount", p.button_upgrade.gameObject);
        p.text_upgradePrice = Text("Price", p.button_upgrade.gameObject);
        // The business holds its panel, its income slider and its timer text. The timer text sits
        // on the panel, but only the business keeps a reference to it.
        businesses[i].uiPanel = panel;
        businesses[i].slider_income = p.slider_income;
        businesses[i].text_timer = Text("Timer", panel);
        // Stored by index, so businessPanels must already have room for ten entries.
        businessPanels[i] = p;
    }

    /// <summary>
    /// A hidden GiftMoveController under hud, aimed at target with speed 0.02; returns its
    /// GameObject.
    /// </summary>
    static GameObject Gift(string name, GameObject target)
    {
        GiftMoveController gift = Ui<GiftMoveController>(name, hud, false);
        gift.target = target;
        gift.speed = 0.02f;
        return gift.gameObject;
    }
}
