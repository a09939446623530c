/*
 * Closes the window by destroying its own GameObject.
 */
using UnityEngine;

public class ExitMessageWindowBig : MonoBehaviour
{
    public void QuitWindow()
    {
        Destroy(gameObject);
    }
}
