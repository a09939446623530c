/*
 * Types out a dialog string one character at a time and stretches a background panel's height each
 * frame to fit the rendered text. Awake caches the shared data container and the panel's
 * RectTransform, then starts the typing coroutine. Start sets the panel to 130 wide, and Update
 * resizes its height from the text mesh bounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DialogBoxController : MonoBehaviour
{
    public TextMeshProUGUI text_dialog; //Text Animation
    Bounds bounds; //Bounds for calculating rectTransform
    public GameObject dialogBoxBackground;
    RectTransform rect;
    DataContainer dataC;
    //Dialog text
    public string displayedText;
   private void Awake()
    {
        dataC = DataContainer.Instance;

        rect = dialogBoxBackground.GetComponent<RectTransform>();
        StartCoroutine(AnimateText());
    }

    // Start is called before the first frame update
    void Start()
    {
        rect.sizeDelta = new Vector2(130, 10);
    }

    public void SetText(int number)
    {
        // Picks the dialog line by index from the shared list. The typing coroutine reads
        // displayedText again on every step.
        displayedText = dataC.dialog_texts[number];
    }

    void Update()
    {
        if (text_dialog.text.Length > 0)
        {
            //Calculating current dialog size while rendering
            text_dialog.ForceMeshUpdate();
            bounds = text_dialog.bounds;
            // Extents are half-sizes, so this is the text's full height plus 12 units of padding;
            // an extents.y of 20 gives a height of 52.
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 12 + bounds.extents.y * 2);
        }
    }

    IEnumerator AnimateText()
    {
        // The loop runs up to Length inclusive so the last step shows the whole string; a
        // 3-character string shows 0, 1, 2 and then 3 characters, 0.03 s apart.
        for (int i = 0; i < (displayedText.Length + 1); i++)
        {
            text_dialog.text = displayedText.Substring(0, i);
            yield return new WaitForSeconds(0.03f);
        }
    }
}
