// The jobs of the panels: timed upgrades, staff, bonus boxes, daily rewards, achievements,
// tutorials and quests.
using System;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using I2.Loc;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test here but the first-tutorial one begins from Started, a new game with the first
/// tutorial finished.
/// </summary>
public class PanelJobsTests
{
    // A new game past its first tutorial.
    static TestGame Started()
    {
        var game = new TestGame();
        // The tutorial is finished before the game is returned, and the caller's using then
        // disposes it.
        game.FinishFirstTutorial();
        return game;
    }

    /// <summary>
    /// Employee builds a level-3 employee for the given business with two chosen profits and a
    /// third of type 3, amount 1; assigned −1 is the unassigned state, which assigning changes to
    /// the business index.
    /// </summary>
    static StaffPanelController.Employee Employee(int building, int type1, int amount1, int type2 = 3, int amount2 = 1) =>
        new StaffPanelController.Employee { buildingType = building, lvl = 3, profitType_1 = type1, profitA_1 = amount1, profitType_2 = type2, profitA_2 = amount2, profitType_3 = 3, profitA_3 = 1, assigned = -1 };

    /// <summary>
    /// Shown matches the end of an active object's path, so a suffix such as Slot1Status/Face finds
    /// the object under any parents.
    /// </summary>
    static bool Shown(string path) => Host.ActiveObjects().Any(o => Host.PathOf(o).EndsWith(path));

    /// <summary>
    /// Message builds the expected message-window text from the localized term, so the checks hold
    /// in any language.
    /// </summary>
    static string Message(string term) => "MessageWindow(Clone)/Text: " + LocalizationManager.GetTranslation(term);

    // ---- 6. Timed upgrades ----

