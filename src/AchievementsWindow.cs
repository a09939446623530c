/*
 * Runs the achievements window over 11 tracks: indices 0–9 are single buildings and 10 is all
 * businesses together. Each track has 55 tiers, whose thresholds are achivementsValues.
 * dataC.achievementsCompletion[track, tier] holds 1 for a claimed tier. Medal sprites, the claim
 * button, the per-track dots and the counter are all recomputed from that grid and the current
 * levels. SetWindow refreshes everything and ChooseBuilding/ChooseAchievement follow taps.
 * ClaimDiamonds pays 5 diamonds and marks the tier, and ExitWindow calls SaveAllData and hides the
 * window.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class AchievementsWindow : MonoBehaviour
{
    private DataContainer dataC;
    private UI ui;
    private SavingScript savingScript;

    public List<GameObject> toggles;
    public List<GameObject> notificationDots;
    /// <summary>
    /// Built in Awake in the same order as toggles, so index i in both lists refers to the same
    /// toggle.
    /// </summary>
    private List<TogglePressController> togglesControllers;

    public TextMeshProUGUI text_amount;
    public TextMeshProUGUI text_level;
    public Button button_claim;
    /// <summary>
    /// Indexed by tier, so medals[i] stands for achivementsValues[i]. SetMedals walks medals.Count,
    /// and CheckFirstAvailable can index up to 54.
    /// </summary>
    public List<Image> medals;
    public Sprite medalActive;
    public Sprite medalUnactive;
    public Sprite medalCompleted;
    public GameObject medalFrame;
    public GameObject panel_completed;
    public GameObject window_achievements;

    private int choosedBuilding;
    private int choosedAchievement;
    private int n;

    /// <summary>
    /// Only UpdateMasterLvlMultiplier sets this, and it is called from CheckDots. Track 10 checks
    /// use whatever value the last CheckDots left, which is 0 before the first call.
    /// </summary>
    private int masterlvl_multiplier;

    /// <summary>
    /// Holds 55 tier thresholds: index 0 is 25, index 22 is 2000 and index 54 is 10000. Buildings
    /// compare their lvl against these, while track 10 compares allMLvl*25*masterlvl_multiplier.
    /// </summary>
    public List<int> achivementsValues = new List<int> { //10x X

        //Budka
        25, 50, 75, 100, 200, 300, 400, 500, 600, 700, 
        800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 
        1800, 1900, 2000, 2250, 2500, 2750, 3000, 3250, 3500, 3750,
        4000, 4250, 4500, 4750, 5000, 5250, 5500, 5750, 6000, 6250,
        6500, 6750, 7000, 7250, 7500, 7750, 8000, 8250, 8500, 8750,
        9000, 9250, 9500, 9750, 10000

    };

    private void Awake()
    {
        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        togglesControllers = new List<TogglePressController>();
        ui = FindObjectOfType<UI>();
        for (int i = 0; i < toggles.Count; i++)
        {
            togglesControllers.Add(toggles[i].GetComponent<TogglePressController>());
        }
    }

    public void SetWindow()
    {
        SetMedals();
        CheckButton();
        CheckDots();
        CheckCompletedMedalsAmount();
        CheckFirstAvailable(choosedBuilding);
        if (choosedBuilding < 10)
        {
            // The label reads "<name> LVL <threshold>", so tier 22 shows LVL 2000. Track 10 uses
            // the localized "ALL BUSINESS" text in place of a building name.
            text_level.text = dataC.buildings[choosedBuilding].objectNameLocalized + " LVL " + achivementsValues[choosedAchievement].ToString();
        }
        else
        {
            text_level.text = LocalizationManager.GetTranslation("ALL BUSINESS") + " LVL " + achivementsValues[choosedAchievement].ToString();
        }
        
    }

    private void CheckCompletedMedalsAmount()
    {
        int medalCounter = 0;
        // Counts every 1 in the 11 × 55 grid, which is where the total of 605 comes from.
        for (int i = 0; i < 11; i++)
        {
            for (int j = 0; j < 55; j++)
            {
                if (dataC.achievementsCompletion[i, j] == 1)
                {
                    medalCounter++;
                }
            }
        }
        text_amount.text = medalCounter.ToString() + "/605";
    }

    private void CheckFirstAvailable(int bNumber)
    {
        int firstAvailable = 0;
        // Walks only the leading run of claimed tiers. With tiers 0 and 1 claimed and tier 2 not,
        // firstAvailable ends at 2. A tier claimed after a gap is never reached.
        for (int i = 0; i < 55; i++)
        {
            if (dataC.achievementsCompletion[bNumber, i] == 1)
            {
                firstAvailable = i + 1;
            }
            else
            {
                break;
            }
        }
        // With all 55 claimed, firstAvailable is 55; clamping it to 54 selects the last medal.
        if (firstAvailable > 54)
        {
            firstAvailable = 54;
        }

        choosedAchievement = firstAvailable;
        CheckButton();
        CheckDots();
        medalFrame.transform.position = medals[firstAvailable].transform.position;
    }

    private void CheckButton()
    {
        // There are three states. Unclaimed and reached shows an active button; unclaimed and not
        // reached shows it disabled; claimed hides it and shows panel_completed.
        if(choosedBuilding < 10)
        {
            if (dataC.achievementsCompletion[choosedBuilding, choosedAchievement] == 0)
            {
                if (dataC.buildings[choosedBuilding].lvl >= achivementsValues[choosedAchievement])
                {
                    button_claim.gameObject.SetActive(true);
                    button_claim.interactable = true;
                }
                else
                {
                    button_claim.gameObject.SetActive(true);
                    button_claim.interactable = false;
                }
                panel_completed.SetActive(false);
            }
            else
            {
                button_claim.gameObject.SetActive(false);
                panel_completed.SetActive(true);
            }
        }
        else
        {
            if (dataC.achievementsCompletion[choosedBuilding, choosedAchievement] == 0)
            {
                // Track 10 progress, e.g. allMLvl 8: 8*25 = 200 gives multiplier 2. The progress
                // of 400 then reaches thresholds up to index 6, which is 400.
                if (dataC.allMLvl*25*masterlvl_multiplier >= achivementsValues[choosedAchievement])
                {
                    button_claim.gameObject.SetActive(true);
                    button_claim.interactable = true;
                }
                else
                {
                    button_claim.gameObject.SetActive(true);
                    button_claim.interactable = false;
                }
                panel_completed.SetActive(false);
            }
            else
            {
                button_claim.gameObject.SetActive(false);
                panel_completed.SetActive(true);
            }
        }
        
    }

    public void ChooseBuilding(int number)
    {
        choosedBuilding = number;
        SetToggles();
        SetMedals();
        // The selection is reset to tier 0. CheckFirstAvailable then moves it to the first
        // unclaimed tier of the new track, which the label below names.
        choosedAchievement = 0;
        CheckFirstAvailable(choosedBuilding);
        if (choosedBuilding < 10)
        {
            text_level.text = dataC.buildings[choosedBuilding].objectNameLocalized + " LVL " + achivementsValues[choosedAchievement].ToString();
        }
        else
        {
            text_level.text = LocalizationManager.GetTranslation("ALL BUSINESS") + " LVL " + achivementsValues[choosedAchievement].ToString();
        }
    }

    public void ChooseAchievement(int number)
    {
        choosedAchievement = number;
        CheckButton();
        if (choosedBuilding < 10)
        {
            text_level.text = dataC.buildings[choosedBuilding].objectNameLocalized + " LVL " + achivementsValues[choosedAchievement].ToString();
        }
        else
        {
            text_level.text = LocalizationManager.GetTranslation("ALL BUSINESS") + " LVL " + achivementsValues[choosedAchievement].ToString();
        }
            
        // number indexes both achivementsValues and medals, so the medal order in the list must
        // follow the tier order.
        medalFrame.transform.position = medals[number].transform.position;
    }

    public void CheckDots()
    {
        UpdateMasterLvlMultiplier();
        bool needsDot = false;
        // A track gets a dot when any unclaimed tier is already reached. The inner loop stops at
        // the first such tier, and needsDot is reset for each track.
        for (int i = 0; i < 11; i++)
        {
            needsDot = false;
            for (int j = 0; j < 55; j++)
            {
                if (dataC.achievementsCompletion[i, j] == 0)
                {
                    if(i < 10)
                    {
                        if (dataC.buildings[i].lvl >= achivementsValues[j])
                        {
                            needsDot = true;
                            break;
                        }
                    }
                    else
                    {
                        if (dataC.allMLvl * 25 * masterlvl_multiplier >= achivementsValues[j])
                        {
                            needsDot = true;
                            break;
                        }
                    }
                    
                }
            }
            if (needsDot)
            {
                notificationDots[i].SetActive(true);
            }
            else
            {
                notificationDots[i].SetActive(false);
            }
                
        }
        // Called once, after every track dot has been set.
        ui.CheckAchievementsDot();
    }

    private void UpdateMasterLvlMultiplier()
    {
        // Bands on allMLvl*25: below 100 gives 1, 100–499 gives 2, 500–1999 gives 4, and 2000 or
        // more gives 10. For example, allMLvl 20 gives 500, so the multiplier is 4.
        if (dataC.allMLvl * 25 < 100)
        {
            masterlvl_multiplier = 1;
        }
        else if (dataC.allMLvl * 25 >= 100 && dataC.allMLvl * 25 < 500)
        {
            masterlvl_multiplier = 2;
        }
        else if (dataC.allMLvl * 25 >= 500 && dataC.allMLvl * 25 < 2000)
        {
            masterlvl_multiplier = 4;
        }
        else if(dataC.allMLvl * 25 >= 2000)
        {
            masterlvl_multiplier = 10;
        }
    }

    private void SetToggles()
    {
        // Only toggles whose pressed flag disagrees with the selection are changed. pressed is set
        // before Toggle is called.
        for (int i = 0; i < toggles.Count; i++)
        {
            if (i == choosedBuilding)
            {
                if (!togglesControllers[i].pressed)
                {
                    togglesControllers[i].pressed = true;
                    togglesControllers[i].Toggle();
                }
            }
            else
            {
                if (togglesControllers[i].pressed)
                {
                    togglesControllers[i].pressed = false;
                    togglesControllers[i].Toggle();
                }
            }
        }
    }

    private void SetMedals()
    {
        // Each tier gets a sprite: medalCompleted when claimed, medalActive when reached but
        // unclaimed, and medalUnactive otherwise.
        for (int i = 0; i < medals.Count; i++)
        {
            if(choosedBuilding < 10)
            {
                if (dataC.achievementsCompletion[choosedBuilding, i] == 0)
                {
                    if (dataC.buildings[choosedBuilding].lvl >= achivementsValues[i])
                    {
                        medals[i].sprite = medalActive;
                    }
                    else
                    {
                        medals[i].sprite = medalUnactive;
                    }
                }
                else
                {
                    medals[i].sprite = medalCompleted;
                }
            }
            else
            {

                if (dataC.achievementsCompletion[choosedBuilding, i] == 0)
                {
                    if (dataC.allMLvl*25*masterlvl_multiplier >= achivementsValues[i])
                    {
                        medals[i].sprite = medalActive;
                    }
                    else
                    {
                        medals[i].sprite = medalUnactive;
                    }
                }
                else
                {
                    medals[i].sprite = medalCompleted;
                }
            }
            
        }
    }

    public void ClaimDiamonds()
    {
        // This does not test the threshold itself. It relies on button_claim being interactable
        // only for a reached, unclaimed tier.
        ui.AddDiamonds(5f);
        dataC.achievementsCompletion[choosedBuilding, choosedAchievement] = 1;
        CheckButton();
        SetMedals();
        CheckDots();
        CheckCompletedMedalsAmount();
        // Moves the selection to the first unclaimed tier in this track's leading run of claimed
        // tiers, and names it in the label as a tap on its medal would.
        CheckFirstAvailable(choosedBuilding);
        ChooseAchievement(choosedAchievement);
    }

    public void ExitWindow()
    {
        savingScript.SaveAllData();
        window_achievements.SetActive(false);
    }
}
