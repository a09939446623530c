/*
 * Runs one step-by-step tutorial overlay. numberOfWindow picks which set of dialogue texts,
 * dialog-box positions, mask positions and mask sizes Awake takes from the Tutorials component.
 * SetTutorialWindow then lays out one step. The current step is stored in
 * DataContainer.tutorial_numbers[numberOfWindow], and ChangeWindow advances it; after the last
 * dialogue the overlay destroys itself. Steps listed in waitForInputNumbers hide the OK button,
 * and for some windows a screen tap advances the step and triggers the highlighted game action.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewTutorialWindow : MonoBehaviour {
	DataContainer dataC;
	UI ui;
	PrestigeSystem prestigeSystem;
	SavingScript savingScript;

    public TMPro.TextMeshProUGUI text_dialogue;
    public GameObject buttonOK;
	public GameObject dialogBox;
	public GameObject mask;
	public GameObject frame;
	public GameObject hand;
	Tutorials tutorials;
    /// <summary>
    /// Set by CheckIfWaitForInput; while true, Update hides the OK button and listens for a tap.
    /// </summary>
    bool wait = false;
    public List<int> waitForInputNumbers;
    public int numberOfWindow;
    public int numberOfText;
    List<Vector2> dialogBox_positions;
    List<Vector2> mask_positions;
    List<Vector2> mask_sizes;
    public List<Vector2> handPositions;
    List<string> dialogues;
	int constructTaps = 0;

	void Awake(){
		dataC = DataContainer.Instance;
		ui = UI.Instance;
		prestigeSystem = FindObjectOfType<PrestigeSystem>();
		tutorials = FindObjectOfType<Tutorials>();
		savingScript = SavingScript.Instance;
		// Built fresh here for each step; the other lists are assigned by reference to the
		// Tutorials lists.
		mask_positions = new List<Vector2>();
		// numberOfWindow must be between 0 and 6 before Awake runs; any other value leaves
		// dialogues and the position lists null.
		switch(numberOfWindow){
			case 0:
				dialogBox_positions = tutorials.dialogBox_positions;
				// For each step a GameObject in maskPositions_go takes priority; otherwise the
				// world point is converted to screen space by the main camera. The loop length
				// comes from mask_positions, so maskPositions_go needs at least that many entries.
				for (int i = 0; i < tutorials.mask_positions.Count; i++) {
					if(tutorials.maskPositions_go[i] != null){
						mask_positions.Add(tutorials.maskPositions_go[i].transform.position);
					}else{
						mask_positions.Add(Camera.main.WorldToScreenPoint(tutorials.mask_positions[i]));
					}
				}
				mask_sizes = tutorials.mask_sizes;
				dialogues = tutorials.dialogues;
			break;
			case 1:
				dialogBox_positions = tutorials.dialogBox_1_positions;
				for (int i = 0; i < tutorials.mask_1_positions.Count; i++) {
					if(tutorials.maskPositions_go_1[i] != null){
						mask_positions.Add(tutorials.maskPositions_go_1[i].transform.position);
					}else{
						mask_positions.Add(Camera.main.WorldToScreenPoint(tutorials.mask_1_positions[i]));
					}
				}
				mask_sizes = tutorials.mask_1_sizes;
				dialogues = tutorials.dialogues_1;
			break;
			case 2:
				dialogBox_positions = tutorials.dialogBox_2_positions;
				for (int i = 0; i < tutorials.mask_2_positions.Count; i++) {
					if(tutorials.maskPositions_go_2[i] != null){
						mask_positions.Add(tutorials.maskPositions_go_2[i].transform.position);
					}else{
						mask_positions.Add(Camera.main.WorldToScreenPoint(tutorials.mask_2_positions[i]));
					}
				}
				mask_sizes = tutorials.mask_2_sizes;
				dialogues = tutorials.dialogues_2;
			break;
			case 3:
				dialogBox_positions = tutorials.dialogBox_3_positions;
				for (int i = 0; i < tutorials.mask_3_positions.Count; i++) {
					if(tutorials.maskPositions_go_3[i] != null){
						mask_positions.Add(tutorials.maskPositions_go_3[i].transform.position);
					}else{
						mask_positions.Add(Camera.main.WorldToScreenPoint(tutorials.mask_3_positions[i]));
					}
				}
				mask_sizes = tutorials.mask_3_sizes;
				dialogues = tutorials.dialogues_3;
			break;
			case 4:
				dialogBox_positions = tutorials.dialogBox_4_positions;
				for (int i = 0; i < tutorials.mask_4_positions.Count; i++) {
					if(tutorials.maskPositions_go_4[i] != null){
						mask_positions.Add(tutorials.maskPositions_go_4[i].transform.position);
					}else{
						mask_positions.Add(Camera.main.WorldToScreenPoint(tutorials.mask_4_positions[i]));
					}
				}
				mask_sizes = tutorials.mask_4_sizes;
				dialogues = tutorials.dialogues_4;
			break;
			case 5:
				dialogBox_positions = tutorials.dialogBox_5_positions;
				for (int i = 0; i < tutorials.mask_5_positions.Count; i++) {
					if(tutorials.maskPositions_go_5[i] != null){
						mask_positions.Add(tutorials.maskPositions_go_5[i].transform.position);
					}else{
						mask_positions.Add(Camera.main.WorldToScreenPoint(tutorials.mask_5_positions[i]));
					}
				}
				mask_sizes = tutorials.mask_5_sizes;
				dialogues = tutorials.dialogues_5;
			break;
			case 6:
				dialogBox_positions = tutorials.dialogBox_6_positions;
				for (int i = 0; i < tutorials.mask_6_positions.Count; i++) {
					if(tutorials.maskPositions_go_6[i] != null){
						mask_positions.Add(tutorials.maskPositions_go_6[i].transform.position);
					}else{
						mask_positions.Add(Camera.main.WorldToScreenPoint(tutorials.mask_6_positions[i]));
					}
				}
				mask_sizes = tutorials.mask_6_sizes;
				dialogues = tutorials.dialogues_6;
			break;
		}
	}

	void Update () {
		if(wait){
			buttonOK.SetActive(false);
			if(Input.GetMouseButtonDown(0)){
				if(numberOfWindow == 0){
					// In window 0 a tap advances only on steps 0 and 3, the same steps where
					// SetHand shows the hand, and the tap also upgrades the first building.
					if(numberOfText == 0 || numberOfText == 3){
						ChangeWindow();
						dataC.buildings[0].progressionUIPanel.Upgrade();
					}
				}
                // ChangeWindow runs before the second check and advances the step, so from step 2
                // it becomes 3 and only one branch fires per tap.
                if(numberOfWindow == 5){
                    if(dataC.tutorial_numbers[5] == 2){
                        ChangeWindow();
                        ui.OpenMapPanel();
                    }
                    if(dataC.tutorial_numbers[5] == 4){
                        ChangeWindow();
                        prestigeSystem.NewTower();
                    }
                }
            }
        }
	}

	/// <summary>
	/// A match sets wait to true and break keeps later entries from clearing it; an empty list
	/// leaves wait at its previous value.
	/// </summary>
	void CheckIfWaitForInput(){
        if(waitForInputNumbers.Count >= 1){
			for (int i = 0; i < waitForInputNumbers.Count; i++) {
				if(dataC.tutorial_numbers[numberOfWindow] == waitForInputNumbers[i]){
					wait = true;
					break;
				}else{
					wait = false;
				}
			}
		}
	}
    /// <summary>
    /// number must be a valid index for every list. The frame is the mask grown by 7 in each
    /// dimension, so a 100×40 mask gives a 107×47 frame.
    /// </summary>
    public void SetTutorialWindow(int number){
		numberOfText = number;
		CheckIfWaitForInput();
		text_dialogue.text = dialogues[number];
		dialogBox.GetComponent<RectTransform>().anchoredPosition = dialogBox_positions[number];
		mask.transform.position = mask_positions[number];
		mask.GetComponent<RectTransform>().sizeDelta = mask_sizes[number];
		frame.transform.position = mask_positions[number];
		frame.GetComponent<RectTransform>().sizeDelta = new Vector2(mask_sizes[number].x + 7f, mask_sizes[number].y + 7f);
		// Window 0 reports each step to analytics only once, marks it in tutorials_0_completed and
		// then saves all the flags.
		if(numberOfWindow == 0 && dataC.tutorials_0_completed[numberOfText] == 0){
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial:" + numberOfWindow + ":" + numberOfText);
			dataC.tutorials_0_completed[numberOfText] = 1;
			SaveTutorialData();
		}
		SetHand();
	}

	void SetHand(){
		if(hand != null){
			if(numberOfWindow == 0){
				switch(numberOfText){
					case 0:
						hand.SetActive(true);
						// Puts the hand 16 units above the centre of the highlight frame.
						hand.transform.position = new Vector2(frame.transform.position.x, frame.transform.position.y + 16f);
					break;
					case 3:
						hand.SetActive(true);
						hand.transform.position = new Vector2(frame.transform.position.x, frame.transform.position.y + 16f);
					break;
					default:
						hand.SetActive(false);
					break;
				}
			}
		}
	}
    public void ChangeWindow(){
        // With 5 dialogues, steps 0 to 3 advance to the next text. At step 4 the counter still
        // rises to 5, window 5 also closes the new-tower window, and the overlay is destroyed.
        if(dataC.tutorial_numbers[numberOfWindow] < dialogues.Count - 1){
            buttonOK.SetActive(true);
            dataC.tutorial_numbers[numberOfWindow]++;
            SetTutorialWindow(dataC.tutorial_numbers[numberOfWindow]);
        }else{
			dataC.tutorial_numbers[numberOfWindow]++;
			if(numberOfWindow == 5){
				prestigeSystem.ExitNewTowerWindow();
			}
            Destroy(gameObject);
        }
    }
	/// <summary>
	/// Same as the advancing branch of ChangeWindow but without the end check, so a next step must
	/// exist when it is called.
	/// </summary>
	void InvokeChangeWindow(){
		buttonOK.SetActive(true);
		dataC.tutorial_numbers[numberOfWindow]++;
		SetTutorialWindow(dataC.tutorial_numbers[numberOfWindow]);
	}
	void SaveTutorialData(){
        for (int i = 0; i < dataC.tutorials_0_completed.Count; i++) {
            // The key is "Tut_0" plus the index, e.g. "Tut_03" for step 3.
            PlayerPrefs.SetInt("Tut_0" + i, dataC.tutorials_0_completed[i]);
        }
	}
}
