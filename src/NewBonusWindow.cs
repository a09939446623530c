/*
 * Shows a bonus reward window that raises one random bonus of a random owned building by 10 and
 * animates the change. SetWindow picks the building and bonus with RandomBonus, fills in the texts
 * and sliders, and then starts SliderAnimation. When all three bonuses of a building reach 30,
 * CheckIfLvlUp raises the building's level, resets its bonuses and speeds up its production. The
 * window cannot be closed while the animation is running, and on exit it saves the data and
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using I2.Loc;

public class NewBonusWindow : MonoBehaviour
{
    BonusesPanelController bonusesPanelController;
    SavingScript savingScript;

    public List<Sprite> sprite_buildings;

    public TextMeshProUGUI text_buildiingType;
    public TextMeshProUGUI text_lvl;
    public TextMeshProUGUI text_multiplier;
    public GameObject icon_building;

    Image img_icon_building;

    public List<Slider> sliders;

    public GameObject slider_white;

    RectTransform rect_slider_white;

    /// <summary>
    /// Both start at -1 and are set by RandomBonus before any slider or list is indexed with them.
    /// </summary>
    private int buildingType = -1;
    private int bonusNumber = -1;

    /// <summary>
    /// Progress from 0 to 1 of the slider tween; it grows by deltaTime / 0.5, so a full tween takes
    /// about half a second.
    /// </summary>
    private float slider_t;
    private float sliderStartValue;

    bool animateSlider;
    bool animationWorking;
    bool bonusRaised;

    /// <summary>
    /// Candidate bonus indices (0 to 2) for the current draw, rebuilt on each RandomBonus call.
    /// </summary>
    List<int> randValues;

    void Awake()
    {
        bonusesPanelController = BonusesPanelController.Instance;
        savingScript = SavingScript.Instance;

        img_icon_building = icon_building.GetComponent<Image>();
        rect_slider_white = slider_white.GetComponent<RectTransform>();

        randValues = new List<int>();
    }

    void Update()
    {
        if (animateSlider)
        {
            UpdateSlider();
        }
    }

    public void SetWindow(int golden)
    {
        RandomBonus(golden);
        text_buildiingType.text = LocalizationManager.GetTranslation(bonusesPanelController.bonuses[buildingType].buildingName);
        text_lvl.text = "LVL " + bonusesPanelController.bonuses[buildingType].lvl.ToString();
        // The speed multiplier is level times 5, for example level 3 shows X15; level 0 shows X1.
        if (bonusesPanelController.bonuses[buildingType].lvl > 0)
        {
            text_multiplier.text = "<sprite=3> " + LocalizationManager.GetTranslation("SPEED") + " X" + (bonusesPanelController.bonuses[buildingType].lvl * 5).ToString();
        }
        else
        {
            text_multiplier.text = "<sprite=3> " + LocalizationManager.GetTranslation("SPEED") + " X1";
        }
        img_icon_building.sprite = sprite_buildings[buildingType];

        for (int i = 0; i < 3; i++)
        {
            // The raised bonus starts its slider 10 lower than the stored value so the animation
            // can grow it back, for example stored 20 appears as 10 and animates to 20.
            if (i == bonusNumber && bonusRaised)
            {
                sliders[i].value = bonusesPanelController.bonuses[buildingType].bonus_value[i] - 10;
            }
            else
            {
                sliders[i].value = bonusesPanelController.bonuses[buildingType].bonus_value[i];
            }
        }

        StartCoroutine(SliderAnimation());
    }

    private void RandomBonus(int golden)
    {
        randValues.Clear();
        BuildingNumber();

        // With golden 0 any of the three bonuses can be drawn, including one already at 30, which
        // then is not raised.
        if (golden == 0)        // Losowanie z uzyciem wszystkich jego bonusów
        {
            for (int i = 0; i < 3; i++)
            {
                randValues.Add(i);
            }
        }
        else
        {
            // Losowanie z uzyciem bonusów ktore nie sa jeszcze maksymalne
            for (int i = 0; i < 3; i++)
            {
                if (bonusesPanelController.bonuses[buildingType].bonus_value[i] != 30)
                {
                    randValues.Add(i);
                }
            }
        }

        // Only happens with golden set, when all three bonuses are at 30: the level-up resets them
        // to 0 and the draw is repeated.
        if (randValues.Count != 0) // Jezeli wszystkie bonusy sa pelne, losowanie nie ma sensu
        {
            bonusNumber = randValues[Random.Range(0, randValues.Count)];

            if (bonusesPanelController.bonuses[buildingType].bonus_value[bonusNumber] < 30)
            {
                bonusesPanelController.bonuses[buildingType].bonus_value[bonusNumber] += 10;
                bonusRaised = true;
            }
        }
        else
        {
            CheckIfLvlUp();
            RandomBonus(golden);
        }
    }

    /// <summary>
    /// Draws a building index from 0 to 8 and redraws until it hits one with a level above zero, so
    /// at least one such building must exist for it to return.
    /// </summary>
    void BuildingNumber()
    {
        int rand = Random.Range(0, 9);
        if (bonusesPanelController.buildings[rand].lvl <= 0)
        {
            BuildingNumber();
        }
        else
        {
            buildingType = rand;
        }
    }

    public void ExitWindow()
    {
        // Ignored while SliderAnimation runs, so the window cannot close before the level-up
        // check.
        if (!animationWorking)
        {
            bonusesPanelController.ReloadEvent();
            savingScript.SaveAllData();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Waits 0.2 seconds, tweens the slider for 0.68 seconds, then flashes a white overlay on that
    /// slider for 0.3 seconds and checks for a level-up after a further 0.3 seconds.
    /// </summary>
    IEnumerator SliderAnimation()
    {
        animationWorking = true;
        yield return new WaitForSeconds(0.2f);
        sliderStartValue = sliders[bonusNumber].value;
        animateSlider = true;
        yield return new WaitForSeconds(0.68f);
        animateSlider = false;
        rect_slider_white.anchoredPosition = sliders[bonusNumber].GetComponent<RectTransform>().anchoredPosition;
        slider_white.SetActive(true);
        yield return new WaitForSeconds(0.3f);
        slider_white.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        CheckIfLvlUp();

        animationWorking = false;
    }

    private void UpdateSlider()
    {
        // Interpolates the chosen slider from its start value to start plus 10 as slider_t goes
        // from 0 to 1.
        sliders[bonusNumber].value = Mathf.Lerp(sliderStartValue, sliderStartValue + 10, slider_t);
        if (slider_t < 1)
        {
            slider_t += Time.deltaTime / 0.5f;
        }
    }

    private void CheckIfLvlUp()
    {
        int counter = 0;
        for (int i = 0; i < 3; i++)
        {
            if (bonusesPanelController.bonuses[buildingType].bonus_value[i] == 30)
            {
                counter++;
            }
        }

        // A level-up needs all three bonuses at exactly 30; the level rises by 1, the bonuses go
        // back to 0, and the building's production time bonus is set from level times 5.
        if (counter == 3)
        {
            bonusesPanelController.bonuses[buildingType].lvl += 1;
            text_lvl.text = "LVL " + bonusesPanelController.bonuses[buildingType].lvl.ToString();
            text_multiplier.text = "<sprite=3> " + LocalizationManager.GetTranslation("SPEED") + " X" + (bonusesPanelController.bonuses[buildingType].lvl * 5).ToString();
            for (int i = 0; i < 3; i++)
            {
                bonusesPanelController.bonuses[buildingType].bonus_value[i] = 0;
            }
            bonusesPanelController.buildings[buildingType].DecreaseProductionTimeBonus(bonusesPanelController.bonuses[buildingType].lvl * 5);
            bonusesPanelController.buildings[buildingType].UpdateincomeSec();
        }
    }
}
