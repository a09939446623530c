// The game's one scene, in code: what Unity's scene and prefabs would hold. Build() makes the
// objects in the order their scripts must wake (it plays the part of Unity's script execution
// order); the parts in the other GameScene.*.cs files fill each area. Art and sound are blanks.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static partial class GameScene
{
    // Shared between the parts.
    static GameObject managers, canvas, hud, world;
    static DataContainer dataC;
    static SavingScript saving;
    static UI ui;
    static QuestSystem quests;
    static SoundController sound;
    static ClickDetector clickDetector;
    static MainMenu mainMenu;
    static readonly ProgressionScript[] businesses = new ProgressionScript[10];
    static readonly ProgressionUIPanel[] businessPanels = new ProgressionUIPanel[10];
    static Upgradescontroller upgrades;
    static StaffPanelController staff;
    static BonusesPanelController bonuses;
    static StorePanelController store;
    static MyADManager ads;
    static PrestigeSystem prestige;
    static Tutorials tutorials;

    // Made by the parts, handed to UI by the HUD part.
    static GameObject mapPanel, achievementsWindow, dailyRewardsWindow, tvAdWindow;
    static NewPurchaseDiamondsWindow diamondsWindow;
    static GameObject prestigeWindowPrefab, rateWindowPrefab, messageWindowPrefab, specialOfferWindowPrefab,
        businessTimeWindowPrefab, ufoPrefab;

    // The bottom-bar panels. They all stay active (their controllers save and load); UI shows one
    // at a time through its CanvasGroup.
    static GameObject panelBusinesses, panelUpgrades, panelInteriors, panelStaff, panelBonuses, panelStore, panelSettings;

    public static readonly string[] BusinessNames =
        { "Apartment", "Office", "PizzaRestaurant", "Cafe", "Pub", "ElectronicsStore", "CandyStore", "ClothingStore", "Arcade", "Bank" };
    static readonly string[] BusinessTerms =
        { "APARTMENT", "OFFICE", "PIZZA RESTAURANT", "CAFE", "PUB", "ELECTRONICS STORE", "CANDY STORE", "CLOTHING STORE", "ARCADE", "BANK" };

    public static void Build()
    {
        managers = Obj("Managers");
        Obj("SaveSystem", managers).AddComponent<SaveSystemSetup>();
        saving = Obj("Saving", managers).AddComponent<SavingScript>();
        dataC = Obj("Data", managers).AddComponent<DataContainer>();
        canvas = Ui("Canvas", null);
        ui = canvas.AddComponent<UI>();
        quests = Obj("Quests", managers).AddComponent<QuestSystem>();
        Obj("PlatformAchievements", managers).AddComponent<SystemAchievementsManager>();
        sound = Obj("Sound", managers).AddComponent<SoundController>();
        Obj("Notifications", managers).AddComponent<Notifications>();
        world = Obj("World");

        panelBusinesses = Panel("Businesses", true);
        panelUpgrades = Panel("Upgrades", false);
        panelInteriors = Panel("Interiors", false);
        panelStaff = Panel("Staff", false);
        panelBonuses = Panel("Bonuses", false);
        panelStore = Panel("Store", false);
        panelSettings = Panel("Settings", false);
        hud = Ui("HUD", canvas);

        BuildBusinesses();
        BuildCamera();
        BuildPanelControllers();
        BuildStoreManagers();
        BuildWorld();
        BuildMap();
        BuildInteriors();
        BuildPanels();
        BuildStore();
        BuildSettings();
        BuildHud();

        foreach (GameObject o in Engine.Objects.Where(o => o.transform.parent == null).ToList())
            FillBlanks(o);
    }

    static GameObject Panel(string name, bool shown)
    {
        GameObject panel = Ui(name, canvas);
        CanvasGroup group = panel.AddComponent<CanvasGroup>();
        group.alpha = shown ? 1 : 0;
        group.blocksRaycasts = group.interactable = shown;
        return panel;
    }
}
