/*
 * Runs a timed tapping minigame in which each ended touch adds a fixed per-tap income to a running
 * total, spawns a pooled money-stack graphic and refreshes the tap and money labels. The countdown
 * waits for the first tap. After that, Update drains a 15-second slider. When it reaches zero,
 * tapping stops, and one second later a profit window is created on the HUD with the total. The
 * business-time multiplier is then reset to 1 and the panel destroys itself. SetWindow must be
 * called before play so the per-tap income is set.
 */
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewBusinessTimePanel : MonoBehaviour
{
    #region VARIABLES

    //script references
    private UI ui;
    private Animator anim;
    private DataContainer dataC;

    //panel's children references
    public TextMeshProUGUI text_money;
    public TextMeshProUGUI text_tapCount;
    public TextMeshProUGUI text_time;
    public Slider slider_time;

    //values
    private float slider_t = 1f;
    private float actualTime;
    /// <summary>
    /// Money added per tap, supplied by SetWindow; income_all below is the running sum that the
    /// profit window receives.
    /// </summary>
    private double income_perTap;
    private double income_all;
    private int taps;

    /// <summary>
    /// firstTap holds the countdown until the first tap; canTap turns false when time runs out,
    /// which stops both tapping and further slider updates.
    /// </summary>
    private bool firstTap = true;
    private bool canTap = true;

    //windows
    public GameObject prefab_moneyStack;
    public GameObject prefab_Window_Profit;

    //panel's children
    public GameObject x5Mark;
    public GameObject header;
    public GameObject img_parent;

    //lists
    private List<GameObject> moneystacks;
    #endregion

    #region METHODS

    private void Awake()
    {
        ui = UI.Instance;
        anim = GetComponent<Animator>();
        dataC = DataContainer.Instance;
    }

    private void Start()
    {
        InstantiateMoneyStacks();

        ScaleUI();
    }

    /// <summary>
    /// Builds a fixed pool of 20 inactive money stacks parented to this panel, so taps reuse
    /// objects instead of instantiating new ones.
    /// </summary>
    private void InstantiateMoneyStacks()
    {
        moneystacks = new List<GameObject>();

        for (int i = 0; i < 20; i++)
        {
            GameObject moneyStack = Instantiate(prefab_moneyStack, Vector2.zero, Quaternion.identity);
            moneystacks.Add(moneyStack);
            moneyStack.transform.SetParent(transform, false);
            moneyStack.SetActive(false);
        }
    }

    private void ScaleUI()
    {
        if (Camera.main.aspect < 0.47f)
        {
        }
    }

    /// <summary>
    /// Activates the first inactive stack at a random anchored position; Random.Range with ints
    /// excludes the maximum, so x falls in -200..199 and y in -500..-401. If all 20 stacks are
    /// active, nothing is spawned.
    /// </summary>
    private void SpawnMoneyStack()
    {
        for (int i = 0; i < 20; i++)
        {
            if (!moneystacks[i].activeInHierarchy)
            {
                Vector2 randomPos = new Vector2(Random.Range(-200, 200), Random.Range(-500, -400));
                moneystacks[i].GetComponent<RectTransform>().anchoredPosition = randomPos;
                moneystacks[i].SetActive(true);
                break;
            }
        }
    }

    /// <summary>
    /// Every touch that ends this frame counts as a separate tap, so two fingers lifted together
    /// give two taps.
    /// </summary>
    private void Update()
    {
        if (!firstTap)
        {
            if (canTap)
            {
                UpdateSlider();
            }
        }

        foreach(Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Ended)
            {
                if (canTap)
                {
                    Tap();
                }
            }
        }
    }

    /// <summary>
    /// x5 only toggles the marker; any multiplier must already be included in income.
    /// </summary>
    public void SetWindow(double income, int x5)
    {
        text_money.text = "<sprite=2> 0.00";
        text_tapCount.text = "0 " + LocalizationManager.GetTranslation("TAPS");

        income_perTap = income;

        if (x5 == 1)
        {
            x5Mark.SetActive(true);
        }
        else
        {
            x5Mark.SetActive(false);
        }
    }

    private void UpdateSlider()
    {
        // Mathf.Lerp clamps t to 0..1, so once slider_t dips below zero the slider sits at
        // minValue.
        slider_time.value = Mathf.Lerp(slider_time.minValue, slider_time.maxValue, slider_t);

        if (slider_t > 0)
        {
            // Dividing frame time by 15 makes a full run last 15 seconds; the label shows 15 ×
            // slider_t to whole seconds, e.g. slider_t 0.4 shows "6".
            slider_t -= Time.deltaTime / 15;

            actualTime = 15 * slider_t;
            text_time.text = actualTime.ToString("F0");
        }
        else if (slider_t <= 0)
        {
            // Clearing canTap stops Update from calling this method again, so the profit window is
            // scheduled only once.
            canTap = false;

            Invoke(nameof(ShowProfitWindow), 1f);
        }
    }

    /// <summary>
    /// Passes the total to a new profit window on the HUD, resets the shared multiplier and removes
    /// this panel; the money itself is not credited here.
    /// </summary>
    private void ShowProfitWindow()
    {
        GameObject profitWindow = Instantiate(prefab_Window_Profit, Vector2.zero, Quaternion.identity);
        profitWindow.transform.SetParent(ui.hud.transform, false);

        profitWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        profitWindow.GetComponent<NewBusinessTimeProfitWindow>().SetWindow(income_all);

        dataC.b_Time_multiplier = 1;

        Destroy(gameObject);
    }

    public void Tap()
    {
        // Taps are capped at 1000; further taps give no sound, income or stack.
        if (taps < 1000)
        {
            SoundController.Instance.PlaySound(4);

            // The first tap fires the animator's "Stop" trigger and, by clearing firstTap, lets
            // Update start the countdown.
            if (firstTap)
            {
                firstTap = false;
                anim.SetTrigger("Stop");
            }

            taps ++;
            income_all += income_perTap;

            text_tapCount.text = taps.ToString() + " " + LocalizationManager.GetTranslation("TAPS");
            text_money.text = "<sprite=2> " + ui.IntegerSystem(income_all, true);
            SpawnMoneyStack();
        }
    }

    #endregion
}
