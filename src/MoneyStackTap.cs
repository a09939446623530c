/*
 * A tappable money stack set up for a progression script. The first click credits its amount,
 * plays a sound, swaps the image for an animated "+amount" text, notifies the script and
 * deactivates the object a second later. Each frame it records in two flags whether it sits above
 * the top of the screen or below the middle. On disable it resets both flags and removes itself
 * from the UI's list of active stacks; after its first use it also restores the image for the next
 * activation.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MoneyStackTap : MonoBehaviour
{
    DataContainer dataC;
    UI ui;
    [HideInInspector] public bool visible_top = true;
    [HideInInspector] public bool visible_down = true;

    double money;
    [SerializeField] TextMeshProUGUI text_money;
    [SerializeField] GameObject image;
    ProgressionScript progressionScript;
    Animator anim;

    bool onceUsed;
    bool clicked;

    private void Awake()
    {
        dataC = DataContainer.Instance;
        ui = UI.Instance;
        anim = text_money.GetComponent<Animator>();
    }

    public void SetStack(double _money, ProgressionScript p_script)
    {
        money = _money;
        progressionScript = p_script;
    }

    // Update is called once per frame
    void Update()
    {
        CheckVisibility();
    }

    private void OnMouseDown()
    {
        // clicked blocks repeat credits during the one-second popup; DeactivateObject clears it.
        if (!clicked)
        {
            clicked = true;
            SoundController.Instance.PlaySound(2);
            dataC.AddMoney(money);
            image.SetActive(false);
            text_money.gameObject.SetActive(true);
            anim.SetTrigger("popup_on");
            text_money.text = "+<sprite=2> " + ui.IntegerSystem(money, true);
            progressionScript.ClickPopUp();
            Invoke("DeactivateObject", 1);
        }

    }

    void CheckVisibility()
    {
        // The screen top in world y comes from passing the camera's pixelHeight through
        // ScreenToWorldPoint. visible_top is false while the stack is above it.
        if (transform.position.y > Camera.main.ScreenToWorldPoint(new Vector2(0, Camera.main.pixelHeight)).y && visible_top)
        {
            visible_top = false;
        }

        if (transform.position.y <= Camera.main.ScreenToWorldPoint(new Vector2(0, Camera.main.pixelHeight)).y && !visible_top)
        {
            visible_top = true;
        }

        // visible_down compares against the middle of the screen, so it is false while the stack
        // is in the lower half.
        if (transform.position.y < Camera.main.ScreenToWorldPoint(new Vector2(0, Camera.main.pixelHeight / 2)).y && visible_down)
        {
            visible_down = false;
        }
        else if (transform.position.y >= Camera.main.ScreenToWorldPoint(new Vector2(0, Camera.main.pixelHeight / 2)).y && !visible_down)
        {
            visible_down = true;
        }
    }

    private void OnDisable()
    {
        visible_down = true;
        visible_top = true;
        ui.activePopUpMoneyStacks.Remove(this);
        // onceUsed is set only in DeactivateObject, so a stack that was never clicked leaves the
        // animator and image unchanged on disable.
        if (onceUsed)
        {
            anim.SetTrigger("popup_off");
            image.SetActive(true);
        }
    }

    void DeactivateObject()
    {
        onceUsed = true;
        clicked = false;
        gameObject.SetActive(false);
    }
}
