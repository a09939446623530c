/*
 * Asks the player to rate the game; rating sets gameRated to 1 and opens the store page, while
 * Exit just closes the window.
 */
using UnityEngine;

public class NewRateWindow : MonoBehaviour
{
    private DataContainer dataC;
    private UI ui;

    private void Start()
    {
        dataC = DataContainer.Instance;
    }

    public void Exit()
    {
        Destroy(gameObject);
    }

    public void RateGame()
    {
        dataC.gameRated = 1;
        Exit();
        // Destroy takes effect at the end of the frame, so the page still opens after Exit.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.EvlaTo.IdleTowerTycoon");
    }
}
