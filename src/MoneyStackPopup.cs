/*
 * Shows a money text that hides itself one second after each enable. Disabling cancels the pending
 * hide, so a quick re-enable gets the full second again.
 */
using UnityEngine;
using TMPro;

public class MoneyStackPopup : MonoBehaviour
{
    public TextMeshProUGUI text_money;

    private void OnEnable()
    {
        Invoke("Hide", 1);
    }

    public void SetText(string money)
    {
        text_money.text = money;
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
