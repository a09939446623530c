// The store part of the scene: billing, ads, the store panel and its windows, the windows UI
// opens, and the settings with the language window.
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class GameScene
{
    // The standard prices in dollars (the billing stand-in never gives store prices), index =
    // product: packs 0..10 by their worth, the special offer, then the diamond packs 12..17 rising
    // (about +38/65/100/110/133 % diamonds a dollar over the first, near the IAP_13..17_P labels).
    static readonly List<float> StoreStandardPrices = new List<float>
    {
        1.99f, 2.99f, 4.99f, 9.99f, 19.99f, 99.99f, 4.99f, 9.99f, 19.99f, 39.99f, 79.99f, 14.99f,
        0.99f, 1.99f, 3.99f, 8.49f, 16.99f, 32.99f,
    };

    // The basic products' prices in diamonds: 5 tickets, 6/12/24 h of income, x2 for 6/12/24 h.
    static readonly int[] StoreBasicPrices = { 25, 50, 90, 160, 40, 70, 120 };
    static readonly string[] StoreBasicLabels =
        { "5 AD TICKETS", null, null, null, "X2 INCOME FOR 6 H", "X2 INCOME FOR 12 H", "X2 INCOME FOR 24 H" };
    /// <summary>
    /// Eleven titles, indexed by pack number. They are used as row labels and as translation keys
    /// in Products.
    /// </summary>
    static readonly string[] StorePackTitles =
    {
        "TICKETS PACK", "STARTER PACK", "TICKETS DAILY PACK", "DIAMONDS DAILY PACK", "GAMER PACK", "ULTRA PACK",
        "EMPLOYEE PACK I", "EMPLOYEE PACK II", "EMPLOYEE PACK III", "EMPLOYEE PACK IV", "EMPLOYEE PACK V",
    };
    /// <summary>
    /// The six diamond amounts shown on the diamonds window's Buy0..Buy5 buttons.
    /// </summary>
    static readonly int[] StoreDiamondAmounts = { 180, 500, 1200, 3100, 6500, 14000 };

    /// <summary>
    /// Creates the billing and ad managers, the TV ad window, the store's product entries and
    /// controller, and the pack detail prefabs. It assigns ads and tvAdWindow, which BuildHud wires
    /// buttons to.
    /// </summary>
    static void BuildStoreManagers()
    {
        MyIAPManager iap = Obj("Billing", managers).AddComponent<MyIAPManager>();
        // The same List object is assigned by reference, not copied.
        iap.standardPrices = StoreStandardPrices;
        iap.window_processing = Ui("Processing", canvas, false);
        iap.wp_text_description = Text("Text", iap.window_processing);
        iap.wp_button_exit = Button("Exit", iap.window_processing, iap, "ExitProcessWindow").gameObject;

        ads = Obj("Ads", managers).AddComponent<MyADManager>();
        ads.m_placementName = "";
        ads.window_message = Ui("AdMessage", canvas, false);
        ads.wm_text_description = Text("Text", ads.window_message);
        Button("OK", ads.window_message, ads, "Button_Window_Message_Exit");
        ads.ticket_popup = Prefab(Label("TicketPopup", null, "-1 TICKET").gameObject);
        // The chained assignment makes the static field and the ad manager's field point to one
        // window.
        tvAdWindow = ads.tvAdWindow = Ui("TvAdWindow", canvas, false);
        NewTVadWindow tv = tvAdWindow.AddComponent<NewTVadWindow>();
        tv.text_description = Text("Description", tvAdWindow);
        tv.text_profitTime2 = Text("Timer", tvAdWindow);
        tv.text_availableAds = Text("Available", tvAdWindow);
        tv.button_watch = Button("Watch", tvAdWindow, tv, "WatchAD");
        Button("Close", tvAdWindow, tv, "ExitWindow");

        // The price entries wake before the store panel, whose Awake raises setPrices.
        GameObject basic = Ui("Basic", panelStore), special = Ui("Special", panelStore);
        // Both tabs start fully visible and clickable.
        CanvasGroup basicGroup = basic.AddComponent<CanvasGroup>(), specialGroup = special.AddComponent<CanvasGroup>();
        basicGroup.alpha = specialGroup.alpha = 1;
        basicGroup.interactable = basicGroup.blocksRaycasts = specialGroup.interactable = specialGroup.blocksRaycasts = true;
        var basicButtons = new Button[7];
        var boosts = new List<TextMeshProUGUI>();
        for (int n = 0; n < 7; n++)
        {
            basicButtons[n] = Ui<Button>("Buy" + n, basic);
            ProductsPanel entry = basicButtons[n].gameObject.AddComponent<ProductsPanel>();
            entry.button_buy = basicButtons[n];
            // Basic entries use currency 1 with a price from StoreBasicPrices. Pack entries below
            // use currency 2 and get only listNumber here.
            entry.currency = 1;
            entry.price = StoreBasicPrices[n];
            entry.text_price = Text("Price", basicButtons[n].gameObject);
            TextMeshProUGUI label = Label("Label", basicButtons[n].gameObject, StoreBasicLabels[n] ?? "");
            // Only entries 1..3 are collected, so boosts[0] is Buy1's label and boosts[2] is
            // Buy3's.
            if (n >= 1 && n <= 3) boosts.Add(label);
        }
        var packButtons = new Button[11];
        var descriptions = new List<TextMeshProUGUI>();
        for (int n = 0; n < 11; n++)
        {
            packButtons[n] = Ui<Button>("Buy" + n, special);
            ProductsPanel entry = packButtons[n].gameObject.AddComponent<ProductsPanel>();
            entry.button_buy = packButtons[n];
            entry.currency = 2;
            entry.listNumber = n;
            Label("Title", packButtons[n].gameObject, StorePackTitles[n]);
            descriptions.Add(Text("Description", packButtons[n].gameObject));
            entry.text_price = Text("Price", packButtons[n].gameObject);
        }

        // Added only after every price entry exists, which keeps the order the comment above
        // requires.
        store = panelStore.AddComponent<StorePanelController>();
        store.panel_basic = basic;
        store.panel_special = special;
        store.hud = hud;
        store.text_diamonds = Text("Balance", panelStore);
        store.text_remainingTickets = Text("Tickets", basic);
        store.text_boost_1 = boosts[0];
        store.text_boost_2 = boosts[1];
        store.text_boost_3 = boosts[2];
        store.text_descriptions_special = descriptions;
        // A new list copied from the array, unlike the price list handed to billing.
        store.basicProductsPrices = new List<int>(StoreBasicPrices);
        store.products = Products();
        Button("TabBasic", panelStore, store, "OpenBasicPanel");
        GameObject tabSpecial = Button("TabSpecial", panelStore, store, "OpenSpecialPanel").gameObject;
        // A "!" text on the Special tab, hidden at start.
        store.n_dot = Text("Dot", tabSpecial, "!").gameObject;
        store.n_dot.SetActive(false);
        store.claimButton = Button("Claim", panelStore, store, "ClaimDiamonds");
        // Claim starts non-interactable.
        store.claimButton.interactable = false;
        for (int n = 0; n < 7; n++) Wire(basicButtons[n], store, "BasicProductBuy", n);
        for (int n = 0; n < 11; n++) Wire(packButtons[n], store, "SpecialProductBuy", n);
        // Details buttons exist only for packs 0, 1, 2, 3, 5 and 6, the same six packs that get
        // detail window prefabs below.
        foreach (int n in new[] { 0, 1, 2, 3, 5, 6 }) Button("Details" + n, special, store, "ButtonDetails", n);

        store.iapWindow_TicketPack_prefab = PackDetails<NewPurchaseDetailsWindowTicketPack>("TicketsPackDetails", "IAP_CONTENTS_0");
        store.iapWindow_StarterPack_prefab = PackDetails<NewPurchaseDetailsWindowStarterPack>("StarterPackDetails", "IAP_CONTENTS_1");
        store.iapWindow_DailyTicketsPack_prefab = PackDetails<NewPurchaseDetailsWindowDailyTicketPack>("TicketsDailyPackDetails", "IAP_CONTENTS_2");
        store.iapWindow_DailyDiamondsPack_prefab = PackDetails<NewPurchaseDetailsWindowDailyDiamondPack>("DiamondsDailyPackDetails", "IAP_CONTENTS_3");
        store.iapWindow_UltraPack_prefab = PackDetails<NewPurchaseDetailsWindowUltraPack>("UltraPackDetails", "IAP_CONTENTS_5");
        store.iapWindow_EmployeeIPack_prefab = PackDetails<NewPurchaseDetailsWindowEmployeeIPack>("EmployeePackIDetails", "IAP_CONTENTS_6");

        Obj("LocalizationParams", managers).AddComponent<I2GlobalParams>();
    }

    // The packs (0..10) and the special offer (11); number = index, the IAP product. Slots 2 and 3
    // (money, prestige) get their amounts from ReloadAmouts.
    static StorePanelController.Product[] Products()
    {
        // Parameter order puts the sixth profit before the fourth. For example, Pack(10, 14000,
        // 12, "MORE EMPLOYEE BOXES", 21, "BONUS BOXES", 5) gives 14000 diamonds, 12 boxes, profit
        // 6 = 21, profit 4 = 5 and price 79.99. The price is read from StoreStandardPrices[n], so
        // n indexes that list directly.
        StorePanelController.Product Pack(int n, double diamonds, double boxes = 0, string p6Name = "", double p6 = 0, string p4Name = "", double p4 = 0) =>
            new StorePanelController.Product
            {
                number = n, title = LocalizationManager.GetTranslation(n < 11 ? StorePackTitles[n] : "SPECIAL OFFER"), description = "",
                price = StoreStandardPrices[n], currency = 2,
                profit_1_amount = diamonds, profit_1_name = LocalizationManager.GetTranslation("DIAMONDS"),
                profit_2_name = LocalizationManager.GetTranslation("MONEY"), profit_3_name = LocalizationManager.GetTranslation("PRESTIGE"),
                profit_4_amount = p4, profit_4_name = LocalizationManager.GetTranslation(p4Name),
                profit_5_amount = boxes, profit_5_name = LocalizationManager.GetTranslation(boxes > 0 ? "EMPLOYEE BOXES" : ""),
                profit_6_amount = p6, profit_6_name = LocalizationManager.GetTranslation(p6Name),
            };
        // Array position equals number. Entry 11 takes "SPECIAL OFFER" as its title, has no boxes,
        // and gets 3500 diamonds, 50 AD TICKETS and price 14.99.
        return new[]
        {
            Pack(0, 120, 1, "AD TICKETS", 100),
            Pack(1, 500, 1),
            Pack(2, 500, 2, "DAILY AD TICKETS", 2),
            Pack(3, 1200, 2, "DAILY DIAMONDS", 20),
            Pack(4, 3200, 3),
            Pack(5, 15000, 5),
            Pack(6, 500, 1, "MORE EMPLOYEE BOXES", 3),
            Pack(7, 1200, 2, "MORE EMPLOYEE BOXES", 6),
            Pack(8, 3100, 4, "MORE EMPLOYEE BOXES", 10),
            Pack(9, 6500, 7, "MORE EMPLOYEE BOXES", 15),
            Pack(10, 14000, 12, "MORE EMPLOYEE BOXES", 21, "BONUS BOXES", 5),
            Pack(11, 3500, 0, "", 0, "AD TICKETS", 50),
        };
    }

    /// <summary>
    /// Works for any component type T. The three text fields are set by name, so each detail class
    /// must have fields called text_moneyAmount, text_prestigeAmount and text_price. Buy and Close
    /// call ButtonBuy and ButtonExit on that component.
    /// </summary>
    static GameObject PackDetails<T>(string name, string contents) where T : Component
    {
        GameObject window = Ui(name, null);
        T details = window.AddComponent<T>();
        Label("Contents", window, contents);
        Set(details, "text_moneyAmount", Text("Money", window));
        Set(details, "text_prestigeAmount", Text("Prestige", window));
        Set(details, "text_price", Text("Price", window));
        Button("Buy", window, details, "ButtonBuy");
        Button("Close", window, details, "ButtonExit");
        return Prefab(window);
    }

    /// <summary>
    /// Builds the diamonds window and the standalone window prefabs, and stores diamondsWindow,
    /// ufoPrefab and the five window prefabs that BuildHud reads.
    /// </summary>
    static void BuildStore()
    {
        GameObject window = Ui("DiamondsWindow", canvas, false);
        diamondsWindow = window.AddComponent<NewPurchaseDiamondsWindow>();
        for (int n = 0; n < 6; n++)
        {
            // Button n passes n to ButtonBuy and shows StoreDiamondAmounts[n]; for example, Buy2
            // shows sprite 0 followed by 1200.
            GameObject buy = Button("Buy" + n, window, diamondsWindow, "ButtonBuy", n).gameObject;
            Text("Diamonds", buy, "<sprite=0> " + StoreDiamondAmounts[n]);
            // SetWindow fills prices 1..5 only; the first keeps its design-time label.
            diamondsWindow.text_prices.Add(Text("Price", buy, n == 0 ? "$ " + StoreStandardPrices[12] : ""));
        }
        diamondsWindow.button_ad = Button("Ad", window, diamondsWindow, "ButtonAD");
        // Two labels under the Ad button, stored as GameObjects on the window.
        diamondsWindow.offlineAdButton_icon = Label("Free", diamondsWindow.button_ad.gameObject, "DIAMONDS FOR AN AD").gameObject;
        diamondsWindow.offlineAdButton_text = Label("NoAd", diamondsWindow.button_ad.gameObject, "NO AD AVAILABLE").gameObject;
        Button("Close", window, diamondsWindow, "ButtonExit");

        GameObject prestigeWindow = Ui("PrestigeWindow", null);
        NewPrestigeWindow prestigeScript = prestigeWindow.AddComponent<NewPrestigeWindow>();
        prestigeScript.text_title = Text("Title", prestigeWindow);
        prestigeScript.text_town = Text("Town", prestigeWindow);
        prestigeScript.text_country = Text("Country", prestigeWindow);
        prestigeScript.text_profit = Text("Profit", prestigeWindow);
        Button("OK", prestigeWindow, prestigeScript, "OKButton");
        prestigeWindowPrefab = Prefab(prestigeWindow);

        GameObject rateWindow = Ui("RateWindow", null);
        NewRateWindow rate = rateWindow.AddComponent<NewRateWindow>();
        Label("Text", rateWindow, "RATE_WINDOW_TEXT");
        Button("Rate", rateWindow, rate, "RateGame");
        Button("Close", rateWindow, rate, "Exit");
        rateWindowPrefab = Prefab(rateWindow);

        // UI writes the message into the first text under the window.
        GameObject messageWindow = Ui("MessageWindow", null);
        ExitMessageWindowBig message = messageWindow.AddComponent<ExitMessageWindowBig>();
        Text("Text", messageWindow);
        Button("OK", messageWindow, message, "QuitWindow");
        messageWindowPrefab = Prefab(messageWindow);

        GameObject offerWindow = Ui("SpecialOfferWindow", null);
        NewSpecialOfferWindow offer = offerWindow.AddComponent<NewSpecialOfferWindow>();
        Label("Title", offerWindow, "SPECIAL OFFER");
        offer.text_time = Text("Time", offerWindow);
        // Four profit rows, Profit0..3 and Amount0..3, kept as two parallel lists.
        for (int n = 0; n < 4; n++)
        {
            offer.text_profits_type.Add(Text("Profit" + n, offerWindow));
            offer.text_profits_amount.Add(Text("Amount" + n, offerWindow));
        }
        offer.text_price = Text("Price", offerWindow);
        Button("Buy", offerWindow, offer, "ButtonBuy");
        Button("Close", offerWindow, offer, "ButtonExit");
        specialOfferWindowPrefab = Prefab(offerWindow);

        // Shared by the UFO's money popup and the business-time panel's stacks: it hides itself.
        GameObject moneyStack = Ui("MoneyStack", null);
        moneyStack.AddComponent<MoneyStackPopup>().text_money = Text("Money", moneyStack);
        // The moneyStack object itself is later handed to the business-time panel and to the UFO.
        Prefab(moneyStack);

        GameObject profitWindow = Ui("BusinessTimeProfit", null);
        NewBusinessTimeProfitWindow profit = profitWindow.AddComponent<NewBusinessTimeProfitWindow>();
        Label("Title", profitWindow, "BUSINESS TIME IS OVER!");
        profit.text_income = Text("Income", profitWindow);
        Button("OK", profitWindow, profit, "ButtonOK");
        Prefab(profitWindow);

        GameObject timePanel = Ui("BusinessTimePanel", null);
        timePanel.AddComponent<Animator>();
        NewBusinessTimePanel panel = timePanel.AddComponent<NewBusinessTimePanel>();
        panel.text_time = Text("Time", timePanel, "15");
        panel.text_money = Text("Money", timePanel);
        panel.text_tapCount = Text("Taps", timePanel);
        panel.slider_time = Ui<Slider>("TimeLeft", timePanel);
        // With the default 0..1 range, the time bar starts full.
        panel.slider_time.value = 1;
        panel.x5Mark = Label("X5", timePanel, "X5").gameObject;
        panel.prefab_moneyStack = moneyStack;
        panel.prefab_Window_Profit = profitWindow;
        // A full-screen button for `tap`; a `touch` anywhere counts too (one or the other).
        Button("Tap", timePanel, panel, "Tap");
        Prefab(timePanel);

        GameObject timeWindow = Ui("BusinessTimeWindow", null);
        NewBusinessTimeWindow time = timeWindow.AddComponent<NewBusinessTimeWindow>();
        time.text_description = Label("Description", timeWindow, "BUSINESS_TIME_DESCRIPTION");
        time.prefab_panel_businessTime = timePanel;
        // Start and Close both pass 0; StartX5 takes no argument.
        Button("Start", timeWindow, time, "StartTime", 0);
        Button("StartX5", timeWindow, time, "StartTime_X5");
        Button("Close", timeWindow, time, "ExitWindow", 0);
        businessTimeWindowPrefab = Prefab(timeWindow);

        GameObject ufoWindow = Ui("UfoWindow", null);
        NewUFOWindow ufoOffer = ufoWindow.AddComponent<NewUFOWindow>();
        ufoOffer.text_description = Label("Description", ufoWindow, "UFO_DESCRIPTION");
        Button("Claim", ufoWindow, ufoOffer, "Claim");
        Button("ClaimX5", ufoWindow, ufoOffer, "ClaimX5");
        Prefab(ufoWindow);

        GameObject ufo = Obj("Ufo");
        // Unity throws if "UFO" is not defined as a tag in the project.
        ufo.tag = "UFO";
        // Gives 2D physics a 60 by 30 area to hit.
        ufo.AddComponent<BoxCollider2D>().size = new Vector2(60, 30);
        ufo.AddComponent<SpriteRenderer>().sprite = new Sprite("ufo");
        UfoController ufoScript = ufo.AddComponent<UfoController>();
        ufoScript.speed = 0.002f;   // The Lerp step a frame: 500 frames, about 8 s at 60 fps (16 s in eco mode)
        ufoScript.moneyStack = moneyStack;
        ufoScript.adWindow_prefab = ufoWindow;
        ufoPrefab = Prefab(ufo);
    }

    /// <summary>
    /// Wires the settings panel to mainMenu, builds the cloud storage window prefab and the
    /// language window. mainMenu, saving and ui must already exist.
    /// </summary>
    static void BuildSettings()
    {
        mainMenu.slider_music = Ui<Slider>("Music", panelSettings);
        // Each slider change calls UpdateMusicSlider on mainMenu; the sound slider works the same
        // way with UpdateSoundSlider.
        mainMenu.slider_music.onValueChanged.AddPersistentListener(mainMenu, "UpdateMusicSlider");
        mainMenu.slider_sound = Ui<Slider>("Sound", panelSettings);
        mainMenu.slider_sound.onValueChanged.AddPersistentListener(mainMenu, "UpdateSoundSlider");
        GameObject notifications = Button("Notifications", panelSettings, mainMenu, "Notifications").gameObject;
        // Each toggle keeps both an On and an Off label as GameObjects on mainMenu.
        mainMenu.notif_icon_yes = Label("On", notifications, "ON").gameObject;
        mainMenu.notif_icon_no = Label("Off", notifications, "OFF").gameObject;
        GameObject ecoMode = Button("EcoMode", panelSettings, mainMenu, "EcoMode").gameObject;
        mainMenu.ecomode_icon_yes = Label("On", ecoMode, "ON").gameObject;
        mainMenu.ecomode_icon_no = Label("Off", ecoMode, "OFF").gameObject;
        Button("Language", panelSettings, mainMenu, "Language");
        Button("Rate", panelSettings, mainMenu, "RateGame");
        Button("Contact", panelSettings, mainMenu, "Contact");
        Button("Twitter", panelSettings, mainMenu, "Twitter");
        Button("Facebook", panelSettings, mainMenu, "Facebook");
        Button("Reddit", panelSettings, mainMenu, "Reddit");
        Button("CloudStorage", panelSettings, mainMenu, "ShowCloudStorageWindow");
        // ExitMenu saves and hides mainmenuWindow, the settings panel, which its bottom-bar button
        // shows again; the exit then shows panel 0.
        mainMenu.mainmenuWindow = panelSettings;
        // The Exit button has two listeners, added in order: ExitMenu first, then OpenPanel with
        // 0.
        Wire(Button("Exit", panelSettings, mainMenu, "ExitMenu"), ui, "OpenPanel", 0);
        // Reset calls RemoveSave on saving.
        Button("ResetProgress", panelSettings, saving, "RemoveSave");
        mainMenu.text_version = Text("Version", panelSettings);

        GameObject cloudWindow = Ui("CloudStorageWindow", null);
        WindowCloudStorage cloud = cloudWindow.AddComponent<WindowCloudStorage>();
        Label("Text", cloudWindow, "CLOUD_STORAGE_NOT_AVAILABLE");
        Button("Close", cloudWindow, cloud, "ExitWindow");
        mainMenu.prefab_cloudStorageWindow = Prefab(cloudWindow);

        // The chained assignment stores the language window on mainMenu and in the local variable.
        // It sits under canvas and starts hidden.
        GameObject languageWindow = mainMenu.languageWindow = Ui("Language", canvas, false);
        Label("Title", languageWindow, "LANGUAGE");
        // Two fixed language buttons. Each button's SetLanguage component holds its language name,
        // and a click calls ApplyLanguage. A dropdown with SetLanguageDropdown is added after
        // them.
        foreach (string language in new[] { "English", "Polish" })
        {
            Button button = Ui<Button>(language, languageWindow);
            SetLanguage setLanguage = button.gameObject.AddComponent<SetLanguage>();
            setLanguage._Language = language;
            Wire(button, setLanguage, "ApplyLanguage");
        }
        Ui<Dropdown>("Dropdown", languageWindow).gameObject.AddComponent<SetLanguageDropdown>();
        Button("Close", languageWindow, mainMenu, "ExitLanguageWindow");
    }
}
