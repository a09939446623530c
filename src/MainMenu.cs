/*
 * Drives the settings menu. On start it shows the app version, sets the notification and eco-mode
 * icons from saved data, and loads the slider values from the sound controller. Toggle handlers
 * flip the stored 0/1 flag and swap which icon of each pair is shown. Slider handlers write the
 * values back to the sound controller, and link buttons open external pages. Closing the menu
 * saves all data first.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class MainMenu : MonoBehaviour
{
    public Slider slider_music;
    public Slider slider_sound;
    public GameObject mainmenuWindow;
    public GameObject languageWindow;
    public GameObject ecomode_icon_yes;
    public GameObject ecomode_icon_no;
    public GameObject notif_icon_yes;
    public GameObject notif_icon_no;

    public GameObject prefab_cloudStorageWindow;

    SoundController soundController;
    SavingScript savingScript;
    UI ui;

    public TextMeshProUGUI text_version;

    DataContainer dataC;

    string path;

    private void Awake()
    {
        dataC = DataContainer.Instance;
        savingScript = SavingScript.Instance;
        ui = UI.Instance;

        path = Application.persistentDataPath + "/cloud.bin";
    }

    // Start is called before the first frame update
    void Start()
    {
        // Taken in Start, after the Awake of every object in the scene has run.
        soundController = SoundController.Instance;

        text_version.text = "v." + Application.version;

        //Notifications:
        if (dataC.notifications == 0)
        {
            // Any nonzero stored value counts as on; only 0 shows the off icon.
            notif_icon_no.SetActive(true);
            notif_icon_yes.SetActive(false);
        }
        else
        {
            notif_icon_no.SetActive(false);
            notif_icon_yes.SetActive(true);
        }

        //EcoMode:
        if (dataC.ecomode == 0)
        {
            ecomode_icon_no.SetActive(true);
            ecomode_icon_yes.SetActive(false);
        }
        else
        {
            ecomode_icon_no.SetActive(false);
            ecomode_icon_yes.SetActive(true);
        }

        // The sliders start at the sound controller's current levels.
        slider_music.value = soundController.musicLevel_main;
        slider_sound.value = soundController.soundLevel_main;
    }

    public void UpdateMusicSlider()
    {
        soundController.musicLevel_main = slider_music.value;
    }

    public void UpdateSoundSlider()
    {
        soundController.soundLevel_main = slider_sound.value;
    }


    public void ShowCloudStorageWindow()
    {
        // The window is parented to the canvas with worldPositionStays false and then centered
        // through anchoredPosition, so the spawn position passed here does not last.
        GameObject cloudStorageWindow = Instantiate(prefab_cloudStorageWindow, Vector2.zero, Quaternion.identity);
        cloudStorageWindow.transform.SetParent(ui.canvas.transform, false);
        cloudStorageWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void Notifications()
    {
        // Flips between 0 and 1; any stored value other than 0 counts as on and becomes 0.
        if (dataC.notifications == 0)
        {
            dataC.notifications = 1;
            //Notifications:
            
            notif_icon_no.SetActive(false);
            notif_icon_yes.SetActive(true);
        }
        else
        {
            dataC.notifications = 0;
            //Notifications:
            
            notif_icon_no.SetActive(true);
            notif_icon_yes.SetActive(false);
        }
    }

    public void EcoMode()
    {
        if (dataC.ecomode == 0)
        {
            dataC.ecomode = 1;
            // Eco mode caps the frame rate at 30. Turning it off sets 60, not whatever rate was
            // set before.
            Application.targetFrameRate = 30;

            ecomode_icon_no.SetActive(false);
            ecomode_icon_yes.SetActive(true);
        }
        else
        {
            dataC.ecomode = 0;
            Application.targetFrameRate = 60;

            ecomode_icon_no.SetActive(true);
            ecomode_icon_yes.SetActive(false);
        }
    }

    public void Language()
    {
        languageWindow.SetActive(true);
    }

    public void ExitLanguageWindow()
    {
        languageWindow.SetActive(false);
    }

    public void RateGame()
    {
        // The game is marked as rated as soon as the store page opens, whether or not the player
        // leaves a rating.
        dataC.gameRated = 1;

            Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplestudio.IdleTowerTycoon");
    }

    public void Contact()
    {
        Application.OpenURL("mailto:contact@studio.example");
    }

    public void Twitter()
    {
        Application.OpenURL("http://twitter.com/ExampleStudio");
    }

    public void Facebook()
    {
        Application.OpenURL("https://www.facebook.com/Idle-Tower-Tycoon-1257604137704999/");
    }

    public void Reddit()
    {
        Application.OpenURL("http://");
    }

    public void ExitMenu()
    {
        // Every close saves all data before the window is hidden.
        savingScript.SaveAllData();
        mainmenuWindow.SetActive(false);
    }

}
