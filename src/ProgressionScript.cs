/*
 * Runs one building's progression: the levels bought with money, the timed production cycle that
 * pays income, offline earnings and persistence. Awake copies the building's tuning values from
 * dataC.parameters by objectNumber. Start and IncrementLvl then derive the price, master levels
 * and income from lvl, while Update advances the cycle every frame and pays dataC at the end of
 * each cycle. Purchases come through ProgressionUIPanel, which also displays the results, and the
 * panel's multiplier decides how many levels one purchase buys. Save and Load run only through
 * SavingScript's events while the component is enabled, and they are keyed by objectIDN.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProgressionScript : MonoBehaviour
{
    private DataContainer dataC;
    public ProgressionUIPanel progressionUIPanel;

    private SavingScript savingScript;
    private UI ui;
    private QuestSystem questSystem;

    public string objectname;
    public string objectNameLocalized;

    public int lvl;
    /// <summary>
    /// Count of completed steps of 25 * masterlvl_multiplier levels. Each new step halves
    /// productionTime or doubles incomeMLvlMultiplier.
    /// </summary>
    public int masterlvl;
    /// <summary>
    /// Works like masterlvl, but the step is also scaled by dataC.prestigeLvl. Each completed step
    /// adds a floor and a person to the tower.
    /// </summary>
    public int masterLvl_floor;

    /// <summary>
    /// Widens the master level step as lvl grows: 1 below 100, 2 below 500, 4 below 2000, then 10.
    /// </summary>
    public int masterlvl_multiplier = 1;

    /// <summary>
    /// objectNumber selects the tuning row in dataC.parameters and the localized name. objectIDN is
    /// the tower index used for floors, save keys and the x position (objectIDN * 285).
    /// </summary>
    public int objectNumber;
    public double income;
    public double upgradePrice;

    public int objectIDN;

    /// <summary>
    /// productionTime is the length of one income cycle in seconds. actualTime is the number of
    /// seconds left in the current cycle, shown by UpdateTimer and used for offline income.
    /// </summary>
    public float productionTime;
    public float actualTime;

    /// <summary>
    /// All four multipliers scale income in UpdateincomeSec and are saved in slots 4 to 7.
    /// </summary>
    public double upgradesMultiplier = 1;
    public double incomeMLvlMultiplier = 1;
    public double staffMultiplier = 1;
    public double bonusMultiplier = 1;

    public GameObject uiPanel;

    private SpriteRenderer spriteRen;

    private bool incomeSliderStarted = false;
    private bool waitForPopupClick = false;

    /// <summary>
    /// Progress through the current cycle, from 0 to 1; reaching 1 pays income.
    /// </summary>
    public float slider_t = 0;
    public Slider slider_income = null;
    public TextMeshProUGUI text_timer;

    public double upgradeStartPrice;
    public double incomeConstance;
    public int startProductionTime;
    public float upgradePriceMultiplier;

    private List<int> stacksSpawnPoints;

   

    private void Awake()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;

        spriteRen = GetComponent<SpriteRenderer>();

        progressionUIPanel = uiPanel.GetComponent<ProgressionUIPanel>();

        savingScript = SavingScript.Instance;

        stacksSpawnPoints = new List<int>();

        // dataC.parameters is indexed by objectNumber, so objectNumber must hold a valid row index
        // by the time Awake runs.
        upgradeStartPrice = dataC.parameters[objectNumber].upgradeStartPrice;
        incomeConstance = dataC.parameters[objectNumber].incomeConstance;
        startProductionTime = dataC.parameters[objectNumber].startProductionTime;
        upgradePriceMultiplier = dataC.parameters[objectNumber].upgradePriceMultiplier;
    }

    private void Start()
    {
        LocalizeName();
        questSystem = QuestSystem.Instance;

        // CalculatePrice returns 0 when the panel multiplier is -1.
        upgradePrice = CalculatePrice(progressionUIPanel.multiplier);

        // A building not yet bought starts with the configured cycle length. A bought one keeps
        // the productionTime it already holds and resumes its countdown.
        if (lvl == 0)
        {
            productionTime = startProductionTime;

            progressionUIPanel.UpdateIncomeText();
        }

        if(lvl > 0)
        {
            UpdateMasterLvlMultiplier();

            progressionUIPanel.HideStartImage();
            incomeSliderStarted = true;

            StartCoroutine(UpdateTimer());
           
            UpdateUI();
        }

        // Cycles of 0.5 s or less show the animated slider instead of a moving bar.
        if (productionTime <= 0.5f)
        {
            progressionUIPanel.ActivateAnimSlider();
        }
        else
        {
            progressionUIPanel.ShowSliderWhite();
        }
    }

    private void Update()
    {
        UpdateIncomeSlider();
    }

    public void IncrementLvl()
    {
        // The whole batch is charged at once, using the price already stored in upgradePrice,
        // which the panel recomputes just before calling. lvl then rises one step at a time, so
        // every milestone inside the batch fires.
        if (upgradePrice <= dataC.money)
        {
            dataC.SpawnPopupLvl(new Vector2(objectIDN * 285, Camera.main.transform.position.y + 20));
            dataC.ShowLvlGradient(new Vector2(objectIDN * 285, -38));

            dataC.RemoveMoney(upgradePrice);
            

            for (int i = 0; i < progressionUIPanel.multiplier; i++)
            {
                lvl += 1;

                // The multiplier must be refreshed first, because both master level values divide
                // by it.
                UpdateMasterLvlMultiplier();
                UpdateMasterLvl();
                UpdateMasterLvlFloor();

                // The first level opens the building: its first floor and person are added and the
                // countdown display starts.
                if (lvl == 1)
                {
                    progressionUIPanel.HideStartImage();

                    dataC.AddFloor(objectNumber, objectIDN, 0);
                    dataC.AddPerson(dataC.numberOfFloorsInOneTower[objectIDN] - 1, 8, objectIDN);

                    StartCoroutine(UpdateTimer());
                }

                // masterlvl is lvl / (25 * masterlvl_multiplier) rounded down, so this test is
                // true exactly when lvl is a multiple of that step. With multiplier 1, lvl 50
                // gives masterlvl 2, and 2 * 1 * 25 = 50.
                if (lvl == masterlvl * masterlvl_multiplier * 25 && lvl > 0)
                {      
                    DecreaseProductionTimeLvl();

                    SoundController.Instance.PlaySound(5);                 
                }

                // Same test, with the step also scaled by dataC.prestigeLvl. At prestige 2 and
                // multiplier 1, a floor is added at lvl 50 but not at lvl 25.
                if (lvl == masterLvl_floor * masterlvl_multiplier * 25 * dataC.prestigeLvl && lvl > 0)
                {                   
                    dataC.AddFloor(objectNumber, objectIDN, 0);
                    dataC.AddPerson(dataC.numberOfFloorsInOneTower[objectIDN] - 1, 8, objectIDN);
                }

                // lvl is checked at every step, so these unlocks fire once, when a purchase passes
                // level 50.
                if(lvl == 50 && objectNumber == 0)
                {
                    questSystem.questButton.SetActive(true);
                }

                if (lvl == 50 && objectNumber == 1)
                {
                    ui.specialOfferCounter = 3600;
                    ui.dailyRewardButton.SetActive(true);

                    ui.CheckSpecialOffer();
                }


                ui.CHeckPanelsVisibilityEvent();
            }

           

            // Income is recomputed once after the batch, because it depends on lvl and on
            // multipliers that the milestones may have doubled.
            UpdateincomeSec();
            
            dataC.CheckAllLvl();
        }     

        if (incomeSliderStarted == false)
        {
            incomeSliderStarted = true;
        }

    }

    /// <summary>
    /// Sums the cost of the next globalMultiplier levels, where each level costs upgradeStartPrice
    /// * upgradePriceMultiplier^level. With start price 10, multiplier 2, lvl 3 and
    /// globalMultiplier 2, that is 80 + 160 = 240. A value of -1 or 0 yields 0.
    /// </summary>
    public double CalculatePrice(int globalMultiplier)
    {
        double upgradePrice = 0;

        if(globalMultiplier != -1)
        {
            for (int i = 0; i < globalMultiplier; i++)
            {
                upgradePrice += upgradeStartPrice * Math.Pow(upgradePriceMultiplier, lvl + i);
            }
        }

        return upgradePrice;
    }       

    public void UpdateincomeSec()
    {
        // Income per cycle is proportional to lvl, so it stays 0 until the building is bought.
        // prestigeMultiplier is a percentage: income 1000 with prestigeMultiplier 50 becomes 1500.
        income = incomeConstance * lvl * incomeMLvlMultiplier * upgradesMultiplier * staffMultiplier * dataC.globalIncomeMultiplier * dataC.allIncomeMultiplier * bonusMultiplier;

        // + prestige income bonus
        income += income*(dataC.prestigeMultiplier/100d);
              
    }

    public void UpdateUI()
    {
        UpdateincomeSec();
        progressionUIPanel.UpdateTexts();
    }

    private void UpdateMasterLvl()
    {
        // Below one step masterlvl is 0. Otherwise integer division counts the completed steps, so
        // lvl 130 with multiplier 2 gives 2.
        if(lvl < 25 * masterlvl_multiplier)
        {
            masterlvl = 0;
        }
        else
        {
            masterlvl = lvl / (25 * masterlvl_multiplier);
        }
    }

    private void UpdateMasterLvlMultiplier()
    {
        if (lvl < 100)
        {
            masterlvl_multiplier = 1;
        }
        else if (lvl >= 100 && lvl < 500)
        {
            masterlvl_multiplier = 2;
        }
        else if (lvl >= 500 && lvl < 2000)
        {
            masterlvl_multiplier = 4;
        }
        else if (lvl >= 2000)
        {
            masterlvl_multiplier = 10;
        }
    }

    private void UpdateMasterLvlFloor()
    {
        if (lvl < 25*masterlvl_multiplier)
        {
            masterLvl_floor = 0;
        }
        else
        {
            // The guard ignores prestigeLvl but the division includes it, so at prestige 2, lvl 30
            // still gives 30 / 50 = 0.
            masterLvl_floor = lvl / (25 * dataC.prestigeLvl * masterlvl_multiplier);
        }
    }
    

    /// <summary>
    /// Each master level milestone halves the cycle while it is above 0.5 s, for example 8, 4, 2,
    /// 1, 0.5. Once the cycle is at 0.5 s or less, the milestone doubles incomeMLvlMultiplier
    /// instead.
    /// </summary>
    private void DecreaseProductionTimeLvl()
    {
        if(productionTime > 0.5f)
        {
            productionTime /= 2f;

            actualTime = slider_t * productionTime;
        }
        else
        {
            incomeMLvlMultiplier *= 2;
        }

        if (productionTime <= 0.5f)
        {
            progressionUIPanel.ActivateAnimSlider();
        }
        else
        {
            progressionUIPanel.ShowSliderWhite();
        }
    }

    /// <summary>
    /// Applies the same rule to bonuses: the cycle is divided by value while it is above 0.5 s;
    /// otherwise bonusMultiplier is multiplied by value.
    /// </summary>
    public void DecreaseProductionTimeBonus(int value)
    {
        if (productionTime > 0.5f)
        {
            productionTime /= value;
        }
        else
        {
            bonusMultiplier *= value;
        }
    }


    /// <summary>
    /// Drives the production cycle from Update. It does nothing without a slider or while income is
    /// 0, so unbought buildings never pay.
    /// </summary>
    public void UpdateIncomeSlider()
    {
        if(slider_income != null)
        {
            if(income > 0)
            {
                // The bar itself moves only for cycles longer than 0.5 s; shorter cycles use the
                // panel's animated slider.
                if (productionTime > 0.5f && slider_income.IsActive())
                {
                    slider_income.value = Mathf.Lerp(slider_income.minValue, slider_income.maxValue, slider_t);
                }              


                if (slider_t < 1)
                {
                    // Adding deltaTime / productionTime makes one cycle last productionTime
                    // seconds, and actualTime counts down what remains. At productionTime 4 and
                    // slider_t 0.25, 3 seconds remain.
                    slider_t += Time.deltaTime / productionTime;

                    actualTime = -(productionTime * slider_t) + productionTime;
                }
                else if (slider_t >= 1)
                {
                    // The frame that finds slider_t at 1 or more pays and resets without
                    // advancing, so a cycle spans at least two frames. The payout is scaled by
                    // ui.tvADMultiplier and ui.iAPX2Multiplier.
                    slider_t = 0;
                    actualTime = productionTime;
                    dataC.AddMoney(income * ui.tvADMultiplier * ui.iAPX2Multiplier);
                }
            }
        }
    }

    /// <summary>
    /// Removes the newest entry from stacksSpawnPoints. Once none remain, the cycle restarts from
    /// zero and waitForPopupClick is cleared.
    /// </summary>
    public void ClickPopUp()
    {
        if (stacksSpawnPoints.Count > 0)
            stacksSpawnPoints.RemoveAt(stacksSpawnPoints.Count - 1);

        if (stacksSpawnPoints.Count == 0)
        {
            slider_t = 0;
            actualTime = productionTime;
            waitForPopupClick = false;
        }
    }   

    /// <summary>
    /// Started at level 1 or when a bought building loads. It resets actualTime to a full cycle,
    /// then rewrites the countdown once a second as HH:MM:SS; for example, 3725 s shows 01:02:05.
    /// </summary>
    private IEnumerator UpdateTimer()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);
        actualTime = productionTime;
        
        while (true)
        {
            int hours = (int)(actualTime / 3600);
            int minutes = (int)((actualTime % 3600) / 60);
            int seconds = (int)((actualTime % 3600) % 60);

            text_timer.text = hours.ToString("D2") + ":" + minutes.ToString("D2") + ":" + seconds.ToString("D2");

            yield return wait;
        }     
    }

    
    /// <summary>
    /// objectNumber values 0 to 9 map to translation keys; any other value leaves
    /// objectNameLocalized as it was.
    /// </summary>
    private void LocalizeName()
    {
        switch (objectNumber)
        {
            case 0:
                objectNameLocalized = LocalizationManager.GetTranslation("APARTMENT");
                break;
            case 1:
                objectNameLocalized = LocalizationManager.GetTranslation("OFFICE");
                break;
            case 2:
                objectNameLocalized = LocalizationManager.GetTranslation("PIZZA RESTAURANT");
                break;
            case 3:
                objectNameLocalized = LocalizationManager.GetTranslation("CAFE");
                break;
            case 4:
                objectNameLocalized = LocalizationManager.GetTranslation("PUB");
                break;
            case 5:
                objectNameLocalized = LocalizationManager.GetTranslation("ELECTRONICS STORE");
                break;
            case 6:
                objectNameLocalized = LocalizationManager.GetTranslation("CANDY STORE");
                break;
            case 7:
                objectNameLocalized = LocalizationManager.GetTranslation("CLOTHING STORE");
                break;
            case 8:
                objectNameLocalized = LocalizationManager.GetTranslation("ARCADE");
                break;
            case 9:
                objectNameLocalized = LocalizationManager.GetTranslation("BANK");
                break;          
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the income earned during savingScript.secondsDifference and moves actualTime
    /// forward, so the cycle resumes at the right point. Income is recomputed first so that the
    /// current multipliers apply.
    /// </summary>
    public double AddToOfflineIncome()
    {
        UpdateincomeSec();

        if (lvl > 0)
        {
            // Time away that is shorter than the remaining cycle pays nothing and only shortens
            // the countdown.
            if (savingScript.secondsDifference < actualTime)
            {
                actualTime -= savingScript.secondsDifference;

                return 0;
            }
            else
            { 
                // With productionTime 10, actualTime 4 and 25 s away: loops = 2, actualTime = 10 -
                // (25 - 20) = 5, and the method returns 2 * income.
                if (savingScript.secondsDifference > productionTime)
                {
                    // calculate number of loops
                    float loops = Mathf.Floor(savingScript.secondsDifference / productionTime);

                    // calculate first decreased timer
                    actualTime = productionTime - (savingScript.secondsDifference - loops * productionTime);

                    // calculate income
                    return loops * income;
                }
                else
                {
                    // Time away between the remaining time and one full cycle completes exactly
                    // one cycle. With actualTime 4, productionTime 10 and 7 s away, 3 s pass in
                    // the next cycle, so actualTime becomes 7.
                    float remainderSec = savingScript.secondsDifference - actualTime;
                    actualTime = productionTime - remainderSec;
                    return income;
                }
            }
        }

        return 0;
      
    }

    private void Save()
    {
        // Keys are "D" + objectIDN + a slot digit from 0 to 8, so building 3 uses D30 to D38. The
        // slot digits must match those in Load.
        savingScript.SaveInt(lvl, "D" + objectIDN.ToString() + "0");
        savingScript.SaveInt(masterlvl, "D" + objectIDN.ToString() + "1");

        savingScript.SaveInt(masterLvl_floor, "D" + objectIDN.ToString() + "2");

        savingScript.SaveFloat(productionTime, "D" + objectIDN.ToString() + "3");

        savingScript.SaveDouble(incomeMLvlMultiplier, "D" + objectIDN.ToString() + "4");
        savingScript.SaveDouble(upgradesMultiplier, "D" + objectIDN.ToString() + "5");
        savingScript.SaveDouble(staffMultiplier, "D" + objectIDN.ToString() + "6");
        savingScript.SaveDouble(bonusMultiplier, "D" + objectIDN.ToString() + "7");

        // actualTime is stored only for cycles above 0.5 s, matching the same test in Load.
        if (productionTime > 0.5f)
        {
            savingScript.SaveFloat(actualTime, "D" + objectIDN.ToString() + "8");
        }
    }

    private void Load()
    {
        lvl = savingScript.LoadInt("D" + objectIDN.ToString() + "0");
        masterlvl = savingScript.LoadInt("D" + objectIDN.ToString() + "1");
        masterLvl_floor = savingScript.LoadInt("D" + objectIDN.ToString() + "2");

        productionTime = savingScript.LoadFloat("D" + objectIDN.ToString() + "3");

        // Saves without slot 4, unless the load comes from cloud, fall back to neutral multipliers
        // of 1.
        if (SaveSystem.HasKey("D" + objectIDN.ToString() + "4") == true || savingScript.loadFromCloud == true)
        {
            incomeMLvlMultiplier = savingScript.LoadDouble("D" + objectIDN.ToString() + "4");
            upgradesMultiplier = savingScript.LoadDouble("D" + objectIDN.ToString() + "5");
            staffMultiplier = savingScript.LoadDouble("D" + objectIDN.ToString() + "6");
            bonusMultiplier = savingScript.LoadDouble("D" + objectIDN.ToString() + "7");   
        }
        else
        {
            upgradesMultiplier = 1;
            incomeMLvlMultiplier = 1;
            staffMultiplier = 1;
            bonusMultiplier = 1;           
        }

        // Cycles of 0.5 s or less keep their current actualTime, because Save writes no value for
        // them.
        if (productionTime > 0.5f)
        {
            actualTime = savingScript.LoadFloat("D" + objectIDN.ToString() + "8");
        }
    }

    private void OnEnable()
    {
        // Saving and loading follow SavingScript's static events, so a disabled building is
        // neither saved nor loaded. OnDisable removes each handler added here.
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;      

        UI.updateProgressionUIEvent += UpdateUI;
    }

    private void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
      
        UI.updateProgressionUIEvent -= UpdateUI;
    }

    //Stop Methods
    public void StopUIEvent()
    {
        // Detaches only the UI refresh; saving and loading stay subscribed.
        UI.updateProgressionUIEvent -= UpdateUI;
    }
}
