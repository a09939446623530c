// The panels part of the scene: upgrades, staff, bonuses, achievements, daily rewards, tutorials
// and quests.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class GameScene
{
    /// <summary>
    /// Adds the upgrades, staff and bonuses controllers to their panels. Each builder also assigns
    /// the matching static field (upgrades, staff, bonuses).
    /// </summary>
    static void BuildPanelControllers()
    {
        PanelsPart.BuildUpgradesController();
        PanelsPart.BuildStaffController();
        PanelsPart.BuildBonusesController();
    }

    /// <summary>
    /// BuildHud depends on the first two steps: it looks up the achievements controller and
    /// dereferences dailyRewardsWindow.
    /// </summary>
    static void BuildPanels()
    {
        PanelsPart.BuildAchievementsWindow();
        PanelsPart.BuildDailyRewardsWindow();
        PanelsPart.BuildTutorials();
        PanelsPart.BuildQuests();
    }

    // The part's helpers and data, kept apart from the other parts' names.
    static class PanelsPart
    {
        static readonly string[] EmployeeNames =
        {
            "Anna", "Ben", "Clara", "David", "Emma", "Frank", "Grace", "Henry", "Ivy", "Jack",
            "Kate", "Leo", "Mia", "Noah", "Olivia", "Paul", "Quinn", "Rosa", "Sam", "Tina"
        };

        // ---- Upgrades ----

        internal static void BuildUpgradesController()
        {
            upgrades = panelUpgrades.AddComponent<Upgradescontroller>();
            upgrades.text_diamonds = Text("Diamonds", panelUpgrades);
            upgrades.contentParent = Ui("List", panelUpgrades).GetComponent<RectTransform>();
            upgrades.yOffset = 200;
            upgrades.b0yOffset = 100;
            // The upgrade list below reads icons[i] for i = 0..9, so Sprites must return at least
            // ten. Its start price is 1000 × 30^i as a double: business 0 costs 1000, business 2
            // costs 900000, business 9 costs about 1.97e16.
            Sprite[] icons = Sprites("UpgradeIcon", 10);
            // One upgrade per business, BANK's (9) doubles every business; price x8 a level.
            upgrades.upgradesData = Enumerable.Range(0, 10).Select(i => new Upgradescontroller.Upgrade
            {
                objectToUpgradeNumber = i,
                title = "UPGRADE_TITLE_" + i,
                description = "UPGRADE_DESCRIPTION_" + i,
                startPrice = 1000 * System.Math.Pow(30, i),
                multiplier = 8,
                global = i == 9,
                icon = icons[i],
            }).ToArray();
            // Levels and timers start at zero for all ten upgrades and line up with upgradesData
            // by index.
            upgrades.upgradeLvls = Enumerable.Repeat(0, 10).ToList();
            upgrades.actualUpgradeTimes = Enumerable.Repeat(0f, 10).ToList();
            upgrades.upgradePanelPrefab = UpgradeRowPrefab();
        }

        /// <summary>
        /// Builds one upgrade row as a template: icon, texts, a timer slider, an Upgrade button
        /// carrying the price text, a hidden FinishNow button and a lock object.
        /// </summary>
        static GameObject UpgradeRowPrefab()
        {
            GameObject root = Ui("UpgradeRow", null);
            UpgradesPanel row = root.AddComponent<UpgradesPanel>();
            row.image_icon = Ui<Image>("Icon", root);
            row.text_title = Text("Title", root);
            row.text_description = Text("Description", root);
            row.text_lvl = Text("Level", root);
            row.text_time = Text("Time", root);
            row.slider_time = Ui<Slider>("Timer", root);
            row.button_upgrade = Button("Upgrade", root, row, "UpgradeClicked").gameObject;
            row.text_price = Text("Price", row.button_upgrade);
            row.button_finish = Button("FinishNow", root, row, "FinishClicked", active: false).gameObject;
            row.lock_image = Ui("Lock", root);
            return Prefab(root);
        }

        // ---- Staff ----

        internal static void BuildStaffController()
        {
            staff = panelStaff.AddComponent<StaffPanelController>();
            staff.names = EmployeeNames.ToList();
            // Ten face sprites.
            staff.faces = Sprites("Face", 10).ToList();
            // Profit type keys (income x, levels +, speed x); [3] is "no profit" (amount 1).
            staff.profitsTypes = new List<string> { "PROFIT INCOME", "PROFIT LEVELS", "PROFIT SPEED", "" };
            // Display terms and business objects in the same order, so index i names and points to
            // the same business.
            staff.buildingTypes = BusinessTerms.ToList();
            staff.buildings = businesses.ToList();
            staff.hud = hud;

            staff.text_diamonds = Text("Diamonds", panelStaff);
            // The three hire buttons call BuyChef with 0, 1 or 2. Only buttons 0 and 2 keep their
            // price text on the controller. Button 1's price is fixed text: TextMeshPro sprite 0
            // followed by 100.
            Button hireMoney = Button("HireMoney", panelStaff, staff, "BuyChef", 0);
            staff.text_price = Text("Price", hireMoney.gameObject);
            Button hireBasic = Button("HireBasic", panelStaff, staff, "BuyChef", 1);
            Text("Price", hireBasic.gameObject, "<sprite=0> 100");
            Button hireAdvanced = Button("HireAdvanced", panelStaff, staff, "BuyChef", 2);
            staff.text_price_2 = Text("Price", hireAdvanced.gameObject);

            // One row per business. Clicking it calls AssignStaff with the business index, and its
            // StaffPanelButtonsController gets that index as buildingType.
            for (int i = 0; i < 10; i++)
            {
                Button rowButton = Button(BusinessNames[i], panelStaff, staff, "AssignStaff", i);
                StaffPanelButtonsController row = rowButton.gameObject.AddComponent<StaffPanelButtonsController>();
                row.buildingType = i;
                // Each slot adds one entry to each of four lists in the same order, so index k in
                // lockTexts, icons_locked, icons_unlocked and faceIconsImages all belong to slot
                // k+1. The face starts hidden. The lock text is also stored in text_lock_1..3 by
                // k.
                for (int k = 0; k < 3; k++)
                {
                    GameObject slot = Ui("Slot" + (k + 1), rowButton.gameObject);
                    TextMeshProUGUI lockText = Text("Lock", slot);
                    row.lockTexts.Add(lockText.gameObject);
                    row.icons_locked.Add(Ui("Locked", slot));
                    row.icons_unlocked.Add(Ui("Open", slot));
                    row.faceIconsImages.Add(Ui<Image>("Face", slot, false));
                    if (k == 0) row.text_lock_1 = lockText;
                    else if (k == 1) row.text_lock_2 = lockText;
                    else row.text_lock_3 = lockText;
                }
                row.text_description = Text("Description", rowButton.gameObject);
            }

            // The cover over the staff panel carries a fixed, readable label naming the level that
            // unlocks it.
            staff.lock_image = Cover(Ui("Lock", panelStaff));
            Label("Text", staff.lock_image, "CLOTHING STORE LVL 5");
            staff.newEmployeeWindow_prefab = NewEmployeeWindowPrefab();
            staff.assignEmployee_prefab = AssignEmployeeWindowPrefab();
        }

        /// <summary>
        /// Returns the Image components of Star1..Star5 in order, all under one Stars container.
        /// </summary>
        static List<Image> Stars(GameObject parent)
        {
            GameObject stars = Ui("Stars", parent);
            return Enumerable.Range(1, 5).Select(s => Ui<Image>("Star" + s, stars)).ToList();
        }

        /// <summary>
        /// A template window showing one new employee: face, name, business, five stars, three
        /// profit lines, and an OK button that calls ExitWindow.
        /// </summary>
        static GameObject NewEmployeeWindowPrefab()
        {
            GameObject root = Ui("NewEmployeeWindow", null);
            NewEmployeeWindow window = root.AddComponent<NewEmployeeWindow>();
            GameObject box = Ui("NewEmployee", root);
            window.icon = Ui<Image>("Face", box);
            window.text_name = Text("Name", box);
            window.text_buildingType = Text("Business", box);
            window.stars = Stars(box);
            window.text_profit_1 = Text("Profit1", box);
            window.text_profit_2 = Text("Profit2", box);
            window.text_profit_3 = Text("Profit3", box);
            Button("OK", box, window, "ExitWindow");
            return Prefab(root);
        }

        /// <summary>
        /// Builds the assign window: three slot status strips, three staff cards and three empty
        /// placeholders, plus a list area for employee rows.
        /// </summary>
        static GameObject AssignEmployeeWindowPrefab()
        {
            GameObject root = Ui("AssignEmployeeWindow", null);
            AssignEmployeeWindow window = root.AddComponent<AssignEmployeeWindow>();
            GameObject box = Ui("StaffWindow", root);
            window.text_title = Text("Title", box);
            // Collected during the loop so the three numbered slot fields and the three
            // placeholder fields can each be assigned in one tuple after it.
            var slots = new GameObject[3];
            var empty = new GameObject[3];
            for (int k = 0; k < 3; k++)
            {
                GameObject status = Ui("Slot" + (k + 1) + "Status", box);
                window.texts_lock.Add(Text("Lock", status));
                window.icons_locked.Add(Ui("Locked", status));
                window.icons_unlocked.Add(Ui("Open", status));
                window.faceIconsImages.Add(Ui<Image>("Face", status, false));

                slots[k] = Ui("Slot" + (k + 1), box);
                StaffStatsSlot card = slots[k].AddComponent<StaffStatsSlot>();
                card.icon = Ui<Image>("Face", slots[k]);
                card.text_name = Text("Name", slots[k]);
                card.text_buildingType = Text("Business", slots[k]);
                card.stars = Stars(slots[k]);
                card.text_profit_1 = Text("Profit1", slots[k]);
                card.text_profit_2 = Text("Profit2", slots[k]);
                card.text_profit_3 = Text("Profit3", slots[k]);
                // Each card's Unassign button passes its slot index k and starts hidden.
                window.buttons_unassign.Add(Button("Unassign", slots[k], window, "UnAssign", k, active: false).gameObject);
                empty[k] = Ui("Slot" + (k + 1) + "Empty", box);
            }
            (window.slot_1, window.slot_2, window.slot_3) = (slots[0], slots[1], slots[2]);
            (window.slot_1_noAssigned, window.slot_2_noAssigned, window.slot_3_noAssigned) = (empty[0], empty[1], empty[2]);
            window.contentParent = Ui("Employees", box).GetComponent<RectTransform>();
            window.ePanels_Offset_0y = 164;
            window.ePanel_Offset_b0y = -82;
            window.employeePanel_prefab = EmployeeRowPrefab();
            Button("Close", box, window, "ExitWindow");
            return Prefab(root);
        }

        /// <summary>
        /// An employee row in the assign window's list; clicking anywhere on it calls Assign on its
        /// StaffSelectPanel.
        /// </summary>
        static GameObject EmployeeRowPrefab()
        {
            GameObject root = Ui("Employee", null);
            StaffSelectPanel row = root.AddComponent<StaffSelectPanel>();
            // Gives the row a Graphic the UI raycaster can hit over the whole row, so the Button
            // that OnClick adds next receives clicks. It is also kept as the row's background.
            row.background = root.AddComponent<Image>();
            OnClick(root, row, "Assign");
            row.icon = Ui<Image>("Face", root);
            row.text_name = Text("Name", root);
            row.text_buildingType = Text("Business", root);
            row.stars = Stars(root);
            row.text_profit_1 = Text("Profit1", root);
            row.text_profit_2 = Text("Profit2", root);
            row.text_profit_3 = Text("Profit3", root);
            return Prefab(root);
        }

        // A Button on an existing object.
        static Button OnClick(GameObject o, Object target, string method, object argument = null)
        {
            Button b = o.AddComponent<Button>();
            Wire(b, target, method, argument);
            return b;
        }

        // ---- Bonuses ----

        internal static void BuildBonusesController()
        {
            // One Bonus per business term, each starting with three zero values, one for each of
            // the three bars every row gets below.
            bonuses = panelBonuses.AddComponent<BonusesPanelController>();
            bonuses.bonuses = BusinessTerms.Select(k => new BonusesPanelController.Bonus
            {
                buildingName = k,
                bonus_value = new List<int> { 0, 0, 0 },
            }).ToArray();
            bonuses.buildings = businesses.ToList();
            bonuses.hud = hud;
            bonuses.text_diamonds = Text("Diamonds", panelBonuses);
            // BuyBox gets 0 or 1. The basic box's price is fixed text (sprite 0 then 50); only the
            // golden box's price text is kept on the controller.
            Button basic = Button("BasicBox", panelBonuses, bonuses, "BuyBox", 0);
            Text("Price", basic.gameObject, "<sprite=0> 50");
            Button golden = Button("GoldenBox", panelBonuses, bonuses, "BuyBox", 1);
            bonuses.text_price_2 = Text("Price", golden.gameObject);

            for (int i = 0; i < 10; i++)
            {
                // One row per business, named from BusinessNames[i], with bonusNumber i, three
                // bars and a description.
                BonusPanelButtonsController row = Ui<BonusPanelButtonsController>(BusinessNames[i], panelBonuses);
                row.bonusNumber = i;
                row.slider_bonus_1 = Bar("Bar1", row.gameObject);
                row.slider_bonus_2 = Bar("Bar2", row.gameObject);
                row.slider_bonus_3 = Bar("Bar3", row.gameObject);
                row.text_description = Text("Description", row.gameObject);
            }

            bonuses.lock_image = Cover(Ui("Lock", panelBonuses));
            Label("Text", bonuses.lock_image, "ARCADE LVL 5");
            bonuses.newBonusWindow_prefab = NewBonusWindowPrefab();
        }

        /// <summary>
        /// Every bonus bar runs from 0 to 30, so a value of 15 shows half full. Both the panel rows
        /// and NewBonusWindow use it.
        /// </summary>
        static Slider Bar(string name, GameObject parent)
        {
            Slider s = Ui<Slider>(name, parent);
            s.minValue = 0;
            s.maxValue = 30;
            return s;
        }

        static GameObject NewBonusWindowPrefab()
        {
            GameObject root = Ui("NewBonusWindow", null);
            NewBonusWindow window = root.AddComponent<NewBonusWindow>();
            // Ten business sprites.
            window.sprite_buildings = Sprites("Business", 10).ToList();
            GameObject box = Ui("BonusWindow", root);
            window.icon_building = Ui<Image>("Icon", box).gameObject;
            window.text_buildiingType = Text("Business", box);
            window.text_lvl = Text("Level", box);
            window.text_multiplier = Text("Speed", box);
            GameObject bars = Ui("Bars", box);
            // Bar1..Bar3 in order, followed by a hidden flash object in the same container.
            window.sliders = new List<Slider> { Bar("Bar1", bars), Bar("Bar2", bars), Bar("Bar3", bars) };
            window.slider_white = Ui("Flash", bars, false);
            Button("Close", box, window, "ExitWindow");
            return Prefab(root);
        }

        // ---- Achievements ----

        internal static void BuildAchievementsWindow()
        {
            // The controller stays active (UI asks it for its dots at the start); the window shows and hides.
            achievementsWindow = Ui("Achievements", canvas, false);
            // The controller sits on its own object under managers, not on the window, so hiding
            // the window does not hide the controller. BuildHud finds it with FindObjectOfType.
            AchievementsWindow window = Obj("Achievements", managers).AddComponent<AchievementsWindow>();
            window.window_achievements = achievementsWindow;
            window.text_amount = Text("Amount", achievementsWindow);
            window.text_level = Text("Tier", achievementsWindow);

            GameObject tracks = Ui("Tracks", achievementsWindow);
            // Eleven toggles: indexes 0..9 are the businesses and index 10 covers all of them.
            // Each passes its index to ChooseBuilding. Only the first starts pressed. toggles and
            // notificationDots stay parallel by index.
            for (int i = 0; i < 11; i++)
            {
                GameObject toggle = Ui(i < 10 ? BusinessNames[i] : "AllBusinesses", tracks);
                // The Image gives the toggle a raycast target for the Button that OnClick adds
                // next.
                toggle.AddComponent<Image>();
                OnClick(toggle, window, "ChooseBuilding", i);
                TogglePressController press = toggle.AddComponent<TogglePressController>();
                press.pressed = i == 0;
                press.child = Ui<Image>("Icon", toggle).gameObject;
                window.toggles.Add(toggle);
                window.notificationDots.Add(Ui("Dot", toggle, false));
            }

            GameObject medals = Ui("Medals", achievementsWindow);
            // Fifty-five medals, Medal1..Medal55; each passes its zero-based index to
            // ChooseAchievement.
            for (int i = 0; i < 55; i++)
            {
                Image medal = Ui<Image>("Medal" + (i + 1), medals);
                OnClick(medal.gameObject, window, "ChooseAchievement", i);
                window.medals.Add(medal);
            }
            // Created after the medal loop, so it is the last child of Medals.
            window.medalFrame = Ui("Frame", medals);

            window.button_claim = Button("Claim", achievementsWindow, window, "ClaimDiamonds");
            // The reward shown on the Claim button is fixed text: sprite 0 followed by 5.
            Text("Reward", window.button_claim.gameObject, "<sprite=0> 5");
            window.panel_completed = Ui("Completed", achievementsWindow, false);
            // If no SystemAchievementsManager exists in the scene, FindObjectOfType returns null
            // and that is what the button is wired to.
            Button("PlatformAchievements", achievementsWindow, Object.FindObjectOfType<SystemAchievementsManager>(), "OpenAchievemenUI");
            Button("Close", achievementsWindow, window, "ExitWindow");
        }

        // ---- Daily rewards ----

        // The week's rewards (type, amount), day 1..7.
        static readonly (string type, int amount)[] DailyRewards =
            { ("diamond", 5), ("ticket", 1), ("diamond", 10), ("bonus", 1), ("ticket", 3), ("diamond", 20), ("employee", 1) };

        /// <summary>
        /// The controller sits on the window object itself. Its dayPanels list ends up with eight
        /// entries: days 1..7 under Days, then a streak entry with day 8, type "over7d" and reward
        /// 5 under the hidden Over7Days object.
        /// </summary>
        internal static void BuildDailyRewardsWindow()
        {
            dailyRewardsWindow = Ui("DailyRewards", canvas, false);
            NewDailyRewardsWIndow window = dailyRewardsWindow.AddComponent<NewDailyRewardsWIndow>();
            window.window = Ui("Days", dailyRewardsWindow);
            window.d7window = Ui("Over7Days", dailyRewardsWindow, false);
            for (int d = 1; d <= 7; d++)
                window.dayPanels.Add(DayPanel("Day" + d, window.window, d, DailyRewards[d - 1].type, DailyRewards[d - 1].amount));
            window.dayPanels.Add(DayPanel("Streak", window.d7window, 8, "over7d", 5));
            Button("Close", dailyRewardsWindow, window, "Exit");
        }

        /// <summary>
        /// A clickable day card: the Image makes it hittable, and a click calls Claim. Open shows;
        /// Collected and Lock start hidden.
        /// </summary>
        static GameObject DayPanel(string name, GameObject parent, int day, string type, int reward)
        {
            GameObject o = Ui(name, parent);
            NewDayPanel panel = o.AddComponent<NewDayPanel>();
            o.AddComponent<Image>();
            OnClick(o, panel, "Claim");
            panel.day = day;
            panel.rewardType = type;
            panel.reward = reward;
            panel.text_days = Text("Day", o);
            panel.text_reward = Text("Reward", o);
            panel.text_claim = Text("Claim", o);
            panel.childActive = Ui("Open", o);
            panel.childInactive = Ui("Collected", o, false);
            panel.imglock = Ui("Lock", o, false);
            return o;
        }

        // ---- Tutorials ----

        // Steps per tutorial window: 0 first game, 1 upgrades, 2 staff, 3 ALL level, 4 bonuses,
        // 5 prestige, 6 drag panel. Window 0 waits for a tap at steps 0 and 3, window 5 at 2 and 4.
        static readonly int[] TutorialSteps = { 6, 3, 3, 2, 2, 6, 2 };

        internal static void BuildTutorials()
        {
            tutorials = Obj("Tutorials", managers).AddComponent<Tutorials>();
            tutorials.canvas = canvas;
            tutorials.tutorialsON = true;

            for (int n = 0; n < 7; n++)
            {
                int steps = TutorialSteps[n];
                // Every list built for a window has exactly steps entries, with the dialogue
                // strings left empty.
                var dialogues = Enumerable.Repeat("", steps).ToList();
                // Dialogue boxes alternate by step: step 0 at y 300, step 1 at -300, step 2 at
                // 300, and so on.
                var boxes = Enumerable.Range(0, steps).Select(i => new Vector2(0, i % 2 == 0 ? 300 : -300)).ToList();
                var points = Enumerable.Repeat(Vector2.zero, steps).ToList();
                var sizes = Enumerable.Repeat(new Vector2(300, 120), steps).ToList();
                // No UI object to highlight: each step's mask sits on its world point.
                var targets = Enumerable.Repeat<GameObject>(null, steps).ToList();
                // Field names are built as strings. Window 0 uses the base names. For n = 3 they
                // become dialogues_3, dialogBox_3_positions, mask_3_positions, mask_3_sizes,
                // maskPositions_go_3 and prefab_tutorialWindow_3.
                string suffix = n == 0 ? "" : "_" + n;
                Set(tutorials, "dialogues" + suffix, dialogues);
                Set(tutorials, n == 0 ? "dialogBox_positions" : "dialogBox_" + n + "_positions", boxes);
                Set(tutorials, n == 0 ? "mask_positions" : "mask_" + n + "_positions", points);
                Set(tutorials, n == 0 ? "mask_sizes" : "mask_" + n + "_sizes", sizes);
                Set(tutorials, n == 0 ? "maskPositions_go" : "maskPositions_go_" + n, targets);
                Set(tutorials, "prefab_tutorialWindow" + suffix, TutorialWindowPrefab(n));
            }
        }

        static GameObject TutorialWindowPrefab(int n)
        {
            GameObject root = Ui("TutorialWindow" + n, null);
            NewTutorialWindow window = root.AddComponent<NewTutorialWindow>();
            window.numberOfWindow = n;
            // The tap steps fall inside their windows' step counts: 0 and 3 are below window 0's
            // six steps, and 2 and 4 are below window 5's six.
            window.waitForInputNumbers = n == 0 ? new List<int> { 0, 3 } : n == 5 ? new List<int> { 2, 4 } : new List<int>();
            window.mask = Ui("Mask", root);
            window.frame = Ui("Frame", root);
            window.dialogBox = Ui("Tutorial", root);
            window.text_dialogue = Text("Text", window.dialogBox);
            window.buttonOK = Button("OK", window.dialogBox, window, "ChangeWindow").gameObject;
            // SetHand shows and moves the hand on window 0's tap steps only.
            window.hand = Ui("Hand", root, false);
            return Prefab(root);
        }

        // ---- Quests ----

        // The quests, in order (the quest button shows from apartment lvl 50).
        static readonly (bool hires, int building, int target, double diamonds)[] QuestList =
        {
            (false, 0, 75, 10), (false, 1, 60, 10), (true, 0, 3, 15), (false, 2, 50, 15),
            (false, 0, 100, 20), (false, 3, 50, 20), (true, 0, 5, 25), (false, 4, 50, 25),
            (false, 5, 50, 30), (true, 0, 10, 30), (false, 6, 50, 35), (false, 7, 50, 40),
            (false, 8, 50, 45), (false, 9, 50, 50),
        };

        internal static void BuildQuests()
        {
            quests.quests = QuestList.Select(q => new QuestSystem.Quest
            {
                hires = q.hires,
                buildingNumber = q.building,
                target = q.target,
                diamonds = q.diamonds,
            }).ToArray();
            // The quest panel sits under canvas and starts hidden. quests must already be assigned
            // before this runs, and BuildHud also writes to it.
            quests.questPanel = Ui("Quest", canvas, false);
            quests.text_quest = Text("Text", quests.questPanel);
            Button("Close", quests.questPanel, quests, "CloseQuestPanel");
        }
    }
}
