/*
 * Displays and drives the upgrade panel for the ProgressionScript found on objectToUpgrade. The
 * panel holds the purchase multiplier, which is either ui.globalMultiplier or, in MAX mode (-1),
 * the number of levels current money can buy. It pushes the matching price into
 * progressionScript.upgradePrice. Upgrade buys through IncrementLvl and then refreshes texts,
 * tutorials and quests, while a coroutine keeps the price and button state in step with money once
 * a second. UI events trigger multiplier changes, price checks and visibility checks while the
 * panel is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ProgressionUIPanel : MonoBehaviour, IPointerClickHandler
{
    private UI ui;
    private DataContainer dataC;
    private QuestSystem questSystem;

    /// <summary>
    /// Tower index of this panel. It picks the camera target and the previous building in
    /// dataC.buildings used by CheckVisibility.
    /// </summary>
    public int idx;

    public TextMeshProUGUI text_title;
    public TextMeshProUGUI text_lvl;

    public TextMeshProUGUI text_income;

    public TextMeshProUGUI text_upgradeMultiplier;
    public TextMeshProUGUI text_upgradePrice;

    public TextMeshProUGUI text_nextMultiplier;
    public TextMeshProUGUI text_nextMlvl;
    

    public Slider slider_income;
    public Slider slider_lvl;

    public Button button_upgrade;

    /// <summary>
    /// In MAX mode, ChangeMultiplier sets this to the computed count, at least 1; otherwise it
    /// copies ui.globalMultiplier.
    /// </summary>
    public int multiplier;
    public GameObject objectToUpgrade;
    public GameObject sliderAnimObject;
    public GameObject sliderAnimWhite;
    public GameObject sliderStartImage;

    private ProgressionScript progressionScript;

    public Image icon;

    public Sprite img_icon_n;
    public Sprite img_icon_w;

    private CanvasGroup cg;

    WaitForSeconds wait = new WaitForSeconds(0.2f);
  

    void Awake()
    {        
        progressionScript = objectToUpgrade.GetComponent<ProgressionScript>();
        dataC = DataContainer.Instance;
        ui = UI.Instance;

        cg = GetComponent<CanvasGroup>();
    }

    void Start()
    {
        questSystem = QuestSystem.Instance;

        // The multiplier must be set before the price, because CalculatePrice uses it.
        ChangeMultiplier();
        progressionScript.upgradePrice = progressionScript.CalculatePrice(multiplier);

        UpdateLvlSlider();
        UpdateLvlText();

        UpdatePriceTxt();
        UpdateNextMLvlText();

        UpdateIncomeText();

        StartCoroutine(CheckUpgradePriceCoroutine());
    }

   

    void CheckVisibility()
    {
        Debug.Log("check visibility");

        // Before the first prestige, every panel after the first stays hidden and unclickable
        // until the previous building has at least one level. At higher prestige, or for idx 0,
        // the panel is left unchanged.
        if (dataC.prestigeLvl <= 1 && idx > 0)
        {
            if (dataC.buildings[idx - 1].lvl <= 0)
            {
                cg.alpha = 0;
                cg.blocksRaycasts = false;
                cg.interactable = false;
                Debug.Log("not visible");
            }
            else
            {
                cg.alpha = 1;
                cg.blocksRaycasts = true;
                cg.interactable = true;
                Debug.Log("visible");
            }
        }
    }

    public void Upgrade()
    {       
        // Pans the camera to this tower, at x = idx * 285 with y rising 58 per floor, even when
        // the purchase turns out unaffordable.
        ClickDetector.Instance.StartCameraSmoothMovementToPos(new Vector2(idx * 285, -114 + dataC.numberOfFloorsInOneTower[idx] * 58), 540f);
        // The price is recomputed first, because IncrementLvl charges whatever upgradePrice holds.
        progressionScript.upgradePrice = progressionScript.CalculatePrice(multiplier);

        if (progressionScript.upgradePrice <= dataC.money)
        {
            progressionScript.IncrementLvl();
            // After buying, the price is recomputed for the new lvl.
            progressionScript.upgradePrice = progressionScript.CalculatePrice(multiplier);

            UpdateIncomeText();

            UpdateLvlSlider();
            UpdateLvlText();
            UpdatePriceTxt();
            ChangeMultiplier();
            UpdateNextMLvlText();

            ui.ShowAllLevelTutorial();
            ui.ShowPrestigeTutorial();

            questSystem.CheckIfCompleted();
            questSystem.ShowQuest();

            dataC.UpdateMoneyText();

            StartCoroutine(SetIconSprite());
        }
    }

    /// <summary>
    /// Shows img_icon_w for 0.2 s, then returns to img_icon_n.
    /// </summary>
    IEnumerator SetIconSprite()
    {
        icon.sprite = img_icon_w;
        yield return wait;
        icon.sprite = img_icon_n;
    }

    public void UpdateTexts()
    {
        UpdateIncomeText();
        UpdateLvlSlider();
        UpdateLvlText();
        UpdatePriceTxt();
        ChangeMultiplier();
        UpdateNextMLvlText();
    }


    private void UpdateLvlText()
    {
        // The second argument of ui.IntegerSystem is true only for levels above 1000.
        if(progressionScript.lvl > 1000)
        {
            text_lvl.text = ui.IntegerSystem(progressionScript.lvl, true);
        }
        else
        {
            text_lvl.text = ui.IntegerSystem(progressionScript.lvl, false);
        }
    }

    private void UpdateNextMLvlText()
    {       
        if(text_nextMlvl != null)
        {
            // Shows the next master level milestone: lvl 60 with multiplier 1 has masterlvl 2, so
            // 75 is shown.
            text_nextMlvl.text = "<sprite=0> " + ui.IntegerSystem((progressionScript.masterlvl + 1) * 25 * progressionScript.masterlvl_multiplier, false);
        }

        if(text_nextMultiplier != null)
        {
            // The X2 hint uses a different sprite depending on whether the next milestone halves
            // productionTime or doubles income.
            if(progressionScript.productionTime > 0.5f)
            {
                text_nextMultiplier.text = "<sprite=1> X2";
            }
            else
            {
                text_nextMultiplier.text = "<sprite=2> X2";
            }            
        }
    }

    public void UpdateIncomeText()
    {
        // Cycles over 0.5 s show income per cycle; faster ones show a per-second rate. For
        // example, 100 per 0.25 s cycle shows 400 / SEC before the ui multipliers.
        if(progressionScript.productionTime > 0.5f)
        {
            text_income.text = "<sprite=2>  " + ui.IntegerSystem(progressionScript.income * ui.tvADMultiplier * ui.iAPX2Multiplier, true);
        }
        else
        {
            text_income.text = "<sprite=2>  " + ui.IntegerSystem(progressionScript.income * ui.tvADMultiplier * ui.iAPX2Multiplier / progressionScript.productionTime, true) + " / SEC";
        }
    }

    private void UpdateMultiplierTxt()
    {
        if(multiplier != -1)
        {
            text_upgradeMultiplier.text = "<sprite=3> X" + multiplier.ToString();
        }
        else
        {
            text_upgradeMultiplier.text = "<sprite=3> MAX";
        }
       
    }

    private void UpdatePriceTxt()
    {
        text_upgradePrice.text = "<sprite=2> " + ui.IntegerSystem(progressionScript.upgradePrice, true);

        // The upgrade button is interactable only while the current price is affordable.
        if (progressionScript.upgradePrice > dataC.money)
        {
            button_upgrade.interactable = false;
        }
        else
        {
            button_upgrade.interactable = true;
        }
    }

    private void UpdateLvlSlider()
    {
        // Gives the fraction of the current master level step already done: (lvl - masterlvl *
        // step) / step, with step = 25 * masterlvl_multiplier. lvl 60 with multiplier 1 gives (60
        // - 50) / 25 = 0.4.
        slider_lvl.value = (float)(progressionScript.lvl - progressionScript.masterlvl*25* progressionScript.masterlvl_multiplier) / 
            (float)(((progressionScript.masterlvl + 1) * (25* progressionScript.masterlvl_multiplier)) - progressionScript.masterlvl * 25* progressionScript.masterlvl_multiplier);
    }  

    /// <summary>
    /// Used for cycles of 0.5 s or less. It replaces the countdown text with the animated slider
    /// and flashes the white overlay.
    /// </summary>
    public void ActivateAnimSlider()
    {
        if(sliderAnimObject != null)
        {
            sliderAnimObject.SetActive(true);

            progressionScript.text_timer.gameObject.SetActive(false);

            StartCoroutine(SliderAnimStartCoroutine());
        }       
    }

    public void HideStartImage()
    {
        sliderStartImage.SetActive(false);
    }

    public void ShowSliderWhite()
    {
        StartCoroutine(SliderAnimStartCoroutine());
    }

    /// <summary>
    /// Shows the white overlay for one second.
    /// </summary>
    IEnumerator SliderAnimStartCoroutine()
    {
        sliderAnimWhite.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        sliderAnimWhite.SetActive(false);
    }

    /// <summary>
    /// In MAX mode, keeps adding the cost of each next level until the running total reaches money;
    /// the number of levels added before that becomes the multiplier. With start price 10,
    /// multiplier 2, lvl 0 and money 35, the totals are 10, 30 and 70, so the multiplier is 2.
    /// </summary>
    private void ChangeMultiplier()
    {
        if(ui.globalMultiplier == -1)
        {
            double upgradePrice = 0;
            int iteration = 1;

            upgradePrice = progressionScript.upgradeStartPrice *
                Math.Pow(progressionScript.upgradePriceMultiplier, progressionScript.lvl);

            if (dataC.money != Mathf.Infinity)
            {
                while (upgradePrice < dataC.money)
                {
                    upgradePrice += progressionScript.upgradeStartPrice *
                               Math.Pow(progressionScript.upgradePriceMultiplier, progressionScript.lvl + iteration);
                    iteration++;
                }
            }
            else
            {
                // With infinite money the while test could not stop on money, so a fixed 5001
                // extra levels are counted instead, giving multiplier 5001.
                for (int i = 0; i < 5001; i++)
                {
                    upgradePrice += progressionScript.upgradeStartPrice *
                               Math.Pow(progressionScript.upgradePriceMultiplier, progressionScript.lvl + iteration);
                    iteration++;
                }
            }            

            progressionScript.upgradePrice = upgradePrice;
            multiplier = iteration - 1;

            // When not even one level is affordable, the multiplier still stays 1, so the price
            // shown is for one level.
            if(multiplier == 0)
            {
                multiplier = 1;
            }
        }
        else
        {
            multiplier = ui.globalMultiplier;           
        }

        // The final price always comes from CalculatePrice, replacing the running total above.
        progressionScript.upgradePrice = progressionScript.CalculatePrice(multiplier);

        UpdateMultiplierTxt();
        UpdatePriceTxt();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Every second, refreshes the MAX count (in MAX mode only), the price and the button state, so
    /// they follow money changes made elsewhere.
    /// </summary>
    IEnumerator CheckUpgradePriceCoroutine()
    {
        WaitForSeconds wait = new WaitForSeconds(1f);

        while (true)
        {
            if (ui.globalMultiplier == -1)
            {
                ChangeMultiplier();
            }         

            progressionScript.upgradePrice = progressionScript.CalculatePrice(multiplier);

            UpdatePriceTxt();

            yield return wait;
        }
    }

    private void StartPriceCoroutine()
    {
        StartCoroutine(CheckUpgradePriceCoroutine());
    }

    private void OnEnable()
    {
        // The static UI events are subscribed only while the panel is enabled and are removed
        // again in OnDisable.
        UI.changeMultiplierEvent += ChangeMultiplier;
        UI.checkPriceEvent += StartPriceCoroutine;

        UI.CheckProgressionPanelsVisibilityEvent += CheckVisibility;
    }

    private void OnDisable()
    {
        UI.changeMultiplierEvent -= ChangeMultiplier;
        UI.checkPriceEvent -= StartPriceCoroutine;

        UI.CheckProgressionPanelsVisibilityEvent -= CheckVisibility;
    }
}
