/*
 * Draws one bonus entry as three sliders and a level line. While enabled it listens to
 * BonusesPanelController.reloadBonusPanels and, on each raise, reads bonuses[bonusNumber] to set
 * the slider values and the description text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class BonusPanelButtonsController : MonoBehaviour
{
    private BonusesPanelController bonusesPanelController;
    /// <summary>
    /// Index into BonusesPanelController.bonuses; it must be within that array's length.
    /// </summary>
    public int bonusNumber;
    public Slider slider_bonus_1;
    public Slider slider_bonus_2;
    public Slider slider_bonus_3;
    public TextMeshProUGUI text_description;

    private void Start()
    {
        bonusesPanelController = BonusesPanelController.Instance;
    }

    private void SetPanel()
    {
        slider_bonus_1.value = bonusesPanelController.bonuses[bonusNumber].bonus_value[0];
        slider_bonus_2.value = bonusesPanelController.bonuses[bonusNumber].bonus_value[1];
        slider_bonus_3.value = bonusesPanelController.bonuses[bonusNumber].bonus_value[2];

        // The speed figure is the level times 5. Example: level 3 shows "LVL 3" and a speed of X
        // 15.
        if (bonusesPanelController.bonuses[bonusNumber].lvl > 0)
        {     
            text_description.text = "LVL " + bonusesPanelController.bonuses[bonusNumber].lvl + "\n<sprite=3> " +
                                                                    LocalizationManager.GetTranslation("SPEED") + 
                                                                    " X " + 
                                                                    (bonusesPanelController.bonuses[bonusNumber].lvl * 5);
        }
        else
        {        
            text_description.text = LocalizationManager.GetTranslation("NO BONUSES");
        }
    }

    private void OnEnable()
    {
        // OnEnable can run before Start, so the controller is fetched here as well.
        if (bonusesPanelController == null)
        {
            bonusesPanelController = BonusesPanelController.Instance;
        }

        BonusesPanelController.reloadBonusPanels += SetPanel;
    }

    private void OnDisable()
    {
        BonusesPanelController.reloadBonusPanels -= SetPanel;
    }
}
