/*
 * Plays sound effects and music through two AudioSources and keeps their volumes in step with two
 * level fields that other code can change. The levels are saved and loaded under keys F0 and F1
 * through SavingScript's save and load events, and Update pushes them to the sources every frame.
 */
using I2.Loc;
using I2.Loc.Example;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class SoundController : MonoBehaviour {

    public List<AudioClip> clips;
    
    public GameObject object_audioSource_sfx;
    public GameObject object_audioSource_music;

    AudioSource audioSource_sfx;
    AudioSource audioSource_music;

    public float musicLevel_main = 1f;
    public float soundLevel_main = 1f;

    private SavingScript savingScript;

    private static SoundController instance = null;

    public static SoundController Instance
    {
        get { return instance; }
    }

    void Awake ()
    {

        instance = this;
        // Relies on SavingScript's Awake having already set its Instance.
        savingScript = SavingScript.Instance;

        audioSource_sfx = object_audioSource_sfx.GetComponent<AudioSource>();
        audioSource_music = object_audioSource_music.GetComponent<AudioSource>();
        }
    
    /// <summary>
    /// Reapplying the levels every frame makes any change to the level fields audible without extra
    /// calls.
    /// </summary>
    void Update () {

        SetSFX_volume();
        SetMusic_volume();

    }

    /// <summary>
    /// Clips are chosen by index, and some play quieter. At level 1, clip 2 plays at scale 0.5,
    /// clips 1 and 3 at 0.7, clip 5 at 0.8, and all others at full scale.
    /// </summary>
    public void PlaySound(int number)
    {

        if (number == 1)
        {
            audioSource_sfx.PlayOneShot(clips[number], soundLevel_main - 0.3f);
        }
        else if (number == 2)
        {
            audioSource_sfx.PlayOneShot(clips[number], soundLevel_main - 0.5f);
        }
        else if (number == 3)
        {
            audioSource_sfx.PlayOneShot(clips[number], soundLevel_main - 0.3f);
        }
        else if (number == 5)
        {
            audioSource_sfx.PlayOneShot(clips[number], soundLevel_main - 0.2f);
        }
        else
            audioSource_sfx.PlayOneShot(clips[number]);

    }

    public void SetSFX_volume()
    {

        audioSource_sfx.volume = soundLevel_main;

    }

    public void SetMusic_volume()
    {

        audioSource_music.volume = musicLevel_main;
    }

    private void Save()
    {
        savingScript.SaveFloat(musicLevel_main, "F0");
        savingScript.SaveFloat(soundLevel_main, "F1");

     }

    private void Load()
    {
        // Stored levels are read when F0 exists or a cloud load was requested; otherwise music
        // defaults to half and effects to full.
        if (SaveSystem.HasKey("F0") || savingScript.loadFromCloud == true)
        {
            musicLevel_main = savingScript.LoadFloat("F0");
            soundLevel_main = savingScript.LoadFloat("F1");

         }
        else
        {
            musicLevel_main = 0.5f;
            soundLevel_main = 1f;

        }

        }

    /// <summary>
    /// Subscribing in OnEnable means a disabled controller neither saves nor loads its levels.
    /// </summary>
    void OnEnable()
    {
        SavingScript.saveAllDataEvent += Save;
        SavingScript.loadAllDataEvent += Load;
    }

    void OnDisable()
    {
        SavingScript.saveAllDataEvent -= Save;
        SavingScript.loadAllDataEvent -= Load;
    }
}
