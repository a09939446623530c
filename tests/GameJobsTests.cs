// The jobs of the game as a whole: a new game, buying levels, income, saving, prestige, interiors,
// the world and the reset; and the rules they rest on (the save store, the number forms, the
// floors and roofs, the map drag and the back key).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own TestGame in a using block, so Dispose runs when the test ends;
/// ApartmentPrice passes 1.08f, a float widened to double, so it follows a float ratio, and levels
/// 0..9 come to about 28.97 in all.
/// </summary>
public class GameJobsTests
{
    // Business 0's price of the levels from..from+count-1 (the scene's economy: 2 x 1.08^lvl).
    static double ApartmentPrice(int from, int count) =>
        Enumerable.Range(from, count).Sum(l => 2 * Math.Pow(1.08f, l));

    /// <summary>
    /// Only objects active in the hierarchy with exactly this name count, so a disabled clone, or
    /// one under a disabled parent, is left out of the floor, roof and person counts.
    /// </summary>
    static GameObject[] Live(string name) =>
        Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).ToArray();

    /// <summary>
    /// Camera.main is read on every use, so each check sees the camera where it is at that moment.
    /// </summary>
    static Vector3 CameraAt => Camera.main.transform.position;

    [Fact]
    public void NewGameShowsTheHudAndTheFirstBusinessOnly()
    {
        // A fresh game holds 2.00, exactly the price of the apartment's level 0 (2 × 1.08^0), so
        // the first tap can be paid and nothing more.
        using var game = new TestGame();
        string screen = game.Screen;
        Assert.Contains("Canvas/HUD/Money: <sprite=2> 2.00", screen);
        Assert.Contains("Canvas/HUD/Diamonds/Count: 0", screen);
        Assert.Contains("Canvas/HUD/Prestige:", screen);
        Assert.Contains("TutorialWindow0(Clone)/Tutorial/Text:", screen);
        Assert.Contains("[Canvas/Businesses/Apartment/Upgrade]", screen);
        Assert.DoesNotContain("Canvas/Businesses/Office", screen);
        // Engine.LoggedExceptions gathers what the game logged during the test; an empty list
        // means no step threw inside the game.
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void BuyingLevelsPaysThePriceAndGrowsTheTower()
    {
        using var game = new TestGame();
        // An empty reply from Do means the tap went through with nothing to report; a disabled
        // button replies "disabled", as checked below.
        Assert.Equal("", game.Do("tap Apartment/Upgrade"));
        string screen = game.Screen;
        // Paying 2.00 leaves 0.00, and the next price of 2.16 is 2 × 1.08^1; the first level also
        // reveals the office row but not the pizza restaurant.
        Assert.Contains("Canvas/HUD/Money: <sprite=2> 0.00", screen);
        Assert.Contains("Apartment/Level: 1", screen);
        Assert.Contains("Apartment/Income: <sprite=2>  1.01", screen);
        Assert.Contains("Apartment/Upgrade/Price: <sprite=2> 2.16", screen);
        Assert.Contains("[Canvas/Businesses/Office/Upgrade]", screen);
        Assert.DoesNotContain("Canvas/Businesses/PizzaRestaurant", screen);
        // Level 1 builds one floor, one roof over it and one person.
        Assert.Single(Live("Floor(Clone)"));
        Assert.Single(Live("Roof(Clone)"));
        Assert.Single(Live("Person8(Clone)"));

        // Short of money: a disabled button that buys nothing.
        Assert.Contains("[Canvas/Businesses/Apartment/Upgrade] [disabled]", screen);
        Assert.Equal("disabled", game.Do("tap Apartment/Upgrade").Trim());
        Assert.Equal(1, game.Data.buildings[0].lvl);

        // Level 25: the production time halves, and a second floor with its person comes.
        game.SetMoney(1000);
        // From level 1, 24 taps reach level 25, and 1000 covers them all; productionTime goes from
        // 2 to 1, matching the 2-second timer in the cycle test.
        for (int i = 0; i < 24; i++)
            game.Do("tap Apartment/Upgrade");
        Assert.Contains("Apartment/Level: 25", game.Screen);
        Assert.Equal(1f, game.Data.buildings[0].productionTime);
        Assert.Equal(2, Live("Floor(Clone)").Length);
        Assert.Equal(2, Live("Person8(Clone)").Length);

        // A person's speech bubble in the world over the button doesn't take its tap.
        GameObject bubble = Live("Person8(Clone)")[0].GetComponent<PersonController>().dialogBox_prefab;
        UnityEngine.Object.Instantiate(bubble, Host.Find("Apartment/Upgrade", true).transform.position, Quaternion.identity);
        game.Do("wait 0.1");
        Assert.Equal("", game.Do("tap Apartment/Upgrade"));
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void MultiplierCyclesAndBuysThatManyLevels()
    {
        using var game = new TestGame();
        game.SetMoney(1000);
        // Each tap of Multiplier moves one step through X1, X10, X100 and MAX, then back to X1;
        // the label and every row's Amount follow it.
        game.Do("tap Multiplier");
        string screen = game.Screen;
        Assert.Contains("Canvas/HUD/Multiplier/Label: X10", screen);
        Assert.Contains("Apartment/Upgrade/Amount: <sprite=3> X10", screen);
        // The X10 price is the sum of levels 0..9, about 28.97, formatted the same way as the HUD
        // money.
        Assert.Contains("Apartment/Upgrade/Price: <sprite=2> " + UI.Instance.IntegerSystem(ApartmentPrice(0, 10), true), screen);
        game.Do("tap Apartment/Upgrade");
        Assert.Equal(10, game.Data.buildings[0].lvl);
        // The purse loses exactly that sum; comparing to 6 decimals absorbs the rounding of ten
        // summed powers.
        Assert.Equal(1000 - ApartmentPrice(0, 10), game.Data.money, 6);
        Assert.Contains("Office/Upgrade/Amount: <sprite=3> X10", game.Screen);

        game.Do("tap Multiplier");
        Assert.Contains("Canvas/HUD/Multiplier/Label: X100", game.Screen);
        Assert.Contains("Office/Upgrade/Amount: <sprite=3> X100", game.Screen);

        game.Do("tap Multiplier");
        screen = game.Screen;
        Assert.Contains("Canvas/HUD/Multiplier/Label: MAX", screen);
        double money = game.Data.money;
        // Last picks the greatest count in 1..200 whose price from level 10 stays below the purse
        // of about 971.03 (1000 − 28.97); the row must show that count and its summed price.
        int most = Enumerable.Range(1, 200).Last(n => ApartmentPrice(10, n) < money);
        Assert.Contains("Apartment/Upgrade/Amount: <sprite=3> X" + most, screen); // MAX: as many as money buys
        Assert.Contains("Apartment/Upgrade/Price: <sprite=2> " + UI.Instance.IntegerSystem(ApartmentPrice(10, most), true), screen);
        game.Do("tap Apartment/Upgrade");
        // After the MAX buy the apartment is at 10 + most, and the purse loses the same sum the
        // row showed.
        Assert.Equal(10 + most, game.Data.buildings[0].lvl);
        Assert.Equal(money - ApartmentPrice(10, most), game.Data.money, 6);

        game.Do("tap Multiplier");
        Assert.Contains("Canvas/HUD/Multiplier/Label: X1", game.Screen);
        Assert.Contains("Apartment/Upgrade/Amount: <sprite=3> X1", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void BusinessesPayEachCycleAndAllLevelDoublesIncome()
    {
        using var game = new TestGame();
        game.Do("tap Apartment/Upgrade");
        // A level-1 apartment runs a 2-second cycle: after 1.1 s the timer reads 00:00:01 and
        // nothing is paid, and after 2.1 s in all the cycle has paid 1.01.
        Assert.Contains("Apartment/Timer: 00:00:02", game.Screen);
        game.Do("wait 1.1");
        Assert.Contains("Apartment/Timer: 00:00:01", game.Screen);
        Assert.Contains("Canvas/HUD/Money: <sprite=2> 0.00", game.Screen);
        game.Do("wait 1");
        Assert.Contains("Canvas/HUD/Money: <sprite=2> 1.01", game.Screen);

        // Each business to level 25 (its first master level): the ALL level rises and income doubles.
        game.SetMoney(1e15);
        // The inner loop starts at each business's current level, so the apartment, already at 1,
        // takes 24 taps and the other nine take 25; every tap must reply empty, so 1e15 has to
        // cover them.
        for (int b = 0; b < 10; b++)
            for (int i = game.Data.buildings[b].lvl; i < 25; i++)
                Assert.Equal("", game.Do("tap " + GameScene.BusinessNames[b] + "/Upgrade"));
        // All ten at level 25 give ALL level 1, and the apartment's 25.25 per cycle doubles to
        // 50.50.
        Assert.Equal(1, game.Data.allMLvl);
        Assert.Contains("Canvas/HUD/AllLevel: LVL 1", game.Screen);
        Assert.Contains("Apartment/Income: <sprite=2>  50.50", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void SavedProgressComesBackWithTheOfflineEarnings()
    {
        using var game = new TestGame();
        game.Do("tap Apartment/Upgrade");
        // After the first apartment level the purse is 0, so 100 is set to pay for the office's
        // first level; 7 diamonds and a music level of 0.25 are further values the restart must
        // bring back.
        game.SetMoney(100);
        game.Do("tap Office/Upgrade");
        game.Data.diamonds = 7;
        game.Do("tap OpenSettings");
        game.Do("set Music 0.25");
        game.Do("wait 31");
        // Money is read after the 31-second wait, so it includes the cycles paid during it, and it
        // is the value the restart must show.
        double money = game.Data.money;
        // Restart takes the time away in hours, here 2, which is 7200 s.
        game.Restart(2);

        string screen = game.Screen;
        Assert.Contains("Apartment/Level: 1", screen);
        Assert.Contains("Office/Level: 1", screen);
        Assert.Contains("Canvas/HUD/Diamonds/Count: 7", screen);
        Assert.Contains("Canvas/HUD/Money: <sprite=2> " + UI.Instance.IntegerSystem(money, true), screen);
        Assert.Contains("Canvas/HUD/Prestige: " + UI.Instance.IntegerSystem(game.Data.prestige, true), screen);
        Assert.Equal(money, game.Data.money);
        // Two floors, two roofs and two persons are rebuilt from the saved levels, and the first
        // tutorial does not come back.
        Assert.Equal(2, Live("Floor(Clone)").Length);
        Assert.Equal(2, Live("Roof(Clone)").Length);
        Assert.Equal(2, Live("Person8(Clone)").Length);
        Assert.Equal(0.25f, SoundController.Instance.musicLevel_main);
        Assert.DoesNotContain("TutorialWindow0", screen);

        // Two hours away: 3600 apartment cycles of 1.01 and 1800 office cycles of 40.40.
        double earnings = 3600 * 1.01 + 1800 * 40.4;
        // 3600 × 1.01 = 3636 and 1800 × 40.4 = 72720 add up to 76356, shown as 76.36K; 3600
        // apartment cycles in 7200 s is its 2 s cycle, and 1800 office cycles means a 4 s one.
        Assert.Equal(earnings, game.Data.income_offline, 6);
        Assert.Matches("Canvas/Welcome/TimeAway: 02:00:0[0-2]", screen);
        Assert.Contains("Canvas/Welcome/Earnings: <sprite=2> 76.36K", screen);
        SavingScript.Instance.x2BonusCounter = 3600; // the store's x2 for the first of the next two hours away
        // Collect adds the offline earnings once, with no doubling, and closes the welcome window.
        game.Do("tap Welcome/Collect");
        Assert.Equal(money + earnings, game.Data.money, 6);
        Assert.DoesNotContain("Canvas/Welcome", game.Screen);

        // The second two-hour absence starts with the x2 counter set to 3600 s.
        game.Restart(2);
        money = game.Data.money;
        // Double pays twice the offline earnings, and the counter makes the first of the two hours
        // count twice: 2 × 1.5 × earnings = 3 × earnings.
        game.Do("tap Welcome/Double");
        game.Do("wait 1");
        // The upper bound of 50 leaves room for at most one payment of each business during the
        // wait, 1.01 + 40.4 = 41.41.
        Assert.InRange(game.Data.money - money - 3 * earnings, 0, 50); // x2 for half the time, and a second of income
        // The doubled collect spends the whole counter.
        Assert.Equal(0, SavingScript.Instance.x2BonusCounter);
        Assert.DoesNotContain("Canvas/Welcome", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void ResumeAfterAMinuteAwayWelcomesBackAndKeepsTheUpgradesOnce()
    {
        using var game = new TestGame();
        // With the tutorial done, 40 s of play and a purse of 1e6, the first upgrade row is
        // bought; it runs 60 s, and 25 of them pass before the pause.
        game.FinishFirstTutorial();
        game.Do("wait 40");
        game.SetMoney(1e6);
        game.Do("tap OpenUpgrades");
        game.Do("tap UpgradeRow(Clone)/Upgrade");
        game.Do("wait 25");

        // PauseAndResume(65) passes 65 s in the background; 25 + 65 = 90 s outruns the 60-second
        // timer, so the upgrade ends and the welcome window reads about a minute away.
        game.PauseAndResume(65);
        Assert.Contains("Canvas/Welcome/TimeAway: 00:01:0", game.Screen);
        // The list still holds exactly ten rows, so resuming does not add them a second time.
        Assert.Equal(10, Engine.Objects.Count(o => o.name == "UpgradeRow(Clone)"));
        Assert.Equal(1, Upgradescontroller.Instance.upgradeLvls[0]); // its 60 s ran 25 s, then 65 s away
        double money = game.Data.money;
        game.Do("tap Welcome/Collect");
        // Collect adds exactly income_offline, which must be positive after 65 s away.
        Assert.Equal(money + game.Data.income_offline, game.Data.money, 6);
        Assert.True(game.Data.income_offline > 0);
        Assert.Empty(Engine.LoggedExceptions);

        // After a full restart the finished upgrade is counted once: level 1 and an upgrades
        // multiplier of 2, not 4.
        game.Restart();
        Assert.Equal(1, Upgradescontroller.Instance.upgradeLvls[0]);
        Assert.Equal(2, game.Data.buildings[0].upgradesMultiplier);
        Assert.Equal(10, Engine.Objects.Count(o => o.name == "UpgradeRow(Clone)"));
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void PrestigeMovesToTheNextTowerOnlyWithEnoughPrestige()
    {
        using var game = new TestGame();
        // The map shows only New York, with its first star lit; prestige 0.01 is far below the
        // 10.00 target for a new tower.
        game.Do("tap Map");
        string screen = game.Screen;
        Assert.Contains("Canvas/Map/Cities/NewYork/Name: NEW YORK", screen);
        Assert.DoesNotContain("Canvas/Map/Cities/London", screen);
        Assert.Equal("StarActive", Live("Star1")[0].GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("StarInactive", Live("Star2")[0].GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Contains("Canvas/Map/Prestige: <sprite=0> 0.01", screen);
        Assert.Contains("Canvas/Map/TargetPrestige: <sprite=0> 10.00", screen);

        game.Do("tap NewTower");
        Assert.Contains("Canvas/Map/NewTowerWindow/Description: OPENING A NEW TOWER IN NEW YORK", game.Screen);
        // Buying without the target prestige opens the refusal window and not the choice of move.
        game.Do("tap NewTowerWindow/Buy");
        Assert.Contains("Canvas/Map/CantBuyWindow/Message: NOT ENOUGH PRESTIGE YET", game.Screen);
        game.Do("tap CantBuyWindow/OK");

        // One apartment floor is bought in the first tower, so the move below has something to
        // clear.
        game.Do("tap Apartment/Upgrade"); // the first tower's floor
        // AddMoney counts toward the money earned in all, which lifts prestige to 14.23, over the
        // target of 10.
        game.Data.AddMoney(1e7); // earned in all: prestige 14.23, over the target 10
        game.Do("tap NewTowerWindow/Buy");
        // With no diamonds the Special move opens the diamonds window and leaves prestigeLvl at 1;
        // the Basic move below is what raises it to 2.
        game.Do("tap MovementWindow/Special");
        Assert.Contains("[Canvas/DiamondsWindow/Close]", game.Screen);
        Assert.Equal(1, game.Data.prestigeLvl);
        game.Do("tap DiamondsWindow/Close");

        game.Do("tap MovementWindow/Basic");
        screen = game.Screen;
        Assert.Equal(2, game.Data.prestigeLvl);
        // The move shows its window with +28% profit and resets the levels, so the apartment is at
        // 0 and no floor is left.
        Assert.Contains("Canvas/PrestigeWindow(Clone)/Title: THE 2nd TOWER!", screen);
        Assert.Contains("Canvas/PrestigeWindow(Clone)/Profit: +28%", screen);
        Assert.Contains("Apartment/Level: 0", screen);
        Assert.Empty(Live("Floor(Clone)")); // the new tower starts empty
        game.Do("tap Apartment/Upgrade");
        // The new tower's first floor lands where the first tower's did, and the apartment's
        // income now reads 1.28.
        Assert.Equal(new Vector3(0, -114.5f, 0), Live("Floor(Clone)").Single().transform.position);
        Assert.Contains("Apartment/Income: <sprite=2>  1.28", game.Screen); // +28.46% profit
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void InteriorsUnlockWithDiamondsAndStayApplied()
    {
        using var game = new TestGame();
        // Interior mode needs a floor to touch, so one apartment level is bought first.
        game.Do("tap Apartment/Upgrade");
        game.Do("tap OpenInteriors");
        Assert.Contains("Interiors/Info: TAP A FLOOR TO CHOOSE ITS INTERIOR", game.Screen);
        // Touching the floor lists the interiors of that floor's business only, and the selection
        // frame sits at the floor's position.
        game.Do("touch Floor(Clone)");
        string screen = game.Screen;
        Assert.Contains("Interiors/Apartment/Interior1/Title: MODERN", screen);
        Assert.Contains("Interiors/Apartment/Interior1/Price: <sprite=0> 10", screen);
        Assert.DoesNotContain("Interiors/Office", screen);
        Assert.Equal(new Vector3(0, -114.5f, 0), Live("InteriorFrame")[0].transform.position);

        // The unlock costs 10 diamonds; with none, the tap goes through but opens the diamonds
        // window.
        Assert.Equal("", game.Do("tap Apartment/Interior1/Unlock"));
        Assert.Contains("[Canvas/DiamondsWindow/Close]", game.Screen);
        game.Do("tap DiamondsWindow/Close");
        game.Data.diamonds = 15;
        // With 15 diamonds the unlock leaves 5, and Apply changes the floor's sprite to the chosen
        // room.
        game.Do("tap Apartment/Interior1/Unlock");
        Assert.Contains("Canvas/HUD/Diamonds/Count: 5", game.Screen);
        game.Do("tap Apartment/Interior1/Apply");
        Assert.Equal("ApartmentRoom_1", Live("Floor(Clone)")[0].GetComponent<SpriteRenderer>().sprite.name);

        game.Do("wait 31");
        // After the restart the sprite is applied from the save, the interior shows Apply in place
        // of Unlock, and no diamonds are taken again.
        game.Restart();
        Assert.Equal("ApartmentRoom_1", Live("Floor(Clone)")[0].GetComponent<SpriteRenderer>().sprite.name);
        game.Do("tap OpenInteriors");
        game.Do("touch Floor(Clone)");
        Assert.Contains("[Canvas/Interiors/Interiors/Apartment/Interior1/Apply]", game.Screen);
        Assert.DoesNotContain("Apartment/Interior1/Unlock", game.Screen);
        Assert.Equal(5, game.Data.diamonds);

        // Another panel ends interior mode: a touch picks no floor.
        game.Do("tap OpenBusinesses");
        // Opening the businesses panel leaves interior mode, so a touch on the floor shows no
        // frame and the camera may move again.
        game.Do("touch Floor(Clone)");
        Assert.Empty(Live("InteriorFrame"));
        Assert.True(ClickDetector.Instance.canMove);
        game.Do("tap OpenInteriors"); // the tab shows its text and Close again
        Assert.Contains("Interiors/Info: TAP A FLOOR TO CHOOSE ITS INTERIOR", game.Screen);
        Assert.Contains("[Canvas/Interiors/Interiors/Close]", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void WorldPersonsCloudsAndConstructionSiteLive()
    {
        using var game = new TestGame();
        game.FinishFirstTutorial();
        // Levels 1..24 are bought from the tutorial's level 1, which gives level 25 and the second
        // floor with its person.
        game.SetMoney(1000);
        for (int i = 1; i < 25; i++)
            game.Do("tap Apartment/Upgrade");
        // The first cloud's x is kept to measure its drift over the next 20 s.
        Vector3 cloud = Live("FirstCloud0")[0].transform.position;
        game.Do("wait 20");
        // The second floor's person took the elevator up to floor 1.
        GameObject person = game.Data.persons_gameObjects[1];
        // Floors are 58 apart, so the person on floor 1 stands at −143.5 + 58 = −85.5 while the
        // first person stays at −143.5.
        Assert.Equal(-143.5f + 58, person.transform.position.y);
        Assert.Equal(-143.5f, game.Data.persons_gameObjects[0].transform.position.y);
        // The cloud drifts about 16 units a second: 20 s gives 320, within half a unit.
        Assert.InRange(Live("FirstCloud0")[0].transform.position.x - cloud.x, 16 * 20 - 0.5, 16 * 20 + 0.5);

        // Four touches leave the construction site standing and reply empty; the fifth removes it.
        for (int i = 0; i < 4; i++)
            Assert.Equal("", game.Do("touch ConstructionSite"));
        Assert.Single(Live("ConstructionSite"));
        game.Do("touch ConstructionSite");
        Assert.Empty(Live("ConstructionSite"));
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void CameraDragsWithinBoundsAndFollowsPurchases()
    {
        using var game = new TestGame();
        game.FinishFirstTutorial();
        game.Do("wait 3"); // the camera's move to the bought tower and the floor's shake are over
        // The drag goes 600 px right and 240 px up, and the camera stays at (0, −174, −10), so
        // neither way is open from there.
        game.Do("drag 300 960 900 1200"); // the finger goes right and up: the camera cannot go left
        Assert.Equal(new Vector3(0, -174, -10), CameraAt);
        // A 600 px drag to the left moves the camera right; after the wait it is inside 300..2564
        // and still at y −174.
        game.Do("drag 900 960 300 960");
        game.Do("wait 1");
        Assert.InRange(CameraAt.x, 300, 2564);
        Assert.Equal(-174, CameraAt.y);
        // Four more drags almost the screen's width go past the right bound, and the camera stops
        // at exactly 2565.
        for (int i = 0; i < 4; i++)
            game.Do("drag 1000 960 0 960");
        game.Do("wait 1");
        Assert.Equal(2565, CameraAt.x);
        // Two fingers opening across the whole screen zoom in to the closest view; closing from the
        // whole screen to half of it twice in a row, out by 200 each time.
        game.Do("pinch 500 960 580 960 0 960 1080 960");
        // Opening from 80 px apart to the full 1080 px width reaches cameraMinSize.
        Assert.Equal(ClickDetector.Instance.cameraMinSize, Camera.main.orthographicSize);
        // Each close from 1080 px to 540 px widens the view; after two closes the size is between
        // 600 and cameraMaxSize.
        game.Do("pinch 0 960 1080 960 270 960 810 960");
        game.Do("pinch 0 960 1080 960 270 960 810 960");
        Assert.InRange(Camera.main.orthographicSize, 600, ClickDetector.Instance.cameraMaxSize);

        // Buying the office moves the camera to x about 285; the ±6 allows for the new floor's
        // shake.
        game.SetMoney(100);
        game.Do("tap Office/Upgrade");
        game.Do("wait 3");
        Assert.InRange(CameraAt.x, 285 - 6, 285 + 6); // at the office, give or take the shake

        // After a pinch one finger lifts and the other moves 50 px left: the camera follows it alone.
        float before = CameraAt.x;
        // The fingers start at 400 and 700; after the pinch move one lifts and the other goes 50
        // px left, so the camera must drag right by 1..60 units and not jump.
        Vector2 left = new Vector2(400, 960), right = new Vector2(700, 960);
        Host.Fingers(new[] { left, right }, TouchPhase.Began);
        Host.Fingers(new[] { left, right + new Vector2(50, 0) }, TouchPhase.Moved);
        Host.Fingers(new[] { left }, TouchPhase.Moved);
        Host.Fingers(new[] { left - new Vector2(50, 0) }, TouchPhase.Moved);
        Host.Touch(left - new Vector2(50, 0));
        Assert.InRange(CameraAt.x - before, 1, 60);

        // The FPS label is hidden until showFPS is set; a second of waiting fills it with
        // milliseconds and frames per second.
        Assert.DoesNotContain("fps)", game.Screen);
        UI.Instance.showFPS = true;
        game.Do("wait 1");
        Assert.Matches(@"label: \d+\.\d ms \(\d+ fps\)", game.Screen);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void ResetProgressDeletesTheSaveAndTheNextStartIsNew()
    {
        using var game = new TestGame();
        game.Do("tap Apartment/Upgrade");
        game.Do("wait 31");
        game.Do("tap OpenSettings");
        // The save is Profile.bin in the test's own folder.
        string save = Path.Combine(game.Folder, "Profile.bin");
        game.Do("tap Exit"); // exit saves
        Assert.True(File.Exists(save));

        game.Do("tap OpenSettings");
        // Reset deletes the file at once, and a later exit does not write it again.
        game.Do("tap ResetProgress");
        Assert.False(File.Exists(save));
        game.Do("wait 31");
        game.Do("tap OpenSettings");
        game.Do("tap Exit");
        Assert.False(File.Exists(save));

        // The next start finds no save: 2.00 in the purse, the apartment at level 0, no floors,
        // and the first tutorial.
        game.Restart();
        Assert.False(File.Exists(save));
        string screen = game.Screen;
        Assert.Contains("Canvas/HUD/Money: <sprite=2> 2.00", screen);
        Assert.Contains("Apartment/Level: 0", screen);
        Assert.Contains("TutorialWindow0(Clone)/Tutorial/Text:", screen);
        Assert.Empty(Live("Floor(Clone)"));
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void SaveStoreKeepsTheLastValueOfAKeyThroughTheDisk()
    {
        using var game = new TestGame();
        // Both writes use the key C1E10; after the disk round trip the later value, 1, is the one
        // read back.
        SaveSystem.SetInt("C1E10", 0);
        SaveSystem.SetInt("C1E10", 1); // "C1E"+10, then "C1E1"+0
        // The "R" format writes a double that parses back to the same value, so 0.1 + 0.2 comes
        // back unchanged through LoadDouble.
        SaveSystem.SetString("CA", (0.1 + 0.2).ToString("R"));
        SaveSystem.SaveToDisk();
        // Initialize gets the saved file's name after SaveToDisk has written it, and the reads
        // below follow.
        SaveSystem.Initialize("Profile.bin");
        Assert.Equal(1, SaveSystem.GetInt("C1E10"));
        Assert.Equal(0.1 + 0.2, SavingScript.Instance.LoadDouble("CA"));
        // A missing key returns the default it is given, 5.
        Assert.Equal(5, SaveSystem.GetInt("missing", 5));
        Assert.Equal("", SaveSystem.GetString("missing"));
    }

    [Fact]
    public void NumbersShowWithSuffixesAndSurviveInfinity()
    {
        using var game = new TestGame();
        UI ui = UI.Instance;
        // Below 1000 the value shows as it is, with two decimals only when asked; 999.6 rounds up
        // to 1K.
        Assert.Equal("999", ui.IntegerSystem(999));
        Assert.Equal("999.40", ui.IntegerSystem(999.4, true));
        Assert.Equal("1K", ui.IntegerSystem(999.6));
        // 1234 shows as 1.23K, and without decimals 12345 is 12K.
        Assert.Equal("1.23K", ui.IntegerSystem(1234, true));
        Assert.Equal("12K", ui.IntegerSystem(12345, false));
        // 999999 rounds into the next suffix, 1.00M and not 1000.00K, and 1e15 already uses the
        // two-letter aa.
        Assert.Equal("1.00M", ui.IntegerSystem(999999, true));
        Assert.Equal("1.00aa", ui.IntegerSystem(1e15, true));
        // Even 1e300 and double.MaxValue keep two decimals and a two-letter suffix.
        Assert.Matches(@"^\d+\.\d\d[a-z]{2}$", ui.IntegerSystem(1e300, true));
        Assert.Matches(@"^\d+\.\d\d[a-z]{2}$", ui.IntegerSystem(double.MaxValue, true));

        // An infinite purse prints as Infinity in the HUD, and NaN comes back as NaN.
        game.Data.money = double.PositiveInfinity;
        game.Data.UpdateMoneyText();
        Assert.Contains("Canvas/HUD/Money: <sprite=2> Infinity", game.Screen);
        Assert.Equal("NaN", ui.IntegerSystem(double.NaN));
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void FloorsAndRoofStackAtTheTowerAndTheShakeReturnsTheCamera()
    {
        using var game = new TestGame();
        Vector3 camera = CameraAt;
        game.Do("tap Apartment/Upgrade");
        // The first floor lands at y −114.5, and its roof 58 higher at −56.5.
        Assert.Equal(new Vector3(0, -114.5f, 0), Live("Floor(Clone)")[0].transform.position);
        GameObject roof = Live("Roof(Clone)")[0];
        Assert.Equal(new Vector3(0, -56.5f, 0), roof.transform.position);
        // 0.6 s after the buy the camera is off its spot from the shake; one more second brings it
        // back within 0.001.
        game.Do("wait 0.6");
        Assert.NotEqual(camera, CameraAt); // shaking after the floor landed
        game.Do("wait 1");
        Assert.True(Vector3.Distance(camera, CameraAt) < 1e-3f);

        // At prestige 2 the next floor comes at level 50, not 25; the roof climbs on top of it.
        game.Data.prestigeLvl = 2;
        // At prestigeLvl 2, levels 2..25 add no floor; the taps up to level 50 add the second
        // floor, which takes the roof's old spot at −56.5.
        game.SetMoney(1e6);
        for (int i = 1; i < 25; i++)
            game.Do("tap Apartment/Upgrade");
        Assert.Single(Live("Floor(Clone)"));
        for (int i = 25; i < 50; i++)
            game.Do("tap Apartment/Upgrade");
        Assert.Equal(2, Live("Floor(Clone)").Length);
        Assert.Contains(Live("Floor(Clone)"), f => f.transform.position == new Vector3(0, -56.5f, 0));
        game.Do("wait 2");
        // After 2 s the same roof object has risen 58 to 1.5, on top of the new floor.
        Assert.Equal(new Vector3(0, 1.5f, 0), roof.transform.position);
        Assert.Empty(Engine.LoggedExceptions);
    }

    [Fact]
    public void MapDragsWhileOpenAndBackTwiceQuits()
    {
        using var game = new TestGame();
        game.Do("tap Map");
        GameObject cities = Live("Cities")[0];
        // A drag of (100, 100) px moves Cities by the same amount, keeping z at −10.
        game.Do("drag 500 900 600 1000");
        Assert.Equal(new Vector3(100, 100, -10), cities.transform.position);
        game.Do("drag 500 900 550 900"); // a second drag moves on from there
        Assert.Equal(new Vector3(150, 100, -10), cities.transform.position);
        // A drag of (1000, −1800) from (150, 100) is held at the bound, leaving Cities at (300,
        // −600).
        game.Do("drag 500 900 1500 -900");
        Assert.Equal(new Vector3(300, -600, -10), cities.transform.position);
        game.Do("tap Map/Close");

        game.Do("wait 3");
        // The first escape does not quit, nor does a second one 2.5 s later; a third one second
        // after that does, so two presses must come close together.
        game.Do("key escape");
        Assert.False(Engine.HasQuit);
        game.Do("wait 2.5");
        game.Do("key escape");
        Assert.False(Engine.HasQuit);
        game.Do("wait 1");
        game.Do("key escape");
        Assert.True(Engine.HasQuit);
    }
}
