// Unity's part for the player: hands taps, touches, drags, pinches and keys to the game, runs the
// frames and prints the screen. Program.cs reads the commands; the tests call the same methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public static TextWriter Out = Console.Out;

    // Runs one command line; false once the game has ended.
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return !Engine.HasQuit;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        bool numeric = numbers.Length > 0 && numbers.All(n => !float.IsNaN(n));
        switch (words[0])
        {
            case "tap" when rest.Length > 0: Tap(rest); break;
            case "touch" when numeric && numbers.Length == 2: Touch(new Vector2(numbers[0], numbers[1])); break;
            case "touch" when rest.Length > 0: TouchObject(rest); break;
            case "drag" when numeric && numbers.Length == 4: Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3])); break;
            case "pinch" when numeric && numbers.Length == 8:
                Drag(new[] { new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]) },
                    new[] { new Vector2(numbers[4], numbers[5]), new Vector2(numbers[6], numbers[7]) });
                break;
            case "key" when rest == "escape": Key(KeyCode.Escape); break;
            case "set" when words.Length >= 3: Set(string.Join(" ", words.Skip(1).SkipLast(1)), words[^1]); break;
            case "wait" when numeric && numbers.Length == 1: Engine.RunFor(numbers[0]); break;
            case "show": Show(); break;
            case "pause": Pause(true); break;
            case "resume": Pause(false); break;
            case "quit": Engine.Quit(); break;
            default: Out.WriteLine("unknown command: " + line.Trim()); break;
        }
        return !Engine.HasQuit;
    }

    // The path of an object: its parents' names and its own, joined by '/'.
    public static string PathOf(GameObject o) =>
        o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name;

    static IEnumerable<GameObject> Hierarchy(GameObject o)
    {
        yield return o;
        for (int i = 0; i < o.transform.childCount; i++)
            foreach (GameObject child in Hierarchy(o.transform.GetChild(i).gameObject))
                yield return child;
    }

    // Objects on screen, in screen order (roots in creation order, children in sibling order):
    // active, and not under a CanvasGroup that hides them (alpha 0) or lets taps through.
    public static IEnumerable<GameObject> ActiveObjects() =>
        Engine.Objects.Where(o => o.transform.parent == null).SelectMany(Hierarchy).Where(o => o.activeInHierarchy && Shown(o));

    static bool Shown(GameObject o)
    {
        for (Transform t = o.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
            if (group != null && (group.alpha <= 0 || !group.blocksRaycasts)) return false;
        }
        return true;
    }

    // Finds the active object named NAME, or whose path ends with NAME ("Parent/Child"); NAME#n
    // picks the n-th of several on screen (clones share their names). Null, and one line said,
    // when there is none or more than one.
    public static GameObject Find(string name, bool ui)
    {
        int pick = 0;
        int mark = name.LastIndexOf('#');
        if (mark > 0 && int.TryParse(name.Substring(mark + 1), out pick)) name = name.Substring(0, mark);
        List<GameObject> found = ActiveObjects()
            .Where(o => (o.transform is RectTransform) == ui && ("/" + PathOf(o)).EndsWith("/" + name))
            .ToList();
        if (pick > 0 && pick <= found.Count) return found[pick - 1];
        if (found.Count == 1 && pick <= 1) return found[0];
        Out.WriteLine(found.Count == 0 || pick > 0 ? "unknown name: " + name + (pick > 0 ? "#" + pick : "")
            : "ambiguous name: " + name + " (" + found.Count + " on screen: " + name + "#1 .. #" + found.Count + ")");
        return null;
    }

    // A later-drawn image of the same canvas whose rect holds the object's point takes its taps, as
    // Unity's raycast; the world and other canvases (a person's speech bubble) never cover it.
    static GameObject CoveredBy(GameObject target)
    {
        Vector3 point = target.transform.position;
        Transform canvas = target.transform;
        while (canvas.parent != null) canvas = canvas.parent;
        bool above = false;
        foreach (GameObject o in ActiveObjects())
        {
            if (o == target) above = true;
            else if (above && !Inside(o, target) && Inside(o, canvas.gameObject) && o.GetComponent<Image>() != null && o.transform is RectTransform rect
                && Math.Abs(point.x - o.transform.position.x) * 2 < rect.sizeDelta.x && Math.Abs(point.y - o.transform.position.y) * 2 < rect.sizeDelta.y)
                return o;
        }
        return null;
    }

    static bool Inside(GameObject o, GameObject parent)
    {
        for (Transform t = o.transform; t != null; t = t.parent)
            if (t == parent.transform) return true;
        return false;
    }

    public static void Tap(string name)
    {
        GameObject target = Find(name, true);
        if (target == null) return;
        GameObject cover = CoveredBy(target);
        if (cover != null)
        {
            Out.WriteLine("covered by " + PathOf(cover));
            return;
        }
        Button button = target.GetComponent<Button>();
        if (button != null && !button.IsInteractable())
        {
            Out.WriteLine("disabled");
            return;
        }
        var data = new PointerEventData();
        Engine.PointerOverUI = true;
        foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        if (button != null && target.activeInHierarchy) button.onClick.Invoke();
        Engine.Frame();
        Engine.PointerOverUI = false;
    }

    // Moves a slider to a value, or picks a dropdown's option by its text or index; then one frame.
    public static void Set(string name, string value)
    {
        GameObject target = Find(name, true);
        if (target == null) return;
        Slider slider = target.GetComponent<Slider>();
        Dropdown dropdown = target.GetComponent<Dropdown>();
        if (slider != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            slider.value = f;
        else if (dropdown != null && dropdown.options.FindIndex(o => o.text == value) is int i && i >= 0)
            dropdown.value = i;
        else if (dropdown != null && int.TryParse(value, out int index) && index >= 0 && index < dropdown.options.Count)
            dropdown.value = index;
        else
        {
            Out.WriteLine("cannot set " + name + " to " + value);
            return;
        }
        Engine.Frame();
    }

    public static void TouchObject(string name)
    {
        GameObject target = Find(name, false);
        if (target != null) Touch(Camera.main.WorldToScreenPoint(target.transform.position));
    }

    // A one-finger touch: Began with the mouse button down on one frame, Ended on the next.
    public static void Touch(Vector2 point)
    {
        Fingers(new[] { point }, TouchPhase.Began);
        Fingers(new[] { point }, TouchPhase.Ended);
        Engine.Touches = new UnityEngine.Touch[0];
    }

    public static void Drag(Vector2 from, Vector2 to) => Drag(new[] { from }, new[] { to });

    // Fingers (one for a drag, two for a pinch) moving together from their points to the others'
    // over a few frames; the first finger is also the mouse.
    public static void Drag(Vector2[] from, Vector2[] to)
    {
        const int steps = 10;
        Fingers(from, TouchPhase.Began);
        for (int i = 1; i <= steps; i++)
            Fingers(from.Select((f, n) => f + (to[n] - f) * ((float)i / steps)).ToArray(), TouchPhase.Moved);
        Fingers(to, TouchPhase.Ended);
        Engine.Touches = new UnityEngine.Touch[0];
        Engine.Frame(); // a frame with the fingers lifted ends the gesture
    }

    public static void Fingers(Vector2[] points, TouchPhase phase)
    {
        Engine.Touches = points.Select((p, n) => new UnityEngine.Touch { fingerId = n, position = p, phase = phase }).ToArray();
        Engine.MousePosition = points[0];
        Engine.MouseButtonDown = phase == TouchPhase.Began;
        Engine.Frame();
        Engine.MouseButtonDown = false;
    }

    public static void Key(KeyCode key)
    {
        Engine.KeysDown.Add(key);
        Engine.Frame();
        Engine.KeysDown.Clear();
    }

    public static void Pause(bool paused)
    {
        Engine.Broadcast("OnApplicationPause", paused);
        Engine.Broadcast("OnApplicationFocus", !paused);
        Engine.Frame();
    }

    // The screen: each active text and button, and the OnGUI labels.
    public static void Show() => Out.Write(Screen());

    public static string Screen()
    {
        var screen = new System.Text.StringBuilder();
        foreach (GameObject o in ActiveObjects())
        {
            TextMeshProUGUI text = o.GetComponent<TextMeshProUGUI>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                screen.AppendLine(PathOf(o) + ": " + text.text.Replace("\n", " | "));
            Button button = o.GetComponent<Button>();
            if (button != null && button.enabled)
                screen.AppendLine("[" + PathOf(o) + "]" + (button.IsInteractable() ? "" : " [disabled]"));
        }
        foreach (string label in Engine.GuiLabels)
            screen.AppendLine("label: " + label);
        return screen.ToString();
    }
}
