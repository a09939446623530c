/*
 * Popup window that destroys its own object when closed.
 */
using UnityEngine;
using TMPro;

public class WindowCloudStorage : MonoBehaviour {

    MainMenu mainMenu;

    void Awake()
    {
        mainMenu = Camera.main.GetComponent<MainMenu>();
    }

    public void ExitWindow()
    {
        Destroy(gameObject);
    }

}
