using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    UI ui;
    float deltaTime;
    private void Awake()
    {
        ui = UI.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    private void OnGUI()
    {

        if (ui.showFPS)
        {
            //Screen sizeX and sizeY
            int w = Screen.width, h = Screen.height;
            GUIStyle style = new GUIStyle();

            //FPS position calculation
            Rect rect = new Rect(0, 0, w / 100, h / 100);

            //FPS text block
            style.alignment = TextAnchor.UpperLeft;
            style.fontSize = h / 20;
            style.normal.textColor = Color.white;
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);

            //FPS draw on screen
            GUI.Label(rect, text, style);
        }
       
    }
}
