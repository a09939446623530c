// The world part of the scene: the ten businesses, the camera, the towers' prefabs, persons,
// clouds, the construction site, the map with the prestige windows, and the interiors.
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class GameScene
{
    // The economy. (start price, income per level per cycle, cycle seconds, price growth)
    static readonly (double price, double income, int seconds, float growth)[] Economy =
    {
        (2, 1, 2, 1.08f),
        (60, 40, 4, 1.15f),
        (750, 420, 8, 1.14f),
        (9000, 3600, 16, 1.13f),
        (110000, 42000, 32, 1.12f),
        (1.3e6, 5e5, 64, 1.11f),
        (1.6e7, 6e6, 160, 1.10f),
        (2e8, 7.5e7, 480, 1.09f),
        (2.5e9, 9e8, 1440, 1.08f),
        (3e10, 1.1e10, 4320, 1.07f),
    };

    // The map's cities, in prestige order (city n covers prestige levels 5n-4..5n).
    static readonly (string city, string country)[] Cities =
    {
        ("NEW YORK", "USA"), ("LONDON", "UNITED KINGDOM"), ("PARIS", "FRANCE"), ("BERLIN", "GERMANY"),
        ("WARSAW", "POLAND"), ("ROME", "ITALY"), ("MADRID", "SPAIN"), ("STOCKHOLM", "SWEDEN"),
        ("DUBAI", "UNITED ARAB EMIRATES"), ("MUMBAI", "INDIA"), ("SHANGHAI", "CHINA"), ("TOKYO", "JAPAN"),
        ("SYDNEY", "AUSTRALIA"), ("RIO DE JANEIRO", "BRAZIL"),
    };

    // Three interiors a business besides the plain room 0, priced in diamonds.
    static readonly (string title, int price)[] InteriorStyles = { ("MODERN", 10), ("CLASSIC", 25), ("LUXURY", 50) };

    /// <summary>
    /// Creates the ten businesses as children of world, 285 units apart on x, so business 0 stands
    /// at 0 and business 9 at 2565. Each one's objectNumber and objectIDN hold its index.
    /// BuildWorld later copies the filled array into dataC.buildings.
    /// </summary>
    static void BuildBusinesses()
    {
        for (int i = 0; i < 10; i++)
        {
            ProgressionScript business = Obj(BusinessNames[i], world, x: 285 * i).AddComponent<ProgressionScript>();
            business.objectNumber = business.objectIDN = i;
            businesses[i] = business;
        }
    }

    /// <summary>
    /// Puts the camera and its controllers on one object. The starting y of -174 is the same value
    /// given to cameraOffsetDOWN below. The orthographic size of 540 is half the view's height in
    /// world units.
    /// </summary>
    static void BuildCamera()
    {
        GameObject camera = Obj("MainCamera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, -174, -10);
        camera.AddComponent<Camera>().orthographicSize = 540;
        clickDetector = camera.AddComponent<ClickDetector>();
        clickDetector.cameraOffsetUP = -114;
        clickDetector.cameraOffsetDOWN = -174;
        clickDetector.cameraOffsetLEFT = 0;
        // 2565 is 285 * 9, the x of the last business from BuildBusinesses.
        clickDetector.cameraOffsetRIGHT = 2565;
        clickDetector.smoothSpeed = 5;
        clickDetector.SmoothTime = 0.5f;
        clickDetector.canMove = true;
        clickDetector.orthoZoomSpeed = 400; // a pinch across half the screen: 200 of the camera's 274..640
        camera.AddComponent<CameraShake>();
        mainMenu = camera.AddComponent<MainMenu>();
    }

    /// <summary>
    /// Fills DataContainer with one Parameters entry per Economy row, in business order. Row 0
    /// gives the first business a start price of 2, an income of 1, a 2-second cycle and a 1.08
    /// price growth. It then makes the world objects, the prefabs and the sound sources.
    /// </summary>
    static void BuildWorld()
    {
        dataC.parameters = Economy.Select(e => new DataContainer.Parameters
        {
            upgradeStartPrice = e.price, incomeConstance = e.income, startProductionTime = e.seconds, upgradePriceMultiplier = e.growth,
        }).ToArray();
        // Prestige 10 (the first target) at about 4.9e6 money earned in all.
        dataC.prestige_int_1 = dataC.target_prestige_int_1 = 10;
        dataC.prestige_int_2 = dataC.target_prestige_int_2 = 16;
        // The progress lists start with every entry 0: 7 tutorial numbers, 8 day panels and 12
        // tutorial flags.
        dataC.tutorial_numbers = Zeros(7);
        dataC.newDayPanelsCollected = Zeros(8);
        dataC.tutorials_0_completed = Zeros(12);
        // Needs BuildBusinesses to have run first, or the list holds ten nulls.
        dataC.buildings = businesses.ToList();
        // Each business gets InteriorStyles.Length + 1 = 4 room sprites. Index 0 is the plain room
        // and 1..3 are the styles. BuildInteriors reads indices 1..3 for its cards, so these must
        // be added before it runs.
        for (int b = 0; b < 10; b++)
            RoomSprites(b).AddRange(Sprites(BusinessNames[b] + "Room", InteriorStyles.Length + 1));

        dataC.canvas_world = Ui("CanvasWorld", world);
        dataC.height_line = Obj("HeightLine", world);
        dataC.height_line.AddComponent<SpriteRenderer>();
        dataC.lvl_gradient = Obj("LvlGradient", world, false);
        dataC.lvl_gradient.AddComponent<Animator>();
        dataC.lvl_gradient.AddComponent<SpriteRenderer>();
        // x -400 is left of the construction site (-215) and of the first business (0).
        dataC.personsSpawn = Obj("PersonsSpawn", world, x: -400, y: -143.5f);
        for (int t = 0; t < 10; t++)
        {
            // Each elevator trigger sits 112.5 left of its business. For t = 0 that is x -112.5,
            // and for t = 1 it is 172.5. All share the tag "elevatorCollider".
            GameObject elevator = Obj("Elevator" + t, world, x: 285 * t - 112.5f, y: -143.5f);
            elevator.tag = "elevatorCollider";
            BoxCollider2D box = elevator.AddComponent<BoxCollider2D>();
            box.size = new Vector2(10, 30);
            box.isTrigger = true;
        }

        GameObject floor = Obj("Floor");
        // AddComponent returns the new SpriteRenderer, so the RoomController gets the renderer on
        // the same object.
        floor.AddComponent<RoomController>().spriteRenderer = floor.AddComponent<SpriteRenderer>();
        floor.AddComponent<BoxCollider2D>().size = new Vector2(250, 58);
        dataC.floor_prefab = Prefab(floor);

        GameObject roof = Obj("Roof");
        roof.AddComponent<SpriteRenderer>();
        roof.AddComponent<Animator>();
        RoofController roofController = roof.AddComponent<RoofController>();
        roofController.text_price = Text("Price", roof);
        // The "MAX HEIGHT" label's object serves as button_q and starts hidden.
        roofController.button_q = Label("HeightLimit", roof, "MAX HEIGHT").gameObject;
        roofController.button_q.SetActive(false);
        dataC.roof_prefab = Prefab(roof);

        GameObject hammer = Obj("Hammer");
        hammer.AddComponent<SpriteRenderer>();
        dataC.popup_hammer_prefab = Prefab(hammer);

        GameObject lvlPopup = Ui("LvlPopup", null);
        lvlPopup.AddComponent<Animator>();
        Label("Text", lvlPopup, "LVL UP");
        dataC.popup_lvl_prefab = Prefab(lvlPopup);

        // Prefab is called for its effect on dialogBox and its return value is not kept. Each
        // person and the PersonsTextController get the dialogBox object itself as
        // dialogBox_prefab.
        GameObject dialogBox = Ui("DialogBox", null);
        DialogBoxController dialog = dialogBox.AddComponent<DialogBoxController>();
        dialog.dialogBoxBackground = Ui<Image>("Background", dialogBox).gameObject;
        dialog.text_dialog = Text("Text", dialogBox);
        Prefab(dialogBox);

        // Ten person prefabs, Person0..Person9, are added to persons_prefab in order, so entry p
        // is Person p. Each has speed 70 and a 10 by 20 collider.
        for (int p = 0; p < 10; p++)
        {
            GameObject person = Obj("Person" + p);
            person.AddComponent<SpriteRenderer>().sprite = new Sprite("Person" + p);
            person.AddComponent<Animator>();
            person.AddComponent<BoxCollider2D>().size = new Vector2(10, 20);
            PersonController controller = person.AddComponent<PersonController>();
            controller.normalSpeed = 70;
            controller.dialogBox_prefab = dialogBox;
            dataC.persons_prefab.Add(Prefab(person));
        }

        // site[0] serves both as the sprite shown at start and as sprite_construct_n. site[1] is
        // only sprite_construct_w.
        Sprite[] site = Sprites("Construction", 2);
        GameObject constructionSite = Obj("ConstructionSite", world, x: -215, y: -100);
        constructionSite.AddComponent<SpriteRenderer>().sprite = site[0];
        constructionSite.AddComponent<BoxCollider2D>().size = new Vector2(70, 60);
        BuildingConstructController construct = constructionSite.AddComponent<BuildingConstructController>();
        construct.sprite_construct_n = site[0];
        construct.sprite_construct_w = site[1];

        // The two cloud prefabs have no parent and move at speeds 20 and 14. The two first clouds
        // are placed under Clouds at (-150, 120) and (180, 260), with speeds 16 and 22.
        GameObject clouds = Obj("Clouds", world);
        CloudGenerator generator = clouds.AddComponent<CloudGenerator>();
        generator.CloudSpawner = Obj("CloudSpawner", clouds, x: -600);
        generator.cloudPrefab_0 = Prefab(Cloud("Cloud0", null, 0, 0, 20));
        generator.cloudPrefab_1 = Prefab(Cloud("Cloud1", null, 0, 0, 14));
        generator.firstClouds.Add(Cloud("FirstCloud0", clouds, -150, 120, 16));
        generator.firstClouds.Add(Cloud("FirstCloud1", clouds, 180, 260, 22));

        PersonsTextController personsTexts = Obj("PersonsTexts", managers).AddComponent<PersonsTextController>();
        personsTexts.dialogBox_prefab = dialogBox;
        // The speech bubble stands 41.5 units above the person.
        personsTexts.dialogBox_offset = new Vector3(0, 41.5f, 0);
        Obj("FPSCounter", managers).AddComponent<FPSCounter>();

        // Seven clips, each made from its name and appended in this order after any clips the list
        // already holds.
        sound.clips.AddRange(new[] { "Tap", "Hire", "Collect", "Chime", "BusinessTimeTap", "MasterLevel", "FloorLanding" }
            .Select(n => new AudioClip(n)));
        // Two child objects of the sound object, each with its own AudioSource, keep effects and
        // music apart.
        sound.object_audioSource_sfx = Obj("SFX", sound.gameObject);
        sound.object_audioSource_sfx.AddComponent<AudioSource>();
        sound.object_audioSource_music = Obj("Music", sound.gameObject);
        sound.object_audioSource_music.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Zeros(3) gives [0, 0, 0] and Zeros(0) gives an empty list.
    /// </summary>
    static List<int> Zeros(int count) => Enumerable.Repeat(0, count).ToList();

    /// <summary>
    /// A null parent makes the cloud a root object, as done for the prefab templates. The sprite
    /// takes the cloud's own name.
    /// </summary>
    static GameObject Cloud(string name, GameObject parent, float x, float y, float speed)
    {
        GameObject cloud = Obj(name, parent, x: x, y: y);
        cloud.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        cloud.AddComponent<CloudMovement>().speed = speed;
        return cloud;
    }

    static void BuildMap()
    {
        prestige = Obj("Prestige", managers).AddComponent<PrestigeSystem>();
        // The city and country names are the translations of the Cities terms, in Cities order, so
        // entry i belongs to city i + 1.
        prestige.cityNames = Cities.Select(c => LocalizationManager.GetTranslation(c.city)).ToList();
        prestige.countryNames = Cities.Select(c => LocalizationManager.GetTranslation(c.country)).ToList();

        // The map starts hidden. It may move 300 units either way on x and 600 on y.
        mapPanel = Ui("Map", canvas, false);
        MapMovement movement = mapPanel.AddComponent<MapMovement>();
        movement.cameraOffsetLEFT = -300;
        movement.cameraOffsetRIGHT = 300;
        movement.cameraOffsetDOWN = -600;
        movement.cameraOffsetUP = 600;
        movement.SmoothTime = 0.5f;
        movement.panel_map = Ui("Cities", mapPanel);
        // At rest the map stands at 0 (the canvas's corner), the middle of its bounds.
        ((RectTransform)movement.panel_map.transform).anchoredPosition = new Vector2(-Screen.width / 2, -Screen.height / 2);
        // Every city icon shares these two star sprites.
        Sprite starOn = new Sprite("StarActive"), starOff = new Sprite("StarInactive");
        for (int i = 0; i < Cities.Length; i++)
        {
            // Each word keeps its first letter and lowercases the rest, and the words are joined
            // without spaces. "NEW YORK" becomes "NewYork" and "RIO DE JANEIRO" becomes
            // "RioDeJaneiro". A double space would make an empty word, and w[0] would then throw.
            string name = string.Concat(Cities[i].city.Split(' ').Select(w => w[0] + w.Substring(1).ToLowerInvariant()));
            CityIconController city = Ui<CityIconController>(name, movement.panel_map);
            // City numbers are 1-based, so index 0, NEW YORK, is city 1.
            city.cityNumber = i + 1;
            city.sprite_star_active = starOn;
            city.sprite_star_inactive = starOff;
            // The label gets the uppercase term as written in Cities, not the translated name
            // handed to prestige.
            Label("Name", city.gameObject, Cities[i].city);
            for (int s = 1; s <= 5; s++)
                city.stars.Add(Ui<Image>("Star" + s, city.gameObject));
            // Added in Cities order, matching the name lists by index.
            prestige.cities.Add(city.gameObject);
        }
        prestige.text_prestige = Text("Prestige", mapPanel);
        prestige.text_targetPrestige = Text("TargetPrestige", mapPanel);
        // Each button names its handler as a string on the object passed before it, here
        // prestige's NewTower.
        Button("NewTower", mapPanel, prestige, "NewTower");
        Button("Close", mapPanel, movement, "MapExit");

        // The three prestige windows all start hidden under the map panel.
        prestige.window_newTower = Ui("NewTowerWindow", mapPanel, false);
        prestige.text_description = Text("Description", prestige.window_newTower);
        prestige.text_prestige2 = Text("Prestige", prestige.window_newTower);
        prestige.text_profit = Text("Profit", prestige.window_newTower);
        Button("Buy", prestige.window_newTower, prestige, "BuyTower");
        Button("Close", prestige.window_newTower, prestige, "ExitNewTowerWindow");

        prestige.window_typeOfMovement = Ui("MovementWindow", mapPanel, false);
        Label("Title", prestige.window_typeOfMovement, "HOW DO YOU MOVE?");
        Label("BasicInfo", prestige.window_typeOfMovement, "MOVE_BASIC_INFO");
        // The two ways of moving call DataContainer rather than PrestigeSystem.
        Button("Basic", prestige.window_typeOfMovement, dataC, "BasicPrestige");
        Label("SpecialInfo", prestige.window_typeOfMovement, "MOVE_SPECIAL_INFO");
        Button("Special", prestige.window_typeOfMovement, dataC, "SpecialPrestige");
        Button("Close", prestige.window_typeOfMovement, prestige, "ExitTypeOfMovementWindow");

        prestige.window_cantBuy = Ui("CantBuyWindow", mapPanel, false);
        Label("Message", prestige.window_cantBuy, "NOT ENOUGH PRESTIGE YET");
        Button("OK", prestige.window_cantBuy, prestige, "ExitCantBuyWindow");
    }

    /// <summary>
    /// Builds one interior panel per business under the Interiors panel, each with a card for every
    /// style. The shop and the mode live on managers, and the mode's frame starts hidden in the
    /// world.
    /// </summary>
    static void BuildInteriors()
    {
        IkeaPanelController shop = Obj("InteriorPanels", managers).AddComponent<IkeaPanelController>();
        IkeaMode mode = Obj("InteriorMode", managers).AddComponent<IkeaMode>();
        mode.frame = Obj("InteriorFrame", world, false);
        mode.frame.AddComponent<SpriteRenderer>();

        // Active at load so that every card gets the load event; IkeaMode.Exit hides it.
        mode.panel_ui = Ui("Interiors", panelInteriors);
        shop.panel_infoText = Label("Info", mode.panel_ui, "INTERIOR_INFO").gameObject;
        Button("Close", mode.panel_ui, mode, "Exit");
        for (int b = 0; b < 10; b++)
        {
            GameObject panel = Ui(BusinessNames[b], mode.panel_ui);
            // Panels are added in business order, so shop.panels[b] belongs to business b.
            shop.panels.Add(panel);
            // Cards are numbered 1..3. Card n reads InteriorStyles[n - 1] and RoomSprites(b)[n],
            // so the plain room 0 gets no card. The prices are 10, 25 and 50.
            for (int n = 1; n <= InteriorStyles.Length; n++)
            {
                InteriorPanelList card = Ui<InteriorPanelList>("Interior" + n, panel);
                card.businessNumber = b;
                card.interiorNumber = n;
                card.price = InteriorStyles[n - 1].price;
                Label("Title", card.gameObject, InteriorStyles[n - 1].title);
                Ui<Image>("Picture", card.gameObject).sprite = RoomSprites(b)[n];
                card.text_price = Text("Price", card.gameObject);
                card.button_unlock = Button("Unlock", card.gameObject, card, "Unlock").gameObject;
                // Unlock starts shown and Apply starts hidden.
                card.button_apply = Button("Apply", card.gameObject, card, "Apply", active: false).gameObject;
            }
        }
    }

    /// <summary>
    /// Indices 0..8 pick their own list, and any other value, including negatives or numbers above
    /// 9, falls to roomSprites_9.
    /// </summary>
    static List<Sprite> RoomSprites(int b) => b switch
    {
        0 => dataC.roomSprites_0, 1 => dataC.roomSprites_1, 2 => dataC.roomSprites_2, 3 => dataC.roomSprites_3,
        4 => dataC.roomSprites_4, 5 => dataC.roomSprites_5, 6 => dataC.roomSprites_6, 7 => dataC.roomSprites_7,
        8 => dataC.roomSprites_8, _ => dataC.roomSprites_9,
    };
}
