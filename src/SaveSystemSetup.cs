/*
 * On Awake, initializes SaveSystem with the serialized file name (default "Profile.bin"), and can
 * keep this object alive across scene loads.
 */
using UnityEngine;

public class SaveSystemSetup : MonoBehaviour
{
    [SerializeField]
    private bool dontDestroyOnLoad;

    [SerializeField]
    private string fileName = "Profile.bin";

    private void Awake()
    {
        SaveSystem.Initialize(fileName);

        if (dontDestroyOnLoad == true)
            DontDestroyOnLoad(this.transform.gameObject);
    }
}
