/*
 * Represents one reward-day button that shows a locked, claimable or claimed state. For days 1 to
 * 7 the state comes from the matching newDayPanelsCollected slot, and any day of 8 or more shares
 * slot 7. Claim marks the slot collected, records the gift time, grants the reward named by
 * rewardType and saves. The rewards window sets day and today before calling SetPanelActive or
 * SetPanelInactive.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewDayPanel : MonoBehaviour
{
    #region VARIABLES

    //public 
    public int day;
    /// <summary>
    /// Amount granted for "diamond" and "ticket" and shown on the label; "over7d" ignores it.
    /// </summary>
    public int reward;
    public string rewardType;

    //panel children
    public GameObject childActive;
    public GameObject childInactive;
    public GameObject imglock;

    public TextMeshProUGUI text_claim;
    public TextMeshProUGUI text_days;
    public TextMeshProUGUI text_reward;

    public Sprite graySprite;
    public Sprite disabledSprite;

    /// <summary>
    /// Set by the rewards window; when true the day label is tinted gold.
    /// </summary>
    public bool today;

    //script references
    private Image img_button;
    private Button button;
    private NewDailyRewardsWIndow rewardWindow;
    private UI ui;
    private DataContainer dataC;
    private SavingScript savingScript;

    #endregion

    #region METHODS

    private void Awake()
    {
        button = GetComponent<Button>();
        rewardWindow = FindObjectOfType<NewDailyRewardsWIndow>();
        ui = FindObjectOfType<UI>();
        savingScript = SavingScript.Instance;

        img_button = button.GetComponent<Image>();
        dataC = DataContainer.Instance;
    }

    private void Start()
    {
        text_days.text = "DAY " + day;
        text_reward.text = ui.IntegerSystem(reward, false);
    }

    /// <summary>
    /// Locked look: button disabled, claim text hidden, disabled sprite and lock icon shown.
    /// </summary>
    public void SetPanelInactive()
    {
        Debug.Log("panel inactive");
        childActive.SetActive(true);
        childInactive.SetActive(false);

        text_claim.gameObject.SetActive(false);
        button.interactable = false;
        img_button.sprite = disabledSprite;
        imglock.SetActive(true);
    }

    public void SetPanelActive()
    {
        // A collected flag of 0 means unclaimed and makes the button claimable; other values pass
        // display to SetPanelCollected.
        if (day < 8)
        {
            if (dataC.newDayPanelsCollected[day] == 0)
            {
                button.interactable = true;
                childActive.SetActive(true);
                childInactive.SetActive(false);
                text_claim.text = "CLAIM";

                imglock.SetActive(false);
            }
            else
            {
                SetPanelCollected();
            }
        }
        else
        {
            if (dataC.newDayPanelsCollected[7] == 0)
            {
                button.interactable = true;
                childActive.SetActive(true);
                childInactive.SetActive(false);
                text_claim.text = "CLAIM";

                imglock.SetActive(false);
            }
            else
            {
                SetPanelCollected();
            }
        }

        if (today)
        {
            text_days.color = new Color32(255, 206, 59, 255);
        }
    }

    public void SetPanelCollected()
    {
        // Mirrors SetPanelActive: a flag of 1 shows the claimed look, and any other value hands
        // back to SetPanelActive.
        if (day < 8)
        {
            if (dataC.newDayPanelsCollected[day] == 1)
            {
                button.interactable = false;
                childActive.SetActive(false);
                childInactive.SetActive(true);
                img_button.sprite = graySprite;
                text_claim.text = "CLAIMED";

                imglock.SetActive(false);
            }
            else
            {
                SetPanelActive();
            }
        }
        else
        {
            if(dataC.newDayPanelsCollected[7] == 1)
            {
                Debug.Log("panel collected");
                button.interactable = false;
                childActive.SetActive(false);
                childInactive.SetActive(true);
                img_button.sprite = graySprite;
                text_claim.text = "CLAIMED";

                imglock.SetActive(false);
            }
            else
            {
                SetPanelActive();
            }
        }
    }

    public void Claim()
    {
        // The slot is chosen from the streak, not from this panel's day: under 8 it writes slot
        // day, from 8 on slot 7.
        if (dataC.daysInARow < 8)
        {
            dataC.newDayPanelsCollected[day] = 1;
        }
        else
        {
            dataC.newDayPanelsCollected[7] = 1;
        };

        SetPanelCollected();
        savingScript.giftDate = DateTime.Now;

        // Unknown rewardType values grant nothing, but the slot has already been marked claimed
        // above.
        switch (rewardType)
        {
            case "diamond":
                ui.AddDiamonds(reward);
                break;

            case "ticket":
                dataC.ad_tickets += reward;
                break;

            case "employee":
                ui.AddGift_Employee();
                break;

            case "bonus":
                ui.AddGift_Bonus();
                break;

            // The over-7 reward is fixed at 5 diamonds plus a bonus gift.
            case "over7d":
                ui.AddDiamonds(5);
                ui.AddGift_Bonus();
                break;

            default:
                break;
        }

        savingScript.SaveAllData();
    }

    #endregion
}
