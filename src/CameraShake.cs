using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public static void Shake(float duration, float magnitude) { }
}
