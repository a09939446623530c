// The store, billing, ads and the timed windows (jobs 10-16, 21-23, 26, 27), and the rules they
// rest on: boosts ending, localization.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.SimpleAndroidNotifications;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test builds a fresh game with NewGame and drives it through Do commands (tap, touch, wait,
/// set). It then checks the printed Screen, the save data in game.Data, or the singletons the game
/// exposes. Most tests end by asserting that Engine.LoggedExceptions is empty, so an exception
/// swallowed by the game still fails the test.
/// </summary>
public class StoreJobsTests
{
    // A new game whose first floor stands (the tutorial's first press buys the apartment), so the
    // bottom bar shows.
    static TestGame NewGame()
    {
        var game = new TestGame();
        // The press at 540,960 relies on the tutorial's first press buying the apartment. Income
        // and Gained read buildings[0] on the assumption that it is then the only business owned.
        game.Do("touch 540 960");
        return game;
    }

    /// <summary>
    /// Expected texts are built through the same term lookup the screens use, so they match in
    /// whichever language is current, English or Polish.
    /// </summary>
    static string T(string term) => LocalizationManager.GetTranslation(term);
    /// <summary>
    /// Formats numbers through the game's own UI formatter, so expected money texts match exactly
    /// what the labels print.
    /// </summary>
    static string Money(double value) => UI.Instance.IntegerSystem(value, true);

    // The line `show` prints for that path ("" when none).
    static string Line(TestGame game, string path) =>
        game.Screen.Split('\n').FirstOrDefault(l => l.StartsWith(path + ":"))?.TrimEnd('\r') ?? "";

    // Money gained: the amount, and at most one business payout more in the same frames.
    static void Gained(TestGame game, double amount, double before) =>
        Assert.InRange(game.Data.money - before, amount - 1e-6, amount + game.Data.buildings[0].income);

    // The income a second of the apartment, where it is the only business bought.
    static double Income(TestGame game) => game.Data.buildings[0].income / game.Data.buildings[0].productionTime;

    // Seeds Random so that the next Random.Range(0, 3) gives that value.
    static void NextRange3(int value)
    {
        int seed = 0;
        // Tries seeds 1, 2, 3… and draws once from each until a draw equals value. Range(0, 3)
        // yields 0, 1 or 2, so a fitting seed turns up quickly.
        do UnityEngine.Random.InitState(++seed); while (UnityEngine.Random.Range(0, 3) != value);
        // Re-seeding with the found seed rewinds the generator, so the game's next Range(0, 3)
        // repeats that same draw.
        UnityEngine.Random.InitState(seed);
    }

