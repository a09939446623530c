/*
 * Gives UI buttons pressed feedback by moving a child object down while held, and swapping its
 * sprite too when onlyIcon is set. The pressed, exited and iconDown flags pair every downward
 * shift with one upward shift, so the child returns to its resting place. Unity pointer events
 * forward to public methods that can also be called directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonPressController : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler, IPointerEnterHandler
{
    private Image img_icon;
    private Button button;
    private bool pressed;
    public bool onlyIcon;
    public GameObject child;
    /// <summary>
    /// True while the child is shifted down; ChangeIcon is only called in the direction that flips
    /// this flag.
    /// </summary>
    private bool iconDown;
    public Sprite icon_normal;
    public Sprite icon_pressed;
    private bool dragging;
    /// <summary>
    /// Set when the pointer leaves, so that PointerUp does not move the child back a second time
    /// after PointerExit already did.
    /// </summary>
    private bool exited;

    private void Awake()
    {
        if (onlyIcon)
        {
            // Only read when onlyIcon is set, so in that case child must carry an Image.
            img_icon = child.GetComponent<Image>();
        }

        button = GetComponent<Button>();
    }

    public void PointerUp()
    {
        if (button.interactable)
        {
            // When the pointer was released outside the button, PointerExit has already lifted the
            // child, unless a drag had cleared pressed first.
            if (!exited || !pressed)
            {
                if (iconDown)
                {
                    ChangeIcon(false);
                }
            }
            pressed = false;
            exited = false;
        }
    }

    public void PointerDown()
    {
        if (button.interactable)
        {
            if (!iconDown)
            {
                ChangeIcon(true);
            }

            pressed = true;
            exited = false;
            SoundController.Instance.PlaySound(0);
        }
    }

    public void PointerEnter()
    {
        // Moving back onto the button while still held pushes the child down again.
        if (pressed)
        {
            if (!iconDown)
            {
                ChangeIcon(true);
            }
        }
        exited = false;
    }

    public void PointerExit()
    {
        if (pressed)
        {
            if (iconDown)
            {
                ChangeIcon(false);
            }
        }
        exited = true;
    }

    /// <summary>
    /// Clearing pressed stops later enter and exit events from moving the child; any shift still in
    /// place is undone by PointerUp.
    /// </summary>
    public void Drag()
    {
        exited = false;
        pressed = false;
    }

    /// <summary>
    /// Down moves the child by the same amount that up moves it back: 12 units for camera aspect
    /// below 0.49, 8 for 0.49 up to 0.74, and 12 for 0.74 and above. Example: a 9:16 portrait
    /// screen has aspect 0.5625 and moves 8 units.
    /// </summary>
    public void ChangeIcon(bool down)
    {
        if (down)
        {
            iconDown = true;
            if (onlyIcon) img_icon.sprite = icon_pressed;

            if(Camera.main.aspect < 0.74f)
            {
                if (Camera.main.aspect < 0.49f)
                {
                    child.transform.position -= new Vector3(0, 12, 0);
                }
                else
                {
                    child.transform.position -= new Vector3(0, 8, 0);
                }
            }
            else
            {
                child.transform.position -= new Vector3(0, 12, 0);
            }
        }
        else
        {
            iconDown = false;
            if (onlyIcon) img_icon.sprite = icon_normal;

            if (Camera.main.aspect < 0.74f)
            {
                if (Camera.main.aspect < 0.49f)
                {
                    child.transform.position += new Vector3(0, 12, 0);
                }
                else
                {
                    child.transform.position += new Vector3(0, 8, 0);
                }
            }
            else
            {
                child.transform.position += new Vector3(0, 12, 0);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        PointerDown();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerExit();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        PointerUp();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerEnter();
    }

    private void OnDisable()
    {
        // A button disabled while held is restored here, so it does not show as pressed when
        // enabled again.
        if (pressed)
        {
            if (iconDown)
            {
                ChangeIcon(false);
            }
            pressed = false;
        }
    }
}
