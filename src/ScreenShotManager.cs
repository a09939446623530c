using UnityEngine;

public class ScreenShotManager : MonoBehaviour
{
    public string device;
    public string fileName;

    private string directory;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