    [Fact]
    public void BasicProductsGiveTicketsIncomeAndTheX2Boost()
    {
        using var game = NewGame();
        // 600 diamonds covers the purchases below. Buy0 costs 25 (600 to 575) and Buy1 costs 50
        // (575 to 525), as the asserts trace.
        game.Data.diamonds = 600;
        game.Do("tap OpenStore");
        game.Do("tap Store/TabBasic");

        game.Do("tap Basic/Buy0");
        Assert.Equal(5, game.Data.ad_tickets);
        Assert.Contains("Canvas/Store/Balance: <sprite=0>575", game.Screen);
        Assert.Contains("Canvas/Store/Basic/Tickets: " + T("REMAINING TICKETS") + ": 5", game.Screen);

        // income_all is refreshed before it is read, so the expected reward matches what the
        // purchase computes.
        game.Data.CountAllIncome();
        double money = game.Data.money, income = game.Data.income_all;
        game.Do("tap Basic/Buy1");
        // Buy1 pays 21600 seconds, six hours of all income, in one lump.
        Gained(game, income * 21600, money);
        Assert.Equal(525, game.Data.diamonds);

        game.Do("tap Basic/Buy4");
        game.Do("wait 2");
        // Buy4 starts a six-hour x2 boost: 21600 seconds, less the 2 seconds waited, leaves 21598.
        Assert.Equal(6 * 3600 - 2, SavingScript.Instance.x2BonusCounter);
        game.Do("tap OpenBusinesses");
        // The apartment shows 1.01 without boosts, so 2.02 confirms the x2 reaches the displayed
        // income.
        Assert.Contains("Canvas/Businesses/Apartment/Income: <sprite=2>  2.02", game.Screen);
        game.Do("tap OpenStore");
        game.Do("tap Basic/Buy5");
        game.Do("wait 1");
        // Buy5 adds 12 hours to the running counter rather than replacing it: 21598 + 43200 − 1
        // second = 64797 = 18×3600 − 3.
        Assert.Equal(18 * 3600 - 3, SavingScript.Instance.x2BonusCounter);

        game.Data.diamonds = 10;
        game.Do("tap Basic/Buy3");
        // With 10 diamonds Buy3 is refused with a message, and the following assert shows nothing
        // is deducted.
        Assert.Contains("MessageWindow(Clone)/Text: " + T("NOT ENOUGH DIAMONDS"), game.Screen);
        Assert.Equal(10, game.Data.diamonds);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void TheDailyDiamondsAreClaimedOnceADay()
    {
        using var game = NewGame();
        game.Do("wait 31");
        game.Restart();     // not claimed yet: still claimable
        game.Do("tap OpenStore");
        // Carriage returns are stripped so that "]\n" can only match when no "[disabled]" tag
        // follows the button's name on its line.
        Assert.Contains("[Canvas/Store/Claim]\n", game.Screen.Replace("\r", ""));
        game.Do("tap Store/Claim");
        game.Do("wait 2");
        Assert.Equal(5, game.Data.diamonds);
        // A tap on a disabled button makes Do print "disabled" instead of acting, so a second
        // claim the same day gives nothing.
        Assert.Equal("disabled", game.Do("tap Store/Claim").Trim());

        game.Do("wait 31");
        game.Restart();
        game.Do("tap OpenStore");
        // The claimed state survives a restart, so the button stays disabled for the rest of the
        // day.
        Assert.Contains("[Canvas/Store/Claim] [disabled]", game.Screen);

        // The next day.
        game.Do("wait 31");
        // The engine is stopped before the save is edited, so the running game cannot write its
        // own value over the change.
        Engine.Quit();
        // Writes yesterday's date, in yyyyMMdd form, under the E3 key. The next start then reads
        // an earlier day and offers the claim again, raising diamonds from 5 to 10.
        SaveSystem.SetString("E3", DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
        SaveSystem.SaveToDisk();
        game.Start();
        game.Do("tap OpenStore");
        game.Do("tap Store/Claim");
        game.Do("wait 2");
        Assert.Equal(10, game.Data.diamonds);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void APacksDetailsShowItsGoodsAndBuyingEndsUnpaid()
    {
        using var game = NewGame();
        game.Do("tap OpenStore");
        game.Do("tap Special/Details3");
        game.Data.CountAllIncome();
        // The details window values the pack at 80000 seconds of all income, the same figure the
        // paid purchase below gives.
        Assert.Contains("DiamondsDailyPackDetails(Clone)/Money: " + Money(game.Data.income_all * 80000), game.Screen);
        Assert.Contains("DiamondsDailyPackDetails(Clone)/Prestige: " + Money(game.Data.target_prestige), game.Screen);
        // Without a store the price falls back to the fixed dollar text; with PayingStore the
        // label carries the store's own price string instead.
        Assert.Contains("DiamondsDailyPackDetails(Clone)/Price: $ 9.99", game.Screen);

        game.Do("tap DiamondsDailyPackDetails(Clone)/Buy");
        // Buy closes the details window first and then reports the failure, because billing was
        // never initialized in this test.
        Assert.DoesNotContain("DiamondsDailyPackDetails", game.Screen);
        Assert.Contains("Canvas/Processing/Text: BuyProductID FAIL. Not initialized.", game.Screen);
        game.Do("tap Processing/Exit");
        Assert.DoesNotContain("Canvas/Processing", game.Screen);
        Assert.DoesNotContain("RateWindow", game.Screen);
        Assert.Equal(0, game.Data.diamonds);
        // A failed purchase leaves the daily diamond amount at its starting 5 and shows no rate
        // window, unlike the paid case.
        Assert.Equal(5, game.Data.daily_diamonds);
        Assert.Empty(Engine.LoggedExceptions);
    }

    // A store that has every product at one price and pays each purchase at once.
    sealed class PayingStore : IStoreController
    {
        /// <summary>
        /// The ids cover every product the store screens ask for, so no lookup comes back empty
        /// during initialization.
        /// </summary>
        static readonly string[] Ids =
        {
            "tickets_pack", "starter_pack", "tickets_daily_pack", "diamonds_daily_pack", "gamer_pack", "ultra_pack",
            "employee_1", "employee_2", "employee_3", "employee_4", "employee_5", "special_offer",
            "diamonds_1", "diamonds_2", "diamonds_3", "diamonds_4", "diamonds_5", "diamonds_6",
        };

        /// <summary>
        /// Every product carries the same localized price string. This is why a paid price label
        /// reads "9,99 zł" rather than a dollar amount.
        /// </summary>
        public ProductCollection products { get; } =
            new ProductCollection(Ids.Select(id => new Product(new ProductDefinition(id, id), new ProductMetadata("9,99 zł"))));

        /// <summary>
        /// Calls ProcessPurchase directly within the same call, so goods arrive before the tap
        /// command returns and no wait is needed.
        /// </summary>
        public void InitiatePurchase(Product product) =>
            MyIAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(product));
    }

    // MyIAPManager keeps the store in statics that outlive a game.
    static void ResetBilling()
    {
        // Clears the store both tests and the manager use. Otherwise a later test would find
        // billing initialized and stop seeing "Not initialized".
        UnityPurchasing.TestStore = null;
        // The two private static fields are cleared by reflection, because they persist across
        // games within the test process.
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(MyIAPManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void APaidPackGivesItsGoods()
    {
        // Reset before installing PayingStore so the new game initializes billing against it, not
        // against a controller left by an earlier run.
        ResetBilling();
        UnityPurchasing.TestStore = new PayingStore();
        try
        {
            using var game = NewGame();
            game.Do("tap OpenStore");
            Assert.Contains("Canvas/Store/Special/Buy3/Price: 9,99 zł", game.Screen);
            game.Data.CountAllIncome();
            double money = game.Data.money, income = game.Data.income_all;

            game.Do("tap Special/Buy3");
            Assert.Contains("Canvas/Processing/Text: " + T("PURCHASE SUCCESS"), game.Screen);
            // The diamonds daily pack gives 1200 diamonds and 80000 seconds of income. It also
            // raises daily_diamonds from 5 to 20, adds two employee boxes and credits the full
            // target prestige.
            Assert.Equal(1200, game.Data.diamonds);
            Gained(game, income * 80000, money);
            Assert.Equal(20, game.Data.daily_diamonds);
            Assert.Equal(2, game.Data.boxes_employee);
            Assert.Equal(game.Data.target_prestige, game.Data.prestige_added);

            game.Do("tap Processing/Exit");
            // A successful purchase is followed by the rate window once the processing panel is
            // closed.
            Assert.Contains("[Canvas/RateWindow(Clone)/Rate]", game.Screen);

            // The starter pack doubles the TV-ad boost, one already running too: x8.
            game.Do("tap HUD/TvAd");
            game.Do("tap TvAdWindow/Watch");
            game.Do("wait 1");
            // The watched ad sets the x4 multiplier. The starter pack bought afterwards doubles
            // that running value to 8 instead of waiting for the next ad.
            Assert.Equal(4, UI.Instance.tvADMultiplier);
            game.Do("tap Special/Buy1");
            game.Do("tap Processing/Exit");
            game.Do("wait 1");
            Assert.Equal(8, UI.Instance.tvADMultiplier);
            Assert.Empty(Engine.LoggedExceptions);
        }
        finally
        {
            // Runs even when an assert fails, so the paying store never leaks into later tests.
            ResetBilling();
        }
    }

    [Fact]
    public void TheDiamondsWindowShowsPricesAndPays200ForAnAd()
    {
        using var game = NewGame();
        // Short of diamonds for an interior: the diamonds window.
        game.Do("tap OpenInteriors");
        // The floor must be touched so the interiors panel shows the apartment's rows; Interior2
        // needs diamonds that a new game lacks.
        game.Do("touch Floor(Clone)");
        game.Do("tap Apartment/Interior2/Unlock");
        Assert.Contains("[Canvas/DiamondsWindow/Ad]", game.Screen);
        game.Do("tap DiamondsWindow/Close");
        Assert.DoesNotContain("DiamondsWindow", game.Screen);

        game.Do("tap HUD/Diamonds");
        Assert.Contains("Canvas/DiamondsWindow/Buy0/Price: $ 0.99", game.Screen);
        Assert.Contains("Canvas/DiamondsWindow/Buy5/Price: $ 32.99", game.Screen);
        // Checks the Ad button is enabled: no "[disabled]" on its line once carriage returns are
        // removed.
        Assert.Contains("[Canvas/DiamondsWindow/Ad]\n", game.Screen.Replace("\r", ""));
        game.Do("tap DiamondsWindow/Ad");
        game.Do("wait 1");
        // The ad reward is credited once the simulated video ends, one waited second after the
        // tap.
        Assert.Contains("Canvas/AdMessage/Text: VIDEO FINISHED! YOUR GOT <sprite=0> 200!", game.Screen);
        Assert.Equal(200, game.Data.diamonds);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void TheTvAdGivesX4IncomeForFourHoursAFewTimesADay()
    {
        using var game = NewGame();
        game.Do("tap HUD/TvAd");
        // A fresh day allows three TV ads. The check for "{[" confirms the count parameter in the
        // term text was filled in.
        Assert.Contains("Canvas/TvAdWindow/Available: 3 " + T("TIMES AVAILABLE TODAY"), game.Screen);
        Assert.DoesNotContain("{[", game.Screen);
        game.Do("tap TvAdWindow/Watch");
        game.Do("wait 1");
        Assert.Contains("Canvas/AdMessage/Text: " + T("AD MESSAGE FINISH TVAD"), game.Screen);
        Assert.Equal(4, UI.Instance.tvADMultiplier);
        // x4 on the apartment's 1.01 per second shows as 4.04.
        Assert.Contains("Canvas/Businesses/Apartment/Income: <sprite=2>  4.04", game.Screen);
        game.Do("tap AdMessage/OK");

        game.Do("wait 2");
        game.Do("tap HUD/TvAd");
        // Each watch adds 14400 seconds, four hours. After about 3 seconds the timer reads
        // 03:59:5x.
        Assert.Contains("Canvas/TvAdWindow/Timer:  03:59:5", game.Screen);
        Assert.Contains("Canvas/TvAdWindow/Available: 2 ", game.Screen);
        // The second and third watches use up the day's allowance, and the reopened window then
        // shows Watch disabled.
        for (int i = 0; i < 2; i++)
        {
            game.Do("tap TvAdWindow/Watch");
            game.Do("wait 1");
            game.Do("tap AdMessage/OK");
            game.Do("tap HUD/TvAd");
        }
        Assert.Contains("[Canvas/TvAdWindow/Watch] [disabled]", game.Screen);
        // Three watches stack to 43200 seconds. The 5-second slack allows for the seconds waited
        // between watches.
        Assert.InRange(SavingScript.Instance.tvADCounter, 3 * 14400 - 5, 3 * 14400);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void WithATicketTheRewardComesAtOnceAndAFreeBoxMayFollow()
    {
        using var game = NewGame();
        game.Data.ad_tickets = 1;
        game.Do("tap HUD/TvAd");
        game.Do("tap TvAdWindow/Watch");
        // With a ticket the ad is skipped: the ticket is spent and the x4 and its message arrive
        // without any wait.
        Assert.Equal(0, game.Data.ad_tickets);
        Assert.Equal(4, UI.Instance.tvADMultiplier);
        Assert.Contains("Canvas/AdMessage/Text: " + T("AD MESSAGE FINISH TVAD"), game.Screen);

        // The OK tap draws Range(0, 3). Seeding it to 1 makes the game hand out one bonus box and
        // close the message.
        NextRange3(1);
        game.Do("tap AdMessage/OK");
        Assert.Equal(1, game.Data.boxes_bonus);
        Assert.DoesNotContain("AdMessage", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void BoostsEndWhenTheirCountersRunOut()
    {
        using var game = NewGame();
        game.Data.diamonds = 100;
        game.Do("tap HUD/TvAd");
        game.Do("tap TvAdWindow/Watch");
        game.Do("wait 1");
        game.Do("tap AdMessage/OK");
        game.Do("tap OpenStore");
        game.Do("tap Store/TabBasic");
        game.Do("tap Basic/Buy4");
        game.Do("tap OpenBusinesses");
        // The TV x4 and the bought x2 multiply: 1.01 × 4 × 2 = 8.08.
        Assert.Contains("Canvas/Businesses/Apartment/Income: <sprite=2>  8.08", game.Screen);

        // Shortening the counters lets both boosts expire within seconds: TV after 2, x2 after 4.
        SavingScript.Instance.tvADCounter = 2;
        SavingScript.Instance.x2BonusCounter = 4;
        game.Do("wait 3");
        // At 3 seconds only the TV counter has run out, so x2 is still active.
        Assert.Equal(1, UI.Instance.tvADMultiplier);
        Assert.Equal(2, UI.Instance.iAPX2Multiplier);
        game.Do("wait 2");
        Assert.Equal(1, UI.Instance.iAPX2Multiplier);
        Assert.Contains("Canvas/Businesses/Apartment/Income: <sprite=2>  1.01", game.Screen);
        // Both boost coroutines report stopped, so neither keeps counting once its multiplier
        // drops back to 1.
        Assert.False(UI.Instance.tvADCoroutineStarted || UI.Instance.x2CoroutineStarted);
    }

    [Fact]
    public void BusinessTimePaysItsTapsAndCountsDownAgain()
    {
        using var game = NewGame();
        game.Do("wait 149");
        // The business-time button is still hidden at 149 seconds and shows by 151, about 150
        // seconds in.
        Assert.DoesNotContain("HUD/BusinessTime", game.Screen);
        game.Do("wait 2");
        game.Do("tap HUD/BusinessTime");
        // Each tap pays one hundredth of the apartment's income per second; for example, three
        // taps pay 3 × income/s / 100.
        double perTap = Income(game) / 100;
        game.Do("tap BusinessTimeWindow(Clone)/Start");
        for (int i = 0; i < 3; i++) game.Do("tap BusinessTimePanel(Clone)/Tap");
        Assert.Contains("BusinessTimePanel(Clone)/Taps: 3 " + T("TAPS"), game.Screen);
        Assert.Contains("BusinessTimePanel(Clone)/Money: <sprite=2> " + Money(3 * perTap), game.Screen);

        // The session is over within 17 seconds. The panel closes and the profit window shows the
        // sum of the taps.
        game.Do("wait 17");
        Assert.DoesNotContain("BusinessTimePanel", game.Screen);
        Assert.Contains("BusinessTimeProfit(Clone)/Income: <sprite=2> " + Money(3 * perTap), game.Screen);
        double money = game.Data.money;
        game.Do("tap BusinessTimeProfit(Clone)/OK");
        Gained(game, 3 * perTap, money);
        // Collecting counts one business-time session, and the countdown restarts at 150, so the
        // button returns after another 151 seconds.
        Assert.Equal(1, game.Data.b_TimeAmount);
        Assert.Contains("[Canvas/RateWindow(Clone)/Rate]", game.Screen);
        Assert.Equal(150, UI.Instance.businessPanelCounter);
        game.Do("wait 151");
        Assert.Contains("[Canvas/HUD/BusinessTime]", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void BusinessTimeX5WithAnAdStartsAfterTheMessage()
    {
        using var game = NewGame();
        game.Do("wait 151");
        game.Do("tap HUD/BusinessTime");
        double perTap = Income(game) / 100;
        // StartX5 plays an ad first, and the session does not begin until the finish message is
        // closed.
        game.Do("tap BusinessTimeWindow(Clone)/StartX5");
        game.Do("wait 1");
        Assert.Contains("Canvas/AdMessage/Text: " + T("AD MESSAGE FINISH B TIME"), game.Screen);
        game.Do("tap AdMessage/OK");
        Assert.Contains("BusinessTimePanel(Clone)/X5: X5", game.Screen);
        game.Do("tap BusinessTimePanel(Clone)/Tap");
        // A single tap in an x5 session pays five ordinary taps.
        Assert.Contains("BusinessTimePanel(Clone)/Money: <sprite=2> " + Money(perTap * 5), game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void TouchingTheUfoGivesADiamondMoneyOrAnOffer()
    {
        using var game = NewGame();
        game.Do("wait 89");
        // No UFO exists at 89 seconds; one has spawned by 91.
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Ufo(Clone)");
        game.Do("wait 2");
        // The touch's draw decides the reward. 0 gives one diamond, 1 pays 10 seconds of income at
        // once, and 2 opens a window with the offer.
        NextRange3(0);
        game.Do("touch Ufo(Clone)");
        game.Do("wait 2");
        Assert.Equal(1, game.Data.diamonds);
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Ufo(Clone)");

        game.Do("wait 90");
        game.Data.CountAllIncome();
        double income = game.Data.income_all, money = game.Data.money;
        NextRange3(1);
        game.Do("touch Ufo(Clone)");
        Gained(game, income * 10, money);
        Assert.Contains("Canvas/MoneyStack(Clone)/Money: + <sprite=2> " + UI.Instance.IntegerSystem(income * 10), game.Screen);

        game.Do("wait 90");
        NextRange3(2);
        game.Do("touch Ufo(Clone)");
        // Money is read after the touch because draw 2 only opens the window; the payout comes
        // with Claim.
        money = game.Data.money;
        game.Do("tap UfoWindow(Clone)/Claim");
        Gained(game, income * 10, money);
        Assert.DoesNotContain("UfoWindow", game.Screen);

        game.Do("wait 90");
        NextRange3(2);
        game.Do("touch Ufo(Clone)");
        money = game.Data.money;
        game.Do("tap UfoWindow(Clone)/ClaimX5");
        game.Do("wait 1");
        Assert.Contains("Canvas/AdMessage/Text: " + T("AD MESSAGE FINISH UFO"), game.Screen);
        // ClaimX5 plays an ad and then pays 75 seconds of income rather than 10.
        Gained(game, income * 75, money);
        // ufoTaps counts every touched UFO, whatever its reward: four so far.
        Assert.Equal(4, game.Data.ufoTaps);

        // Two UFOs on screen: a touch takes the one touched only.
        game.Do("tap AdMessage/OK");
        game.Do("wait 90");
        GameObject first = Engine.Objects.First(o => o.name == "Ufo(Clone)");
        // A second UFO is placed 100 units below the first. "#1" in the touch command then picks
        // that clone, not the first.
        UnityEngine.Object.Instantiate(UI.Instance.prefab_ufo, first.transform.position - new Vector3(0, 100, 0), Quaternion.identity);
        game.Do("touch Ufo(Clone)#1");
        game.Do("wait 1");
        Assert.Equal(5, game.Data.ufoTaps);
        // Only the touched UFO is removed, and the count rises by one, not two.
        Assert.Single(Engine.Objects, o => o.name == "Ufo(Clone)");
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void SettingsAreSetSavedOnExitAndLinksOpen()
    {
        using var game = NewGame();
        game.Do("tap OpenSettings");
        game.Do("set Settings/Music 0.3");
        game.Do("set Settings/Sound 0.6");
        Assert.Equal(0.3f, SoundController.Instance.musicLevel_main);
        Assert.Equal(0.6f, SoundController.Instance.soundLevel_main);

        game.Do("tap Settings/EcoMode");
        // Eco mode caps the frame rate at 30, and turning it off restores 60. The third tap leaves
        // it on for the restart check.
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Contains("Canvas/Settings/EcoMode/On: ON", game.Screen);
        game.Do("tap Settings/EcoMode");
        Assert.Equal(60, Application.targetFrameRate);
        game.Do("tap Settings/EcoMode");
        game.Do("tap Settings/Notifications");
        Assert.Contains("Canvas/Settings/Notifications/Off: OFF", game.Screen);

        // Concatenates each link tap's output, so every URL the five taps open can be counted
        // together.
        string opened = string.Concat(new[] { "Contact", "Twitter", "Facebook", "Reddit", "Rate" }.Select(link => game.Do("tap Settings/" + link)));
        Assert.Equal(5, opened.Split('\n').Count(l => l.StartsWith("open URL: ")));
        Assert.Contains("open URL: mailto:contact@studio.example", opened);
        // The Rate link alone marks the game as rated, and that value survives the restart below.
        Assert.Equal(1, game.Data.gameRated);

        game.Do("tap Settings/Language");
        Assert.Contains("[Canvas/Language/Polish]", game.Screen);
        game.Do("tap Language/Close");
        Assert.DoesNotContain("Canvas/Language", game.Screen);
        game.Do("tap Settings/CloudStorage");
        Assert.Contains("[Canvas/CloudStorageWindow(Clone)/Close]", game.Screen);
        game.Do("tap CloudStorageWindow(Clone)/Close");
        Assert.DoesNotContain("CloudStorageWindow", game.Screen);

        game.Do("tap Settings/Exit");
        Assert.DoesNotContain("Canvas/Settings", game.Screen);
        // Leaving settings returns to the businesses panel, where the Upgrade button shows again.
        Assert.Contains("[Canvas/Businesses/Apartment/Upgrade]", game.Screen);
        game.Do("tap OpenSettings");
        Assert.Contains("[Canvas/Settings/Exit]", game.Screen);
        // Settings are reopened before the restart, so the values checked below must come from the
        // save written when settings were left earlier.
        game.Restart();
        Assert.Equal(0.3f, SoundController.Instance.musicLevel_main);
        Assert.Equal(0.6f, SoundController.Instance.soundLevel_main);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0, game.Data.notifications);
        Assert.Equal(1, game.Data.gameRated);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void TheChosenLanguageLastsAndUnknownOnesAreRefused()
    {
        using var game = NewGame();
        game.Do("tap OpenStore");
        game.Do("tap Store/TabBasic");
        // The English ticket line is recorded first, to show that it changes once Polish is
        // chosen.
        string english = Line(game, "Canvas/Store/Basic/Tickets");

        game.Do("tap OpenSettings");
        game.Do("tap Settings/Language");
        game.Do("tap Language/Polish");
        Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
        // The language window's own title is re-translated at once, not only windows opened later.
        Assert.Contains("Canvas/Language/Title: " + T("LANGUAGE"), game.Screen); // the label switched at once
        game.Do("tap Language/Close");
        game.Do("tap OpenStore");
        string polish = Line(game, "Canvas/Store/Basic/Tickets");
        Assert.NotEqual(english, polish);
        // Rebuilt from the Polish term, the line still shows the count 0, since nothing was bought
        // in this test.
        Assert.Equal("Canvas/Store/Basic/Tickets: " + T("REMAINING TICKETS") + ": 0", polish);

        game.Do("wait 31");
        game.Restart();
        Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
        Assert.Equal("Canvas/Businesses/Apartment/Name: " + T("APARTMENT"), Line(game, "Canvas/Businesses/Apartment/Name"));
        // Confirms the Polish text differs from the term key, so the name check above cannot pass
        // on an untranslated key.
        Assert.NotEqual("APARTMENT", T("APARTMENT"));

        game.Do("tap OpenSettings");
        game.Do("tap Settings/Language");
        game.Do("set Language/Dropdown English");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        // Points the Polish button at a language the sources lack. The tap must leave the current
        // language unchanged and must not throw.
        Host.Find("Language/Polish", true).GetComponent<SetLanguage>()._Language = "Klingon";
        game.Do("tap Language/Polish");
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void TermParametersComeFromTheGame()
    {
        using var game = NewGame();
        string text = "GET {[DAILYDIAMONDS]} DIAMONDS, {[UNKNOWN]}";
        // Known parameters such as DAILYDIAMONDS are filled from the game's data, while an unknown
        // one is left as written.
        LocalizationManager.ApplyLocalizationParams(ref text);
        Assert.Equal("GET 5 DIAMONDS, {[UNKNOWN]}", text);
        game.Data.daily_diamonds = 20;
        text = "{[DAILYDIAMONDS]}";
        LocalizationManager.ApplyLocalizationParams(ref text);
        // The value is read at the moment of each call, so changing daily_diamonds to 20 shows at
        // once.
        Assert.Equal("20", text);
    }

    [Fact]
    public void NoTermTheScreensAskForIsMissing()
    {
        // MissingTerms is static and outlives a game, so it is emptied before it is collected.
        LocalizationManager.MissingTerms.Clear();
        using var game = NewGame();
        foreach (string language in new[] { "English", "Polish" })
        {
            // Each language is set before the restart, so the screens below are built with that
            // language's terms.
            LocalizationManager.CurrentLanguage = language;
            game.Do("wait 31");
            game.Restart();
            game.Data.diamonds = 100;
            foreach (string command in new[]
            {
                "tap OpenUpgrades", "tap OpenStaff", "tap OpenBonuses", "tap HUD/Achievements", "tap Achievements/Close",
                "tap OpenStore", "tap Store/TabBasic", "tap Basic/Buy0", "tap Basic/Buy6", "tap MessageWindow(Clone)/OK",
                "tap Store/TabSpecial", "tap HUD/TvAd", "tap TvAdWindow/Watch", "wait 1", "tap AdMessage/OK", "tap HUD/TvAd",
                "tap TvAdWindow/Close", "wait 150", "tap HUD/BusinessTime", "tap BusinessTimeWindow(Clone)/StartX5", "wait 1",
                "tap AdMessage/OK", "tap BusinessTimePanel(Clone)/Tap", "wait 17", "tap BusinessTimeProfit(Clone)/OK",
            })
                Assert.Equal("", game.Do(command));
        }
        Assert.Empty(LocalizationManager.MissingTerms);
    }

    [Fact]
    public void ASaveAfterAMinuteSchedulesFourRemindersUnlessTheyAreOff()
    {
        using var game = NewGame();
        // The notification list is static, so it is emptied before the save is expected to
        // schedule anything.
        NotificationManager.CancelAll();
        // Waiting past a minute before leaving settings is what lets the save on exit schedule
        // reminders.
        game.Do("wait 61");
        game.Do("tap OpenSettings");
        game.Do("tap Settings/Notifications");
        game.Do("tap Settings/Exit");
        // With notifications switched off, leaving settings schedules nothing.
        Assert.Empty(NotificationManager.Scheduled);

        game.Do("tap OpenSettings");
        game.Do("tap Settings/Notifications");
        game.Do("tap Settings/Exit");
        var scheduled = NotificationManager.Scheduled;
        // The three money reminders come at 2, 6 and 24 hours.
        Assert.Equal(new[] { 2.0, 6, 24 }, scheduled.Take(3).Select(n => n.Delay.TotalHours));
        double money = game.Data.money, income = Income(game);
        // Each message projects the money at delivery: current money plus income per second times
        // the delay, for example 7200 seconds for the 2-hour one.
        Assert.Equal("You have " + Money(money + income * 7200) + "  money to collect!", scheduled[0].Message);
        Assert.Equal("You have " + Money(money + income * 21600) + " money to build your tower much higher!", scheduled[1].Message);
        Assert.Equal("You have " + Money(money + income * 86400) + " money in your pocket!", scheduled[2].Message);
        Assert.Equal("Daily Reward!", scheduled[3].Title);
        // The fourth reminder is the daily reward, and nothing else is scheduled.
        Assert.Equal(4, scheduled.Count);
    }

    [Fact]
    public void OfficeLevel50ShowsTheSpecialOfferForAnHour()
    {
        using var game = NewGame();
        game.Data.money = 1e9;
        game.Do("tap HUD/Multiplier");
        // Five upgrade taps take the office, buildings[1], to level 50, and that level reveals the
        // special offer.
        for (int i = 0; i < 5; i++) game.Do("tap Office/Upgrade");
        Assert.Equal(50, game.Data.buildings[1].lvl);
        Assert.Contains("[Canvas/HUD/SpecialOffer]", game.Screen);
        // The offer runs for one hour from that moment.
        Assert.Contains("Canvas/HUD/SpecialOffer/Timer: 01:00:00", game.Screen);
        game.Do("wait 2");
        game.Do("tap HUD/SpecialOffer");
        Assert.Contains("SpecialOfferWindow(Clone)/Time: TIME LEFT - 00:59:58 -", game.Screen);
        Assert.Contains("SpecialOfferWindow(Clone)/Amount0: 3500", game.Screen);
        Assert.Contains("SpecialOfferWindow(Clone)/Amount3: 50", game.Screen);
        Assert.Contains("SpecialOfferWindow(Clone)/Price: $ 14.99", game.Screen);

        game.Do("tap SpecialOfferWindow(Clone)/Buy");
        Assert.DoesNotContain("SpecialOfferWindow", game.Screen);
        Assert.Contains("Canvas/Processing/Text: BuyProductID FAIL. Not initialized.", game.Screen);
        // The unpaid purchase fails for lack of billing, so the offer stays unbought and
        // available.
        Assert.False(UI.Instance.specialOfferBuyed);

        // A start within the hour shows it again, less the time away.
        game.Do("wait 31");
        // Restarting 0.25 hours later: 60 minutes less 15 away, and the ~35 seconds already run,
        // leave the timer at 00:44:xx.
        game.Restart(0.25);
        game.Do("wait 1");
        Assert.Contains("[Canvas/HUD/SpecialOffer]", game.Screen);
        Assert.Contains("Canvas/HUD/SpecialOffer/Timer: 00:44:", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void TheRateWindowShowsUntilRated()
    {
        using var game = NewGame();
        game.Do("tap HUD/Map");
        game.Do("tap Map/Close");
        // Closing the map brings up the rate window.
        Assert.Contains("[Canvas/RateWindow(Clone)/Rate]", game.Screen);
        game.Do("tap RateWindow(Clone)/Close");
        // Close only hides the window; the next map close shows it again.
        Assert.DoesNotContain("RateWindow", game.Screen);
        game.Do("tap HUD/Map");
        game.Do("tap Map/Close");
        // Rate opens the store page. After that the window no longer appears on later map closes.
        Assert.Contains("open URL: https://", game.Do("tap RateWindow(Clone)/Rate"));
        Assert.DoesNotContain("RateWindow", game.Screen);
        game.Do("tap HUD/Map");
        game.Do("tap Map/Close");
        Assert.DoesNotContain("RateWindow", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }
}
