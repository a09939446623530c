/*
 * Shows one interior shop panel at a time and stores which interiors are unlocked. OpenPanel
 * activates the panel whose list index matches the given number, hides all others and then raises
 * SetPanelsEvent. ResetPanel hides every panel and shows the info text instead. The
 * unlockedInteriors grid is written and read through SavingScript's save-all and load-all events
 * for as long as the component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IkeaPanelController : MonoBehaviour
{
    public delegate void Delegate();
    /// <summary>
    /// Raised after OpenPanel switches panels, so that subscribers can refresh the panel now shown.
    /// </summary>
    public static event Delegate SetPanelsEvent;
    private DataContainer dataC;
    private UI ui;
    private SavingScript savingScript;
    private QuestSystem questSystem;
    private SystemAchievementsManager systemAchievements;

    private static IkeaPanelController instance = null;
    public static IkeaPanelController Instance
    {
        get { return instance; }
    }

    public List<GameObject> panels;
    public GameObject panel_infoText;

    public int [,] unlockedInteriors;
    void Awake()
    {
        savingScript = SavingScript.Instance;
        instance = this;
        // The grid has 20 by 60 cells, but Save and Load only cover columns 0 to 9.
        unlockedInteriors = new int[20, 60];

    }
    public void OpenPanel(int _businessNumber)
    {
        panel_infoText.SetActive(false);
        for (int i = 0; i < panels.Count; i++)
        {
            // If the number is outside the list range, every panel ends up hidden.
            if (i == _businessNumber)
            {
                panels[i].SetActive(true);
            }
            else
            {

                panels[i].SetActive(false);
            }
        }
        if (SetPanelsEvent != null)
        {
            SetPanelsEvent();

        }
    }
    public void ResetPanel()
    {
        panel_infoText.SetActive(true);
        for (int i = 0; i < panels.Count; i++)
        {
            panels[i].SetActive(false);
        }
    }
    void Save()
    {

        for (int j = 0; j < 10; j++)
        {
            for (int i = 0; i < 20; i++)
            {
    

                // Each cell is stored under its own key. For example, i=3 and j=7 give "UR_3_7".
                savingScript.SaveInt(unlockedInteriors[i, j], "UR_" + i + "_" + j);
            }
        }
    }
    private void Load()
    {
        for (int j = 0; j < 10; j++)
        {
            for (int i = 0; i < 20; i++)
            {


                // When a key has never been saved, LoadInt gets 0 as the default.
                unlockedInteriors[i, j] = savingScript.LoadInt("UR_" + i + "_" + j, 0);
            }
        }
    }
    void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps a disabled controller from
        // being called by the save and load events.
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }
    void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
}
