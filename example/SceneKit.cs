// The editor's part in code: makes the scene's objects, components, inspector values, prefabs and
// button wiring, and fills the remaining plain references with blank objects, as an artist's
// placeholder would. No game logic lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneKit
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // A world object.
    public static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
    {
        var o = new GameObject(name);
        o.transform.SetParent(parent?.transform, false);
        o.transform.localPosition = new Vector3(x, y, 0);
        o.SetActive(active);
        return o;
    }

    // A UI object (with a RectTransform).
    public static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        var o = new GameObject(name, typeof(RectTransform));
        o.transform.SetParent(parent?.transform, false);
        o.SetActive(active);
        return o;
    }

    public static T Ui<T>(string name, GameObject parent, bool active = true) where T : Component =>
        Ui(name, parent, active).AddComponent<T>();

    public static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI t = Ui<TextMeshProUGUI>(name, parent);
        t.text = text;
        return t;
    }

    // A label with I2's Localize component: it shows the term's text in the current language.
    public static TextMeshProUGUI Label(string name, GameObject parent, string term)
    {
        TextMeshProUGUI label = Text(name, parent);
        label.gameObject.AddComponent<Localize>().Term = term;
        return label;
    }

    // A button wired to a handler, with its constant argument where the handler takes one.
    public static Button Button(string name, GameObject parent, Object target, string method, object argument = null, bool active = true)
    {
        Button b = Ui<Button>(name, parent, active);
        Wire(b, target, method, argument);
        return b;
    }

    public static void Wire(Button button, Object target, string method, object argument = null)
    {
        if (argument == null) button.onClick.AddPersistentListener(target, method);
        else button.onClick.AddPersistentListener(target, method, argument);
    }

    // Makes a UI object an overlay that takes the taps on everything under it (a lock's picture).
    public static GameObject Cover(GameObject o)
    {
        o.AddComponent<Image>();
        ((RectTransform)o.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return o;
    }

    // Sets an inspector field, private [SerializeField] ones too.
    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            f.SetValue(target, value);
            return;
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    // Marks a built object as a prefab (an asset outside the scene), its blanks filled.
    public static GameObject Prefab(GameObject root)
    {
        FillBlanks(root);
        Engine.Prefab(root);
        return root;
    }

    public static Sprite[] Sprites(string name, int count) =>
        Enumerable.Range(0, count).Select(i => new Sprite(name + "_" + i)).ToArray();

    // Every still-empty plain reference of the components under root gets a blank: a sprite or a
    // clip with the field's name, or a child object named after the field carrying the component.
    public static void FillBlanks(GameObject root)
    {
        foreach (Component c in Descendants(root).SelectMany(o => o.GetComponents<Component>()).ToList())
        {
            if (c is Transform) continue;
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsStatic && f.GetValue(c) is null)
                        f.SetValue(c, Blank(f.FieldType, f.Name, c.gameObject));
        }
    }

    static object Blank(Type type, string name, GameObject owner)
    {
        if (type == typeof(Sprite)) return new Sprite(name);
        if (type == typeof(AudioClip)) return new AudioClip(name);
        if (type.Assembly != typeof(Object).Assembly || !typeof(Object).IsAssignableFrom(type)) return null;
        bool ui = owner.transform is RectTransform || type == typeof(RectTransform) || typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type);
        GameObject child = ui ? Ui(name, owner) : Obj(name, owner);
        if (type == typeof(GameObject)) return child;
        if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
        return child.AddComponent(type);
    }

    static IEnumerable<GameObject> Descendants(GameObject o)
    {
        yield return o;
        for (int i = 0; i < o.transform.childCount; i++)
            foreach (GameObject child in Descendants(o.transform.GetChild(i).gameObject))
                yield return child;
    }
}
