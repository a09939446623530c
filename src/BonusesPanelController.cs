/*
 * Sells bonus boxes, stores bonus data and tells the bonus panels when to redraw. BuyBox opens a
 * NewBonusWindow under the HUD: it uses a free box whenever boxes_bonus is above zero, otherwise
 * it charges diamonds, and it shows the not-enough-diamonds message when neither works. Save and
 * Load are hooked to SavingScript's events only while this object is enabled. ReloadEvent raises
 * reloadBonusPanels, which each BonusPanelButtonsController handles by reading the bonuses array.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using SubjectNerd.Utilities;

public class BonusesPanelController : MonoBehaviour
{
    private static BonusesPanelController instance = null;

    /// <summary>
    /// One entry per building; bonus_value must hold at least three values, because Save, Load and
    /// the panels read indices 0 to 2.
    /// </summary>
    [System.Serializable]
    public class Bonus
    {
        public string buildingName;
        public List<int> bonus_value;
        public int lvl;
    }
    /// <summary>
    /// An entry's position in the array is part of its save key, so reordering entries mixes up
    /// saved data.
    /// </summary>
    [Reorderable] public Bonus[] bonuses;
    public List<ProgressionScript> buildings;
    private DataContainer dataC;
    private UI ui;
    private SavingScript savingScript;
    private SystemAchievementsManager systemAchievements;
    public TextMeshProUGUI text_diamonds;
    public TextMeshProUGUI text_price_2;
    public GameObject newBonusWindow_prefab;
    public GameObject hud;
    public GameObject lock_image;
    public delegate void Delegate();
    /// <summary>
    /// Raised by ReloadEvent; subscribers redraw from the bonuses array.
    /// </summary>
    public static event Delegate reloadBonusPanels;

    public static BonusesPanelController Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        savingScript = SavingScript.Instance;
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        systemAchievements = SystemAchievementsManager.instance;
    }

    private void Start()
    {
        // The dot appears when the player can afford a basic box, which costs 50 diamonds.
        if (dataC.diamonds >= 50)
        {
            ui.n_dot_b4.SetActive(true);
        }
    }

    /// <summary>
    /// golden 0 costs 50 diamonds and any other value costs 250 (5 × 50). Example: golden = 1 with
    /// 300 diamonds and no free boxes opens a box and leaves 50 diamonds.
    /// </summary>
    public void BuyBox(int golden)
    {
        int price = 0;

        if (golden ==  0)
        {
            price = 1;
        }
        else
        {
            price = 5;
        }
        
        // The paid branch runs only when no free boxes remain; otherwise the free branch below is
        // taken.
        if (dataC.diamonds >= 50 * price && dataC.boxes_bonus == 0)
        {
            var window = Instantiate(newBonusWindow_prefab, Vector2.zero, Quaternion.identity);
            window.transform.SetParent(hud.transform, false);
            window.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            window.GetComponent<NewBonusWindow>().SetWindow(golden);
            dataC.RemoveDiamonds(50 * price);
            dataC.buyedBonuses++;
            systemAchievements.CheckBonusAchievement(dataC.buyedBonuses);
            // When secondFreeBox equals 1, a paid purchase also calls ui.AddGift_Bonus and
            // refreshes the price label.
            if (dataC.secondFreeBox == 1)
            {
                ui.AddGift_Bonus();
                UpdatePriceText();
            }
            
        }       
        else if (dataC.boxes_bonus > 0)
        {
            var window = Instantiate(newBonusWindow_prefab, Vector2.zero, Quaternion.identity);
            window.transform.SetParent(hud.transform, false);
            window.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            window.GetComponent<NewBonusWindow>().SetWindow(golden);       
            // Spends one free box; the price label is refreshed so it switches to the diamond
            // price once none remain.
            dataC.boxes_bonus -= 1;
            UpdatePriceText();
            dataC.buyedBonuses++;
            // The achievement check runs at exactly 1, 5, 10, 20 and 30 boxes opened.
            if (dataC.buyedBonuses == 1 || dataC.buyedBonuses == 5 || dataC.buyedBonuses == 10 || dataC.buyedBonuses == 20 || dataC.buyedBonuses == 30)
            {
                systemAchievements.CheckBonusAchievement(dataC.buyedBonuses);
            }
        }
        else
        {
            ui.NotEnoughDiamondsShow();
        }
    }

    public void ReloadEvent()
    {
        // The diamond text is refreshed only when at least one panel is subscribed.
        if (reloadBonusPanels != null)
        {
            reloadBonusPanels();
            UpdateDiamondsText();
        }
    }

    private void UpdateDiamondsText()
    {
        text_diamonds.text = "<sprite=0>" + ui.IntegerSystem(dataC.diamonds, false);

        // The lock image is hidden once the building at index 8 reaches level 5.
        if (dataC.buildings[8].lvl >= 5)
        {
            lock_image.SetActive(false);
        }
    }

    /// <summary>
    /// The label reads FREE in colour while free boxes remain, otherwise it shows the 250-diamond
    /// price.
    /// </summary>
    public void UpdatePriceText()
    {
        if (dataC.boxes_bonus > 0)
        {
            text_price_2.text = "<color=#CBE545FF>" + LocalizationManager.GetTranslation("FREE");
        }
        else
        {
            text_price_2.text = "<sprite=0> 250";
        }
    }

    /// <summary>
    /// Keys are "B" + bonus index + value index + "1" for values and "B" + bonus index + "2" for
    /// the level. Example: bonus 1, value 2 is saved as "B121" and its level as "B12".
    /// </summary>
    private void Save()
    {
        for (int b = 0; b < bonuses.Length; b++)
        {
            for (int b2 = 0; b2 < 3; b2++)
            {
                savingScript.SaveInt(bonuses[b].bonus_value[b2], "B" + b + b2 + "1");
            }

            savingScript.SaveInt(bonuses[b].lvl, "B" + b + "2");
        }
    }

    private void Load()
    {
        for (int b = 0; b < bonuses.Length; b++)
        {
            for (int b2 = 0; b2 < 3; b2++)
            {
                // Missing keys load as 0, so a first run starts with empty bonuses.
                bonuses[b].bonus_value[b2] = savingScript.LoadInt("B" + b + b2 + "1", 0);
            }

            bonuses[b].lvl = savingScript.LoadInt("B" + b + "2", 0);
        }
    }

    private void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so a disabled panel neither saves nor
        // loads.
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
        UpdatePriceText();
    }

    private void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
}
