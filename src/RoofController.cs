using UnityEngine;

public class RoofController : MonoBehaviour
{
    public Vector2 currentTargetPos;

    public void UpdateText() { }
    public void StartMoving() { }
    public void ShowQButton() { }
}
