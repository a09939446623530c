/*
 * Builds and refreshes the upgrade list UI and keeps upgrade levels and running upgrade timers
 * across sessions. Data flows from the inspector-filled upgradesData array, whose texts are
 * replaced with translations in Awake, into spawned UpgradesPanel instances indexed the same as
 * upgradeLvls, actualUpgradeTimes and dataC.buildings. Saving and loading run only through
 * SavingScript's static events, subscribed while the component is enabled. Load spawns the panels
 * first and then restores levels and timers, crediting the offline seconds SavingScript reports.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using Assets.SimpleAndroidNotifications;
using SubjectNerd.Utilities;

public class Upgradescontroller : MonoBehaviour
{

    [System.Serializable]
    public class Upgrade
    {
        public int objectToUpgradeNumber;
        public string title;
        public string description;
        public double startPrice;
        public float multiplier;
        public bool global;
        public Sprite icon;
    }

    [Reorderable]
    public Upgrade[] upgradesData;

    public List<UpgradesPanel> upgradePanels;
    /// <summary>
    /// Indexed in parallel with upgradePanels; must be at least as long as the panel list or Save
    /// and Load index out of range.
    /// </summary>
    public List<int> upgradeLvls;
    public List<float> actualUpgradeTimes;

    DataContainer dataC;
    SavingScript savingScript;
    UI ui;

    static Upgradescontroller instance = null;

    public static Upgradescontroller Instance { get { return instance; } }

    void Awake()
    {
        upgradePanels = new List<UpgradesPanel>();
        // Other singletons are read right after, so they must already be assigned when this Awake
        // runs.
        instance = this;

        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        ui = UI.Instance;

        // Overwrites any inspector title and description with the translation for keys like
        // UPGRADE_TITLE_0.
        LocalizeTexts();
    }

    public GameObject upgradePanelPrefab;
    public RectTransform contentParent;
    public float yOffset;
    public float b0yOffset;
    public List<GameObject> objectsToUpgrade;
    [HideInInspector] public List<GameObject> panels;
    public TextMeshProUGUI text_diamonds;

    // Use this for initialization
    void Start()
    {
        panels = new List<GameObject>();
    }

    void SpawnPanels()
    {
        int row = 0;
        for (int i = 0; i < upgradesData.Length; i++)
        {
            GameObject panel;
            panel = Instantiate(upgradePanelPrefab, Vector2.zero, Quaternion.identity);
            panel.transform.SetParent(contentParent.transform, false);

            //Set Position
            Vector2 position = new Vector2(0f, -yOffset * row - b0yOffset);
            panels.Add(panel);
            panel.GetComponent<RectTransform>().anchoredPosition = position;
            upgradePanels.Add(panel.GetComponent<UpgradesPanel>());

            upgradePanels[i].UpdateParameters(upgradesData[i].title, upgradesData[i].description, upgradeLvls[i], upgradesData[i].icon, upgradesData[i].objectToUpgradeNumber, i);

            // Grows the scroll content to 200 units per spawned panel so the list stays
            // scrollable.
            contentParent.sizeDelta = new Vector2(760, (row + 1) * 200);

            contentParent.anchoredPosition = new Vector2(0f, -1000.078f);
            row++;
        }

        // Panel states are refreshed immediately only when the upgrade screen is the one showing.
        if (ui.activePanel == ui.panel_1)
        {
            ReloadPanels();
        }
    }

    public void ReloadPanels()
    {
        for (int i = 0; i < upgradesData.Length; i++)
        {
            // Panel i is shown only when building i has been bought, so buildings and upgrades
            // share one index.
            if (dataC.buildings[i].lvl > 0)
            {
                upgradePanels[i].Enable();
                upgradePanels[i].UpdateParameters(upgradesData[i].title, upgradesData[i].description, upgradeLvls[i], upgradesData[i].icon, upgradesData[i].objectToUpgradeNumber, i);
            }
            else
            {
                upgradePanels[i].Disable();
            }
        }
    }

    public void ReloadOnePanel(int number)
    {
        if (dataC.buildings[number].lvl > 0)
        {
            upgradePanels[number].Enable();
            upgradePanels[number].UpdateParameters(upgradesData[number].title, upgradesData[number].description, upgradeLvls[number], upgradesData[number].icon, upgradesData[number].objectToUpgradeNumber, number);
        }
        else
        {
            upgradePanels[number].Disable();
        }
    }

    void LocalizeTexts()
    {      
        for (int i = 0; i < upgradesData.Length; i++)
        {
            //Name
            upgradesData[i].title = I2.Loc.LocalizationManager.GetTranslation("UPGRADE_TITLE_" + i.ToString());
            upgradesData[i].description = I2.Loc.LocalizationManager.GetTranslation("UPGRADE_DESCRIPTION_" + i.ToString());
        }
    }

    public void UpdateDiamondText()
    {
        // The sprite tag puts the diamond icon in front of the formatted amount.
        text_diamonds.text = "<sprite=0>" + ui.IntegerSystem(dataC.diamonds);
    }

    void Save()
    {
        for (int i = 0; i < upgradeLvls.Count; i++)
        {
            // Keys are "I" + index + suffix: for index 0, level is stored under "I00" and the
            // timer under "I01".
            savingScript.SaveInt(upgradeLvls[i], "I" + i.ToString() + 0);
        }

        for (int i = 0; i < upgradePanels.Count; i++)
        {
            // Copies each panel's remaining time into the list first so the saved value is the
            // live one.
            actualUpgradeTimes[i] = upgradePanels[i].actualUpgradeTime;
            savingScript.SaveFloat(actualUpgradeTimes[i], "I" + i.ToString() + 1);
        }
    }

    void Load()
    {
        // Panels are spawned once, from the current list values, before the saved levels replace them.
        if (upgradePanels.Count == 0) SpawnPanels();
        for (int i = 0; i < upgradeLvls.Count; i++)
        {
            upgradeLvls[i] = savingScript.LoadInt("I" + i.ToString() + 0);
        }
        

        // "I01" is panel 0's timer key, used as the sign that timers were ever saved.
        if (SaveSystem.HasKey("I01"))
        {
            for (int i = 0; i < upgradePanels.Count; i++)
            {
                actualUpgradeTimes[i] = savingScript.LoadFloat("I" + i.ToString() + 1);
                // Example: 100 s remaining saved, 40 s offline leaves 60 s; with upgradeTime 200
                // the slider resumes at 1 - 60/200 = 0.7.
                if (actualUpgradeTimes[i] - savingScript.secondsDifference > 0)
                {                 
                    upgradePanels[i].slider_t = 1f - ((actualUpgradeTimes[i] - savingScript.secondsDifference) / upgradePanels[i].upgradeTime);
                    upgradePanels[i].actualUpgradeTime = actualUpgradeTimes[i] - savingScript.secondsDifference;
                    upgradePanels[i].UpdatePanelOnStart();
                }
                else if (actualUpgradeTimes[i] > 0)
                {
                    upgradePanels[i].UpgradeOnStart();
                    upgradePanels[i].actualUpgradeTime = 0;
                }
            }
        }       
    }

    void OnEnable()
    {
        // Static events outlive this object, so the matching removal in OnDisable stops calls on a
        // disabled or destroyed instance.
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }

    void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }

}
