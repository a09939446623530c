/*
 * Gives a UI element a latching press look. Pointer down sets pressed and swaps to the pressed
 * sprites, and pointer up releases it only when the pointer has moved far enough. Toggle draws the
 * look for the current pressed value. A linked secondToggle is released whenever this one goes
 * down.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using UnityEngine.EventSystems;

public class TogglePressController : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
{
    Image img_icon;
    Button button;
    public bool pressed;
    public GameObject child;
    public GameObject secondToggle;
    TogglePressController sToggleController;
    public Sprite icon_normal;
    public Sprite icon_pressed;
    public Sprite background_normal;
    public Sprite background_pressed;
    /// <summary>
    /// When true, child must carry an Image, whose sprite is swapped as well.
    /// </summary>
    public bool onlyIcon = true;
    Image img;

    Vector2 startPos;
    Vector2 endPos;
    


    //====================================

    private void Awake()
    {
        if(secondToggle != null)
        {
            sToggleController = secondToggle.GetComponent<TogglePressController>();
        }
        img = GetComponent<Image>();
        if(onlyIcon)
        {
            img_icon = child.GetComponent<Image>();
        }
        button = GetComponent<Button>();
    }

    void Start()
    {
        // Applies the pressed look to toggles set pressed in the Inspector; unpressed ones keep
        // the prefab look.
        if (pressed)
        {
            Toggle();
        }
    }

    /// <summary>
    /// Must run once per change of pressed, because the 5-unit child offset is applied relative to
    /// its current position and would drift otherwise.
    /// </summary>
    public void Toggle()
    {
        if (pressed)
        {
            SoundController.Instance.PlaySound(0);
            if(onlyIcon && icon_normal != null)
            {
                img_icon.sprite = icon_pressed;
            }            
            child.transform.position -= new Vector3(0f, 5f, 0f);
            img.sprite = background_pressed;

            // Clearing the partner's pressed before calling its Toggle sends it down the released
            // branch, which never touches its own partner, so the calls cannot bounce back.
            if(this.sToggleController != null && sToggleController.pressed)
            {
                sToggleController.pressed = false;
                sToggleController.Toggle();
            }
        }
        else
        {
            if(onlyIcon && icon_normal != null)
            {
                img_icon.sprite = icon_normal;
            } 
            child.transform.position += new Vector3(0f, 5f, 0f);
            img.sprite = background_normal;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!pressed)
        {
            pressed = true;
            Toggle();
            startPos = Input.mousePosition;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        endPos = Input.mousePosition;
        // Screen.height/100 is integer division: on a 1920-pixel-high screen the pointer must move
        // more than 19 pixels, otherwise the toggle stays down.
        if (pressed && Vector2.Distance(startPos, endPos) > (Screen.height/100))
        {
            pressed = false;
            Toggle();
        }        
    }
}
