using UnityEngine;

public class UpgradesPanel : MonoBehaviour
{
    public double price;
    public float upgradeTime;
    public float actualUpgradeTime;
    public float slider_t;

    public void UpdateParameters(string title, string description, int lvl, Sprite icon, int objectToUpgradeNumber, int index) { }
    public void Enable() { }
    public void Disable() { }
    public void UpgradeClicked() { }
    public void UpdatePanelOnStart() { }
    public void UpgradeOnStart() { }
    public void FinishAdCallback() { }
    public void ResumeAdCallback() { }
}
