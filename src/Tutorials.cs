/*
 * Creates the game's tutorial popups on demand and localizes their dialogue text. Awake caches the
 * shared DataContainer and overwrites every entry of the seven dialogue lists with a translation,
 * so the lengths set on those lists decide how many lines each tutorial gets. Each public method,
 * when tutorialsON is true, instantiates one prefab under the canvas, centers it and starts it at
 * step 0 through NewTutorialWindow. Only the first tutorial also checks saved progress and income.
 * The tutorialWindow field points at the most recently opened window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using I2.Loc;

public class Tutorials : MonoBehaviour
{
    /// <summary>
    /// Shared game state, read by Tutorial1 to decide whether the first tutorial is still pending.
    /// </summary>
    DataContainer dataC;
    //TUTORIAL 0
    public GameObject prefab_tutorialWindow;
    //TUTORIAL 1
    public GameObject prefab_tutorialWindow_1;
    //TUTORIAL 2
    public GameObject prefab_tutorialWindow_2;
    //TUTORIAL 3
    public GameObject prefab_tutorialWindow_3;
    //TUTORIAL 4
    public GameObject prefab_tutorialWindow_4;
    //TUTORIAL 5
    public GameObject prefab_tutorialWindow_5;
    //TUTORIAL 6
    public GameObject prefab_tutorialWindow_6;

    /// <summary>
    /// Holds only the latest window created here; opening another tutorial replaces this reference
    /// without closing the previous window.
    /// </summary>
    public GameObject tutorialWindow;
    public GameObject canvas;

    /// <summary>
    /// Only each list's length matters, because Awake replaces every entry; a list of 3 entries
    /// here yields the keys TUTORIAL_0_0 to TUTORIAL_0_2.
    /// </summary>
    public List<String> dialogues;
    public List<String> dialogues_1;
    public List<String> dialogues_2;
    public List<String> dialogues_3;
    public List<String> dialogues_4;
    public List<String> dialogues_5;
    public List<String> dialogues_6;

    public List<Vector2> dialogBox_positions;
    public List<Vector2> mask_positions;
    public List<Vector2> mask_sizes;

    public List<Vector2> dialogBox_1_positions;
    public List<Vector2> mask_1_positions;
    public List<Vector2> mask_1_sizes;

    public List<Vector2> dialogBox_2_positions;
    public List<Vector2> mask_2_positions;
    public List<Vector2> mask_2_sizes;

    public List<Vector2> dialogBox_3_positions;
    public List<Vector2> mask_3_positions;
    public List<Vector2> mask_3_sizes;

    public List<Vector2> dialogBox_4_positions;
    public List<Vector2> mask_4_positions;
    public List<Vector2> mask_4_sizes;

    public List<Vector2> dialogBox_5_positions;
    public List<Vector2> mask_5_positions;
    public List<Vector2> mask_5_sizes;

    public List<Vector2> dialogBox_6_positions;
    public List<Vector2> mask_6_positions;
    public List<Vector2> mask_6_sizes;

    public List<GameObject> maskPositions_go;
    public List<GameObject> maskPositions_go_1;
    public List<GameObject> maskPositions_go_2;
    public List<GameObject> maskPositions_go_3;
    public List<GameObject> maskPositions_go_4;
    public List<GameObject> maskPositions_go_5;
    public List<GameObject> maskPositions_go_6;

    /// <summary>
    /// Master switch checked by every method that opens a tutorial; when false, no window is
    /// created.
    /// </summary>
    public bool tutorialsON = true;

    private void Awake()
    {
        // Cached before translating so that Tutorial1 can read saved progress whenever it is
        // called after Awake.
        dataC = DataContainer.Instance;
        // Runs once, so the strings keep the language that is active at Awake and are not
        // refreshed later by this class.
        TranslateDialogues();
    }

    //TUTORIAL 0
    public void Tutorial1()
    {
        // Three nested conditions must all hold: tutorials are enabled, the first entry of
        // tutorial_numbers is still 0, and total income is still 0, which limits this tutorial to
        // a player with no income yet.
        if(tutorialsON){
            if(dataC.tutorial_numbers[0] == 0){
                if(dataC.income_all == 0){
                    tutorialWindow = Instantiate(prefab_tutorialWindow, Vector2.zero, Quaternion.identity);
                    // Passing false keeps the prefab's local layout instead of its world position,
                    // so the anchoredPosition set next places it in canvas space.
                    tutorialWindow.transform.SetParent(canvas.transform, false);
                    // A zero anchored position centers the window on its anchors.
                    tutorialWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
                    // Starts the window at its first step, index 0.
                    tutorialWindow.GetComponent<NewTutorialWindow>().SetTutorialWindow(0);
                }
            }
        }
    }
    //TUTORIAL 1
    public void ShowUpgradesTutorial()
    {
        if(tutorialsON){
            // Unlike Tutorial1, this checks no saved progress, so repeated calls open repeated
            // windows.
            tutorialWindow = Instantiate(prefab_tutorialWindow_1, Vector2.zero, Quaternion.identity);
            tutorialWindow.transform.SetParent(canvas.transform, false);
            tutorialWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
            tutorialWindow.GetComponent<NewTutorialWindow>().SetTutorialWindow(0);
        }
    }
    //TUTORIAL 2
    public void ShowEmployeesTutorial()
    {
        if(tutorialsON){
            tutorialWindow = Instantiate(prefab_tutorialWindow_2, Vector2.zero, Quaternion.identity);
            tutorialWindow.transform.SetParent(canvas.transform, false);
            tutorialWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
            tutorialWindow.GetComponent<NewTutorialWindow>().SetTutorialWindow(0);
        }
    }
    //TUTORIAL 3
    public void ShowALLLevelTutorial()
    {
        if(tutorialsON){
            tutorialWindow = Instantiate(prefab_tutorialWindow_3, Vector2.zero, Quaternion.identity);
            tutorialWindow.transform.SetParent(canvas.transform, false);
            tutorialWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
            tutorialWindow.GetComponent<NewTutorialWindow>().SetTutorialWindow(0);
        }
    }
    //TUTORIAL 4
    public void ShowBonusTutorial(){
        if(tutorialsON){
            tutorialWindow = Instantiate(prefab_tutorialWindow_4, Vector2.zero, Quaternion.identity);
            tutorialWindow.transform.SetParent(canvas.transform, false);
            tutorialWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
            tutorialWindow.GetComponent<NewTutorialWindow>().SetTutorialWindow(0);
        }
    }
    //TUTORIAL 5
    public void ShowPrestigeTutorial(){
        if(tutorialsON){
            tutorialWindow = Instantiate(prefab_tutorialWindow_5, Vector2.zero, Quaternion.identity);
            tutorialWindow.transform.SetParent(canvas.transform, false);
            tutorialWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
            tutorialWindow.GetComponent<NewTutorialWindow>().SetTutorialWindow(0);
        }
    }
    //TUTORIAL 6
    public void ShowDragPanelTutorial(){
        if(tutorialsON){
            tutorialWindow = Instantiate(prefab_tutorialWindow_6, Vector2.zero, Quaternion.identity);
            tutorialWindow.transform.SetParent(canvas.transform, false);
            tutorialWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
            tutorialWindow.GetComponent<NewTutorialWindow>().SetTutorialWindow(0);
        }
    }
    /// <summary>
    /// Keys are built as TUTORIAL_, the tutorial number, an underscore and the index; for example,
    /// index 2 of dialogues_4 becomes TUTORIAL_4_2. The loops only overwrite existing slots and
    /// never add entries, so each list must already hold the right count.
    /// </summary>
    private void TranslateDialogues()
    {
        for(int i = 0; i < dialogues.Count; i++){
            dialogues[i] = LocalizationManager.GetTranslation("TUTORIAL_0_"+i);
        }
        for(int i = 0; i < dialogues_1.Count; i++){
            dialogues_1[i] = LocalizationManager.GetTranslation("TUTORIAL_1_"+i);
        }
        for(int i = 0; i < dialogues_2.Count; i++){
            dialogues_2[i] = LocalizationManager.GetTranslation("TUTORIAL_2_"+i);
        }
        for(int i = 0; i < dialogues_3.Count; i++){
            dialogues_3[i] = LocalizationManager.GetTranslation("TUTORIAL_3_"+i);
        }
        for(int i = 0; i < dialogues_4.Count; i++){
            dialogues_4[i] = LocalizationManager.GetTranslation("TUTORIAL_4_"+i);
        }
        for(int i = 0; i < dialogues_5.Count; i++){
            dialogues_5[i] = LocalizationManager.GetTranslation("TUTORIAL_5_"+i);
        }
        for(int i = 0; i < dialogues_6.Count; i++){
            dialogues_6[i] = LocalizationManager.GetTranslation("TUTORIAL_6_"+i);
        }
    }
}