    [Fact]
    public void UpgradeRunsItsTimerThenRaisesTheLevelAndDoublesTheIncome()
    {
        using var game = Started();
        game.SetMoney(1e6);
        game.Do("tap OpenUpgrades");
        double income = game.Data.buildings[0].income;

        // The first row's upgrade costs 1000 and starts a 60-second timer with a FinishNow button.
        Assert.Equal("", game.Do("tap UpgradeRow(Clone)/Upgrade"));
        Assert.Equal(1e6 - 1000, game.Data.money, 6);
        Assert.Contains("[Canvas/Upgrades/List/UpgradeRow(Clone)/FinishNow]", game.Screen);
        game.Do("wait 30");
        // After 30 s the time reads 00:00:29 and the level is still 0; 61 s in all finishes it.
        Assert.Contains("UpgradeRow(Clone)/Time: 00:00:29", game.Screen);
        Assert.Contains("UpgradeRow(Clone)/Level: LVL 0", game.Screen);

        game.Do("wait 31");
        Assert.Contains("UpgradeRow(Clone)/Level: LVL 1", game.Screen);
        // The row's next upgrade costs 8.00K, eight times the first, and the apartment's income
        // has doubled.
        Assert.Contains("UpgradeRow(Clone)/Upgrade/Price: <sprite=2> 8.00K", game.Screen);
        Assert.Equal(2 * income, game.Data.buildings[0].income, 6);
        game.Do("tap OpenBusinesses");
        Assert.Contains("Apartment/Income: <sprite=2>  " + UI.Instance.IntegerSystem(2 * income, true), game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void GlobalUpgradeDoublesEveryBuildingAndAShortPurseShowsTheMessage()
    {
        using var game = Started();
        // Building 9 gets a level, so every business is bought; the second row is the one that
        // doubles them all.
        game.Data.buildings[9].lvl = 1;
        game.SetMoney(0);
        game.Do("tap OpenUpgrades");

        // With an empty purse the tap shows the not-enough-money message and starts no timer, so
        // no FinishNow appears.
        game.Do("tap UpgradeRow(Clone)/Upgrade#2");
        Assert.Contains(Message("NOT ENOUGH MONEY"), game.Screen);
        Assert.DoesNotContain("FinishNow", game.Screen);

        // The purse is filled before the message closes; the second try then runs 61 s, and every
        // building's upgrades multiplier becomes 2.
        game.SetMoney(1e17);
        game.Do("tap MessageWindow(Clone)/OK");
        game.Do("tap UpgradeRow(Clone)/Upgrade#2");
        game.Do("wait 61");
        Assert.All(game.Data.buildings, b => Assert.Equal(2, b.upgradesMultiplier));
    }

    [Fact]
    public void FinishNowEndsTheUpgradeWithAnAdOrATicket()
    {
        using var game = Started();
        game.SetMoney(1e6);
        // Without tickets FinishNow goes through a rewarded ad, and a second later the upgrade is
        // done.
        game.Data.ad_tickets = 0;
        game.Do("tap OpenUpgrades");

        game.Do("tap UpgradeRow(Clone)/Upgrade");
        game.Do("tap UpgradeRow(Clone)/FinishNow");
        game.Do("wait 1");
        Assert.Contains("UpgradeRow(Clone)/Level: LVL 1", game.Screen);

        // With one ticket FinishNow finishes at once and spends it; two finished apartment
        // upgrades give a multiplier of 4.
        game.Data.ad_tickets = 1;
        game.Do("tap UpgradeRow(Clone)/Upgrade");
        game.Do("tap UpgradeRow(Clone)/FinishNow");
        Assert.Contains("UpgradeRow(Clone)/Level: LVL 2", game.Screen);
        Assert.Equal(0, game.Data.ad_tickets);
        Assert.Equal(4, game.Data.buildings[0].upgradesMultiplier);

        // No ticket and no ad loaded, after another placement's ad: the message, and the timer runs on.
        game.Do("tap UpgradeRow(Clone)/Upgrade");
        // The loaded ad is shown for another placement while the manager's callbacks are off, so
        // that showing rewards nothing here; the callbacks are set back before FinishNow.
        MyADManager.Instance.m_placementName = "rewarded_tvAD";
        Appodeal.setRewardedVideoCallbacks(null);
        Appodeal.show(Appodeal.REWARDED_VIDEO, "elsewhere"); // uses the loaded ad up, with no cache after it
        Appodeal.setRewardedVideoCallbacks(MyADManager.Instance);
        // With no ticket and no loaded ad the message shows and nothing finishes; 180 s let the
        // timer end the upgrade itself at level 3.
        game.Do("tap UpgradeRow(Clone)/FinishNow");
        Assert.Contains(LocalizationManager.GetTranslation("AD MESSAGE NOT LOADED"), game.Screen);
        game.Do("wait 180");
        Assert.Contains("UpgradeRow(Clone)/Level: LVL 3", game.Screen);
    }

    [Fact]
    public void RunningUpgradeContinuesAfterARestartLessTheTimeAway()
    {
        using var game = Started();
        game.SetMoney(1e6);
        game.Do("tap OpenUpgrades");
        game.Do("tap UpgradeRow(Clone)/Upgrade");
        game.Do("wait 31");

        // 20/3600 hours is 20 s: 31 + 20 = 51 of the 60 s, so the level is still 0; 10 more
        // seconds finish it.
        game.Restart(20 / 3600.0);
        Assert.Equal(0, Upgradescontroller.Instance.upgradeLvls[0]);
        game.Do("wait 10");
        Assert.Equal(1, Upgradescontroller.Instance.upgradeLvls[0]);
        Assert.Equal(2, game.Data.buildings[0].upgradesMultiplier);

        // One that ended while the game was closed is done at the start.
        game.Do("tap OpenUpgrades");
        game.Do("tap UpgradeRow(Clone)/Upgrade");
        game.Do("wait 31");
        // An hour away covers the whole timer, so the second upgrade is done at the start: level
        // 2, multiplier 4.
        game.Restart(1);
        Assert.Equal(2, Upgradescontroller.Instance.upgradeLvls[0]);
        Assert.Equal(4, game.Data.buildings[0].upgradesMultiplier);
    }

    // ---- 7. Hire staff ----

    [Fact]
    public void HiringForMoneyShowsTheNewEmployeeAndRaisesThePrice()
    {
        using var game = Started();
        // Building 7 gets a level before the staff panel opens, as in each staff test.
        game.Data.buildings[7].lvl = 5;
        game.SetMoney(1e6);
        game.Do("tap OpenStaff");
        int persons = game.Data.numberOfPersons;
        // The first hire for money costs 300.00K, and after it the price is 300.00T.
        Assert.Contains("Staff/HireMoney/Price: <sprite=2> 300.00K", game.Screen);

        Assert.Equal("", game.Do("tap HireMoney"));
        var hired = StaffPanelController.Instance.employees.Single();
        string screen = game.Screen;
        // The new employee's window shows its name, business and first profit, looked up from the
        // hired entry in the panel's own tables.
        Assert.Contains("NewEmployee/Name: " + StaffPanelController.Instance.names[hired.name], screen);
        Assert.Contains("NewEmployee/Business: " + StaffPanelController.Instance.buildingTypes[hired.buildingType], screen);
        Assert.Contains("NewEmployee/Profit1: " + LocalizationManager.GetTranslation(StaffPanelController.Instance.profitsTypes[hired.profitType_1]) + "+" + hired.profitA_1, screen);
        Assert.Contains("Staff/HireMoney/Price: <sprite=2> 300.00T", screen);
        // 1e6 − 300000 leaves 700000, and one more person is counted.
        Assert.Equal(700000, game.Data.money, 6);
        Assert.Equal(persons + 1, game.Data.numberOfPersons);
        game.Do("tap NewEmployee/OK");
        Assert.DoesNotContain("NewEmployee", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void HiringWithDiamondsOrAFreeBoxAndWhatShortfallsShow()
    {
        using var game = Started();
        game.Data.buildings[7].lvl = 5;
        game.SetMoney(0);
        game.SetDiamonds(0);
        game.Do("tap OpenStaff");

        // Short of money the message shows; short of diamonds the basic hire opens the diamonds
        // window with its ad button, and no one is hired.
        game.Do("tap HireMoney");
        Assert.Contains(Message("NOT ENOUGH MONEY"), game.Screen);
        game.Do("tap MessageWindow(Clone)/OK");
        game.Do("tap HireBasic");
        Assert.Contains("[Canvas/DiamondsWindow/Ad]", game.Screen);
        game.Do("tap DiamondsWindow/Close");
        Assert.Empty(StaffPanelController.Instance.employees);

        // 600 diamonds pay for a basic hire of 100 and an advanced one of 500, leaving 0; the
        // advanced employee is at least level 3.
        game.SetDiamonds(600);
        game.Do("tap HireBasic");
        game.Do("tap NewEmployee/OK");
        game.Do("tap HireAdvanced");
        game.Do("tap NewEmployee/OK");
        Assert.Equal(0, game.Data.diamonds);
        Assert.True(StaffPanelController.Instance.employees[1].lvl >= 3);

        game.Data.boxes_employee = 1;
        // With an employee box the advanced hire is free and uses the box up; afterwards its price
        // is 500 diamonds again.
        game.Do("tap OpenStaff");
        Assert.Contains("HireAdvanced/Price: <color=#CBE545FF>" + LocalizationManager.GetTranslation("FREE"), game.Screen);
        game.Do("tap HireAdvanced");
        Assert.Equal(0, game.Data.boxes_employee);
        Assert.Equal(3, StaffPanelController.Instance.employees.Count);
        Assert.Contains("HireAdvanced/Price: <sprite=0> 500", game.Screen);
    }

    // ---- 8. Assign staff ----

    [Fact]
    public void AssignedEmployeeShowsInItsSlotAndItsProfitsApplyUntilUnassigned()
    {
        using var game = Started();
        var staff = StaffPanelController.Instance;
        // Profit type 0, amount 4, sets the staff multiplier to 4, and type 2, amount 2, halves
        // the production time.
        staff.employees.Add(Employee(0, 0, 4, 2, 2));
        ProgressionScript apartment = game.Data.buildings[0];
        float time = apartment.productionTime;
        game.Data.buildings[7].lvl = 5;
        game.Do("tap OpenStaff");

        game.Do("tap Staff/Apartment");
        Assert.Contains("AssignEmployeeWindow(Clone)/StaffWindow/Title: APARTMENT", game.Screen);
        // Tapping the card assigns the employee to the open window's business, index 0, and puts
        // its name in Slot1.
        Assert.Equal("", game.Do("tap Employee(Clone)"));
        Assert.Equal(0, staff.employees[0].assigned);
        Assert.Equal(4, apartment.staffMultiplier);
        Assert.Equal(time / 2, apartment.productionTime, 4);
        Assert.Contains("StaffWindow/Slot1/Name: " + staff.names[0], game.Screen);
        game.Do("tap StaffWindow/Close");
        // Back on the staff panel the business's description lists the employee's first profit.
        Assert.Contains("Staff/Apartment/Description: " + LocalizationManager.GetTranslation(staff.profitsTypes[0]) + "4", game.Screen);

        game.Do("tap Staff/Apartment");
        // Unassigning takes both profits back: multiplier 1 and the first production time.
        game.Do("tap Slot1/Unassign");
        Assert.Equal(-1, staff.employees[0].assigned);
        Assert.Equal(1, apartment.staffMultiplier);
        Assert.Equal(time, apartment.productionTime, 4);
        Assert.DoesNotContain("Slot1/Name", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void UnassignRepacksTheSlotsWithNoStaleCardLeft()
    {
        using var game = Started();
        var staff = StaffPanelController.Instance;
        // Three apartment employees, each with profit type 0, amount 2.
        for (int i = 0; i < 3; i++) staff.employees.Add(Employee(0, 0, 2));
        ProgressionScript apartment = game.Data.buildings[0];
        apartment.lvl = 3500; // all three slots open
        game.Data.buildings[7].lvl = 5;
        game.Do("tap OpenStaff");
        game.Do("tap Staff/Apartment");
        // The #n suffix picks the n-th card; three multipliers of 2 multiply to 8.
        for (int i = 1; i <= 3; i++) game.Do("tap Employee(Clone)#" + i);
        Assert.Equal(8, apartment.staffMultiplier);
        Assert.True(Shown("Slot1Status/Face") && Shown("Slot2Status/Face") && Shown("Slot3Status/Face"));

        // Unassigning slot 1 moves the others up: slot 2 keeps an Unassign button and slot 3 shows
        // no name.
        game.Do("tap Slot1/Unassign");
        Assert.True(Shown("Slot2/Unassign"));
        Assert.False(Shown("StaffWindow/Slot3/Name"));
        game.Do("tap Slot3/Unassign"); // no card left there to take the profits back twice
        // Only the one unassign took profits back: 8 / 2 = 4.
        Assert.Equal(4, apartment.staffMultiplier);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void AssignRefusesAnotherBuildingsEmployeeAndAFullSlot()
    {
        using var game = Started();
        var staff = StaffPanelController.Instance;
        staff.employees.Add(Employee(0, 1, 5));
        staff.employees.Add(Employee(0, 1, 7));
        staff.employees.Add(Employee(1, 1, 9));
        game.Data.buildings[7].lvl = 5;
        game.Do("tap OpenStaff");
        game.Do("tap Staff/Apartment");

        // Employee #3 belongs to building 1, so assigning it to the apartment shows the first
        // employee message.
        game.Do("tap Employee(Clone)#3");
        Assert.Contains(Message("EMPLOYEE MESSAGE"), game.Screen);
        game.Do("tap MessageWindow(Clone)/OK");
        game.Do("tap Employee(Clone)#1");
        // Employee #1's profit type 1 adds its 5 to the apartment's level, from 1 to 6.
        Assert.Equal(6, game.Data.buildings[0].lvl);
        game.Do("tap Employee(Clone)#2");
        // With the only slot taken, #2 gets the second message, and no assignment has changed.
        Assert.Contains(Message("EMPLOYEE MESSAGE 2"), game.Screen);
        game.Do("tap MessageWindow(Clone)/OK");
        Assert.Equal(new[] { 0, -1, -1 }, staff.employees.Select(e => e.assigned));

        // The second slot opens at lvl 1000.
        game.Data.buildings[0].lvl = 1000;
        game.Do("tap Employee(Clone)#2");
        Assert.Equal(new[] { 0, 0, -1 }, staff.employees.Select(e => e.assigned));
        // At level 1000 the second slot opens, and #2's 7 levels make 1007.
        Assert.Equal(1007, game.Data.buildings[0].lvl);
        Assert.True(Shown("Slot1Status/Face") && Shown("Slot2Status/Face"));
    }

    // ---- 9. Bonus boxes ----

    [Fact]
    public void BonusBoxRaisesOneBarOfABoughtBusiness()
    {
        // ReportedAchievements is static, so it is cleared to hold only this test's reports.
        Social.ReportedAchievements.Clear();
        using var game = Started();
        game.Data.buildings[8].lvl = 5;
        // Building 8 is bought next to the apartment; the basic box takes 50 of the 300 diamonds
        // and reports the first bonus achievement.
        game.SetDiamonds(300);
        game.Do("tap OpenBonuses");
        var bonuses = BonusesPanelController.Instance.bonuses;

        Assert.Equal("", game.Do("tap BasicBox"));
        Assert.Equal(250, game.Data.diamonds);
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_BONUS_01" }, Social.ReportedAchievements);
        // The box picks one of the two bought businesses.
        Assert.Matches("BonusWindow/Business: (APARTMENT|ARCADE)", game.Screen);
        game.Do("wait 1.5");
        // After 1.5 s the box has added 10 to the bars in all, and the unbought building 1 got
        // none.
        Assert.Equal(10, bonuses.Sum(b => b.bonus_value.Sum()));
        Assert.Equal(0, bonuses[1].bonus_value.Sum());
        game.Do("tap BonusWindow/Close");
        Assert.DoesNotContain("BonusWindow", game.Screen);

        // The golden box takes the other 250 diamonds and adds another 10.
        game.Do("tap GoldenBox");
        Assert.Equal(0, game.Data.diamonds);
        game.Do("wait 1.5");
        Assert.Equal(20, bonuses.Sum(b => b.bonus_value.Sum()));
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void ThreeFullBarsRaiseTheBonusLevelAndAFreeBoxCostsNoDiamonds()
    {
        using var game = Started();
        game.Data.buildings[8].lvl = 5;
        var bonuses = BonusesPanelController.Instance.bonuses;
        // Both bought businesses start with bars at 30, 30 and 20, so one box can complete them.
        foreach (int b in new[] { 0, 8 })
            bonuses[b].bonus_value = new System.Collections.Generic.List<int> { 30, 30, 20 };
        // The production times are kept to check the fifth once the level rises.
        float[] times = game.Data.buildings.Select(b => b.productionTime).ToArray();
        game.SetDiamonds(0);
        game.Data.boxes_bonus = 1;
        game.Do("tap OpenBonuses");

        // With a free box and no diamonds the golden box opens; the business it chose reaches
        // bonus level 1, its bars go back to zero and its time falls to a fifth.
        game.Do("tap GoldenBox");
        game.Do("wait 2");
        int leveled = bonuses[0].lvl == 1 ? 0 : 8;
        Assert.Equal(1, bonuses[leveled].lvl);
        Assert.Equal(new[] { 0, 0, 0 }, bonuses[leveled].bonus_value);
        Assert.Equal(times[leveled] / 5, game.Data.buildings[leveled].productionTime, 4);
        Assert.Equal(0, game.Data.boxes_bonus);
        Assert.Equal(0, game.Data.diamonds);
        Assert.Contains("BonusWindow/Level: LVL 1", game.Screen);
        game.Do("tap BonusWindow/Close");
        Assert.Contains("Bonuses/" + GameScene.BusinessNames[leveled] + "/Description: LVL 1", game.Screen);

        // With no box left and no diamonds the basic box shows the not-enough-diamonds message and
        // opens no window.
        game.Do("tap BasicBox");
        Assert.Contains(Message("NOT ENOUGH DIAMONDS"), game.Screen);
        Assert.DoesNotContain("BonusWindow", game.Screen);
    }

    // ---- 17. Daily rewards ----

    [Fact]
    public void DailyRewardOfTodayIsClaimedOnce()
    {
        using var game = Started();
        // Office level 49 plus one tap is 50, the level at which the daily-reward button appears.
        game.Data.buildings[1].lvl = 49;
        game.SetMoney(1e12);
        Assert.DoesNotContain("HUD/DailyReward", game.Screen);
        game.Do("tap Office/Upgrade");
        Assert.Contains("[Canvas/HUD/DailyReward]", game.Screen);
        game.Do("wait 31");

        // A gift 25 hours ago makes Day1 claimable and Day2 not yet.
        game.Restart(giftHoursAgo: 25);
        game.Do("tap HUD/DailyReward");
        string screen = game.Screen;
        Assert.Contains("[Canvas/DailyRewards/Days/Day1]\n", screen);
        Assert.Contains("[Canvas/DailyRewards/Days/Day2] [disabled]", screen);
        double diamonds = game.Data.diamonds;
        game.Do("tap Day1");
        game.Do("wait 3");
        // Day 1 gives 5 diamonds; its card then reads CLAIMED and a second tap is disabled.
        Assert.Equal(diamonds + 5, game.Data.diamonds);
        Assert.Contains("Days/Day1/Claim: CLAIMED", game.Screen);
        Assert.Equal("disabled\n", game.Do("tap Day1"));
        game.Do("tap DailyRewards/Close");
        Assert.DoesNotContain("DailyRewards", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void DailyRewardKindsOverSevenDaysAndAMissedDay()
    {
        using var game = Started();
        game.Data.buildings[1].lvl = 50;
        // With six days in a row, days 2, 4 and 7 give an ad ticket, a bonus box and an employee
        // box.
        game.Data.daysInARow = 6;
        game.Do("wait 31");
        game.Restart(giftHoursAgo: 25);
        game.Do("tap HUD/DailyReward");
        int tickets = game.Data.ad_tickets;
        game.Do("tap Day2");
        game.Do("tap Day4");
        game.Do("tap Day7");
        Assert.Equal(tickets + 1, game.Data.ad_tickets);
        Assert.Equal(1, game.Data.boxes_bonus);
        Assert.Equal(1, game.Data.boxes_employee);
        game.Do("tap DailyRewards/Close");

        // Day 8: the over-7-days panel, 5 diamonds and a bonus box; the window still closes.
        game.Restart(giftHoursAgo: 25);
        game.Do("tap HUD/DailyReward");
        Assert.DoesNotContain("Days/Day1", game.Screen);
        double diamonds = game.Data.diamonds;
        game.Do("tap Over7Days/Streak");
        game.Do("wait 3");
        Assert.Equal(diamonds + 5, game.Data.diamonds);
        Assert.Equal(2, game.Data.boxes_bonus);
        game.Do("tap DailyRewards/Close");
        Assert.DoesNotContain("DailyRewards", game.Screen);

        // Two days away: the streak starts again and nothing is claimed.
        game.Restart(giftHoursAgo: 50);
        Assert.Equal(0, game.Data.daysInARow);
        game.Do("tap HUD/DailyReward");
        Assert.Contains("[Canvas/DailyRewards/Days/Day1] [disabled]", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    // ---- 18. Achievements ----

    [Fact]
    public void ReachedAchievementTierPaysFiveDiamondsOnce()
    {
        using var game = Started();
        // Apartment level 60 passes the tiers at 25 and 50 of 605 in all; only the apartment's
        // track and the HUD show the dot.
        game.Data.buildings[0].lvl = 60;
        game.Do("tap HUD/Achievements");
        string screen = game.Screen;
        Assert.Contains("Achievements/Amount: 0/605", screen);
        Assert.Contains("Achievements/Tier: APARTMENT LVL 25", screen);
        Assert.True(Shown("Tracks/Apartment/Dot") && Shown("HUD/Achievements/Dot"));
        Assert.False(Shown("Tracks/Office/Dot"));

        double diamonds = game.Data.diamonds;
        // Two claims pay 5 diamonds each, one per reached tier; the view moves on to the tier at
        // 75, whose Claim is disabled, and the dots go away.
        game.Do("tap Achievements/Claim");
        game.Do("tap Achievements/Claim");
        game.Do("wait 3");
        Assert.Equal(diamonds + 10, game.Data.diamonds);
        screen = game.Screen;
        Assert.Contains("Achievements/Amount: 2/605", screen);
        Assert.Contains("Achievements/Tier: APARTMENT LVL 75", screen); // the tier the frame and Claim moved on to
        Assert.Contains("[Canvas/Achievements/Claim] [disabled]", screen);
        Assert.False(Shown("Tracks/Apartment/Dot") || Shown("HUD/Achievements/Dot"));

        // A medal shows its own tier without Claim, and tapping the track returns to the current
        // tier.
        game.Do("tap Medal1");
        Assert.Contains("Achievements/Tier: APARTMENT LVL 25", game.Screen);
        Assert.DoesNotContain("Achievements/Claim", game.Screen);
        game.Do("tap Tracks/Apartment");
        Assert.Contains("Achievements/Tier: APARTMENT LVL 75", game.Screen);
        game.Do("tap Achievements/Close");
        Assert.DoesNotContain("Achievements/Amount", game.Screen);

        // A start with a reached tier shows the dot at once.
        game.Data.buildings[0].lvl = 80;
        // Level 80 passes the tier at 75, so the HUD dot is there straight after the restart.
        game.Do("wait 31");
        game.Restart();
        game.Do("wait 1");
        Assert.True(Shown("HUD/Achievements/Dot"));
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void MilestonesAreReportedToTheSignInAndListedInItsView()
    {
        // Cleared again, so the list holds only this test's three reports in the order the steps
        // make them.
        Social.ReportedAchievements.Clear();
        using var game = Started();
        game.Data.buildings[7].lvl = 5;
        game.Data.buildings[8].lvl = 5;
        game.SetMoney(1e6);
        // A ticket and a bonus box let the upgrade finish and the golden box open without waiting
        // or diamonds.
        game.Data.ad_tickets = 1;
        game.Data.boxes_bonus = 1;

        game.Do("tap OpenUpgrades");
        game.Do("tap UpgradeRow(Clone)/Upgrade#1");
        game.Do("tap UpgradeRow(Clone)/FinishNow");
        game.Do("tap OpenStaff");
        game.Do("tap HireMoney");
        game.Do("tap OpenBonuses");
        game.Do("tap GoldenBox");
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_UPGRADE_01", "YOUR_ACHIEVEMENT_ID_EMPLOYEE_01", "YOUR_ACHIEVEMENT_ID_BONUS_01" }, Social.ReportedAchievements);

        game.Do("wait 2");
        game.Do("tap BonusWindow/Close");
        game.Do("tap NewEmployee/OK");
        game.Do("tap HUD/Achievements");
        // PlatformAchievements lists the same three identifiers.
        Assert.Equal("achievements: YOUR_ACHIEVEMENT_ID_UPGRADE_01, YOUR_ACHIEVEMENT_ID_EMPLOYEE_01, YOUR_ACHIEVEMENT_ID_BONUS_01", game.Do("tap PlatformAchievements").Trim());

        game.Do("tap Achievements/Close");
        // With 19 employees already bought, one more hire reports the 20-employee achievement.
        game.Data.buyedEmployees = 19;
        game.SetMoney(1e20);
        game.Do("tap OpenStaff");
        game.Do("tap HireMoney");
        Assert.Equal("YOUR_ACHIEVEMENT_ID_EMPLOYEE_20", Social.ReportedAchievements.Last());
    }

    // ---- 24. Tutorials ----

    [Fact]
    public void FirstTutorialStepsOnTheHighlightedTapAndOkAndShowsOnce()
    {
        using var game = new TestGame();
        // Step builds the expected tutorial text for step i from its localized term.
        string Step(int i) => "TutorialWindow0(Clone)/Tutorial/Text: " + LocalizationManager.GetTranslation("TUTORIAL_0_" + i);
        game.Do("wait 0.1");
        Assert.Contains(Step(0), game.Screen);
        Assert.DoesNotContain("Tutorial/OK", game.Screen);

        // Touching the middle of the screen buys the apartment's first level and moves to step 1.
        game.Do("touch 540 960");
        Assert.Equal(1, game.Data.buildings[0].lvl);
        Assert.Contains(Step(1), game.Screen);
        game.Do("tap Tutorial/OK");
        Assert.Contains(Step(2), game.Screen);
        game.Do("tap Tutorial/OK");
        // Steps 2 to 4 pass by OK, another touch and OK, reaching step 5, whose OK closes the
        // window.
        game.Do("touch 540 960");
        game.Do("tap Tutorial/OK");
        Assert.Contains(Step(5), game.Screen);
        game.Do("tap Tutorial/OK");
        Assert.DoesNotContain("TutorialWindow0", game.Screen);

        game.Do("wait 31");
        game.Restart();
        // The first tutorial is stored as 6, one past its last step, and does not show after the
        // restart.
        Assert.Equal(6, game.Data.tutorial_numbers[0]);
        Assert.DoesNotContain("TutorialWindow0", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void PanelTutorialsShowOnTheFirstVisitOnlyAndKeepTheirProgress()
    {
        using var game = Started();
        game.Do("tap OpenUpgrades");
        Assert.Contains("TutorialWindow1(Clone)", game.Screen);
        // The upgrades tutorial takes three OKs, and a later visit shows it no more.
        for (int i = 0; i < 3; i++) game.Do("tap TutorialWindow1(Clone)/Tutorial/OK");
        Assert.DoesNotContain("TutorialWindow1", game.Screen);
        game.Do("tap OpenBonuses");
        Assert.Contains("TutorialWindow4(Clone)", game.Screen);
        game.Do("tap OpenUpgrades");
        Assert.DoesNotContain("TutorialWindow1", game.Screen);

        // The staff tutorial gets one OK and is stored at 1, and it does not show at the next
        // visit either.
        game.Do("tap OpenStaff");
        Assert.Contains("TutorialWindow2(Clone)", game.Screen);
        game.Do("tap TutorialWindow2(Clone)/Tutorial/OK");
        game.Do("wait 31");
        game.Restart();
        // tutorial_numbers keep 6 for the first tutorial, 3 for upgrades and 1 for staff.
        Assert.Equal(new[] { 6, 3, 1 }, game.Data.tutorial_numbers.Take(3));
        game.Do("tap OpenStaff");
        game.Do("tap OpenUpgrades");
        Assert.DoesNotContain("TutorialWindow", game.Screen);
    }

    [Fact]
    public void AllBusinessesAndPrestigeTutorialsShowOnce()
    {
        using var game = Started();
        for (int i = 1; i < 9; i++) game.Data.buildings[i].lvl = 1;
        game.SetMoney(1e30);
        // The apartment tap brings no tutorial, while the bank tap brings the all-businesses one;
        // after its two OKs it does not come back.
        game.Do("tap Apartment/Upgrade");
        Assert.DoesNotContain("TutorialWindow3", game.Screen);
        game.Do("tap Bank/Upgrade");
        Assert.Contains("TutorialWindow3(Clone)", game.Screen);
        game.Do("tap TutorialWindow3(Clone)/Tutorial/OK");
        game.Do("tap TutorialWindow3(Clone)/Tutorial/OK");
        game.Do("tap Bank/Upgrade");
        Assert.DoesNotContain("TutorialWindow3", game.Screen);

        // A large prestige_added makes the next tap bring the prestige tutorial.
        game.Data.prestige_added = 1e9;
        game.Do("tap Bank/Upgrade");
        Assert.Contains("TutorialWindow5(Clone)", game.Screen);
    }

    // ---- 25. Quests ----

    [Fact]
    public void MetQuestPaysOnceAndTheNextOneShows()
    {
        using var game = Started();
        // Level 49 plus one tap reaches 50 and shows the quest: reach 75, at 50 of 75, for 10
        // diamonds.
        game.Data.buildings[0].lvl = 49;
        game.SetMoney(1e9);
        Assert.DoesNotContain("HUD/Quest", game.Screen);
        game.Do("tap Apartment/Upgrade");
        game.Do("tap HUD/Quest");
        Assert.Contains("Canvas/Quest/Text: APARTMENT - " + LocalizationManager.GetTranslation("QUEST REACH LVL") + " 75 | 50 / 75 | <sprite=0> 10", game.Screen);

        // From 74 two taps pass 75; the quest pays 10 diamonds once, and the next one asks the
        // office for level 60.
        game.Data.buildings[0].lvl = 74;
        double diamonds = game.Data.diamonds;
        game.Do("tap Apartment/Upgrade");
        game.Do("tap Apartment/Upgrade");
        game.Do("wait 3");
        Assert.Equal(diamonds + 10, game.Data.diamonds);
        Assert.Contains("Canvas/Quest/Text: OFFICE - " + LocalizationManager.GetTranslation("QUEST REACH LVL") + " 60 | 0 / 60", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void CurrentQuestIsBackAfterARestart()
    {
        using var game = Started();
        // The quest paid at 75 is not paid again: the start brings back the office quest, with 10
        // diamonds in all.
        game.Data.buildings[0].lvl = 74;
        game.SetMoney(1e9);
        game.Do("tap Apartment/Upgrade");
        game.Do("wait 31");
        game.Restart();
        game.Do("tap HUD/Quest");
        Assert.Contains("Canvas/Quest/Text: OFFICE - ", game.Screen);
        Assert.Equal(10, game.Data.diamonds);
    }
}
