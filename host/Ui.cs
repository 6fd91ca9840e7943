// The UI objects the Unity editor's "GameObject > UI" menu makes, for the scene and prefab builders.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Ui
{
    // An empty UI object with a RectTransform under parent (null: a root).
    public static GameObject Make(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    // A new UI object under parent carrying a T.
    public static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent) => Add<Image>(name, parent);

    // A button (its Image beside it, its label as the child "Text") that calls onClick when pressed.
    public static Button Button(string name, Transform parent, string label, UnityAction onClick = null)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        Text("Text", go.transform, label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    // A button carrying the script T, whose method onClick(script) the press calls (as a listener set in the editor).
    public static T Button<T>(string name, Transform parent, string label, System.Func<T, UnityAction> onClick) where T : Component
    {
        Button button = Button(name, parent, label);
        var script = button.gameObject.AddComponent<T>();
        button.onClick.AddListener(onClick(script));
        return script;
    }

    // Unticked in the editor: hidden until the game shows it.
    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // A placeholder for a reference the script only shows things in: an object nobody looks at.
    public static GameObject Blank(string name, Transform parent = null) => Make(name, parent);
}
