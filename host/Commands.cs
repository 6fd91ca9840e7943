// The player's mouse, keyboard and screen as typed commands (DESIGN.md "The start"), run between frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Commands
{
    public static void Run(string line)
    {
        // Splits the line into words: a double-quoted run becomes one word without its quotes, and
        // any other run of non-space characters is a word as it stands, so `click "Quest Log"
        // right` gives click, Quest Log, right.
        string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        if (words.Length == 0) return;
        // A command short of its arguments fails here with "missing argument", not with an index
        // error.
        string Arg(int i) => i < words.Length ? words[i] : throw new ArgumentException("missing argument");
        switch (words[0])
        {
            case "wait": Program.Frames(Seconds(Arg(1))); break;
            // Only a third word "right" makes a right click; anything else there, or nothing,
            // gives a left click.
            case "click": Click(Find(Arg(1)), words.Length > 2 && words[2] == "right"); break;
            case "hover": EventSystem.current.Hover(Find(Arg(1))); break;
            case "drag": Drag(Find(Arg(1)), Find(Arg(2))); break;
            case "key": Hold(1, Key(Arg(1))); break;
            // The last word is the seconds and every word between the command and it is a key, so
            // "hold W LeftShift 2" holds W and LeftShift together for two seconds' worth of
            // frames.
            case "hold": Hold(Seconds(words[^1]), words[1..^1].Select(Key).ToArray()); break;
            // The invariant culture makes "0.5" parse the same on any locale; one frame then
            // passes with the wheel value set.
            case "scroll": Input.SetAxis("Mouse ScrollWheel", float.Parse(Arg(1), System.Globalization.CultureInfo.InvariantCulture)); Program.Frames(1); break;
            // The words after the path are joined with single spaces, so repeated spaces between
            // unquoted words collapse; a quoted text is one word and keeps its own spacing.
            case "type": Find(Arg(1)).GetComponent<InputField>().text = string.Join(" ", words.Skip(2)); break;
            case "point": Point(Find(Arg(1))); break;
            case "show":
                if (words.Length > 1) Show(Find(words[1]).transform, "");
                else foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Show(root, "");
                break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("? unknown command: " + words[0]); break;
        }
    }

    /// <summary>
    /// Turns seconds into whole frames at the current frame time: with a deltaTime of 0.02, "0.3"
    /// gives 0.3 / 0.02 = 15 frames.
    /// </summary>
    static int Seconds(string s) => (int)Math.Round(float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) / Time.deltaTime);

    /// <summary>
    /// Names match KeyCode members ignoring case, so "space" gives KeyCode.Space; an unknown name
    /// throws.
    /// </summary>
    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    // A GameObject by path ("a/b/c", from any object named a) or name; "name[i]" is the i-th of that name.
    // Active objects first, then inactive ones.
    public static GameObject Find(string path)
    {
        // The first part's index counts matches across the whole scene; indexes in later parts
        // count among the children of the object found so far.
        string[] parts = path.Split('/');
        var (name, skip) = Part(parts[0]);
        // The first pass finds only active objects; the second also finds inactive ones, and the
        // check below skips the active ones there so none is counted twice.
        foreach (bool inactive in new[] { false, true })
        {
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>(inactive))
            {
                Transform found = t.name == name && !(inactive && t.gameObject.activeInHierarchy) ? t : null;
                for (int i = 1; i < parts.Length && found != null; i++) found = Child(found, parts[i]);
                // skip counts down only on objects that have the whole path, so "Slot[2]" is the
                // third complete match, active ones before inactive ones.
                if (found != null && skip-- == 0) return found.gameObject;
            }
        }
        // Reached when nothing matches or fewer matches exist than the index asks for.
        throw new ArgumentException("no object " + path);
    }

    static Transform Child(Transform t, string part)
    {
        var (name, index) = Part(part);
        foreach (Transform c in t)
        {
            // The index counts only children of that name, in sibling order; null comes back when
            // there are too few, and that ends the walk in Find.
            if (c.name == name && index-- == 0) return c;
        }
        return null;
    }

    static (string, int) Part(string part)
    {
        // Only a trailing bracketed number is an index: "Slot[3]" gives ("Slot", 3), while
        // "Slot[x]" keeps the whole text with index 0.
        Match m = Regex.Match(part, @"^(.*)\[(\d+)\]$");
        return m.Success ? (m.Groups[1].Value, int.Parse(m.Groups[2].Value)) : (part, 0);
    }

    // The pointer moves onto the object and clicks it.
    public static void Click(GameObject go, bool right = false)
    {
        Input.mousePosition = go.transform.position;
        EventSystem.current.Hover(go);
        EventSystem.current.Send(go, "click", right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left);
    }

    // Press on from and hold a moment (the game's drags start after a hold), move to to (a world object: off the UI),
    // release there; the mouse button held meanwhile.
    static void Drag(GameObject from, GameObject to)
    {
        Input.mousePosition = from.transform.position;
        EventSystem.current.Hover(from);
        // Mouse0 stays held from the down event to the up event, so a poll of the button between
        // them sees it pressed.
        Input.SetKey(KeyCode.Mouse0, true);
        EventSystem.current.Send(from, "down", PointerEventData.InputButton.Left);
        Program.Frames(Seconds("0.3"));
        // A UI target gets the pointer on its own position and the hover; a world target goes
        // through Point, which projects it through the main camera and clears the hover.
        if (to.transform is RectTransform)
        {
            Input.mousePosition = to.transform.position;
            EventSystem.current.Hover(to);
        }
        else Point(to);
        // The drag and up events go to from, the object that got the down, while the target is
        // given only by where the pointer now is.
        EventSystem.current.Send(from, "drag", PointerEventData.InputButton.Left);
        Program.Frames(1);
        Input.SetKey(KeyCode.Mouse0, false);
        EventSystem.current.Send(from, "up", PointerEventData.InputButton.Left);
        Program.Frames(1);
    }

    // The keys held together for the frames.
    static void Hold(int frames, params KeyCode[] keys)
    {
        foreach (KeyCode key in keys) Input.SetKey(key, true);
        // At least one frame is held even when Seconds rounds to 0, for instance "hold Space
        // 0.005" at a deltaTime of 0.02.
        Program.Frames(Math.Max(frames, 1));
        foreach (KeyCode key in keys) Input.SetKey(key, false);
        // This frame shows the game the keys released before the next command runs.
        Program.Frames(1);
    }

    // The mouse over a world object (the centre of its collider), off the UI.
    static void Point(GameObject go)
    {
        Collider collider = go.GetComponentInChildren<Collider>();
        // Without a collider on the object or its children, its own position is projected instead.
        Input.mousePosition = Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : go.transform.position);
        EventSystem.current?.Hover(null);
    }

    // The active objects under t, one a line, with what the screen shows of them.
    static void Show(Transform t, string indent)
    {
        // An inactive object is left out together with its whole subtree.
        if (!t.gameObject.activeInHierarchy) return;
        var shown = new List<string> { indent + t.name };
        foreach (Component c in t.GetComponents<Component>())
        {
            // Line breaks become " | " so that each object stays on one output line.
            if (c is Text text && text.text != "") shown.Add($"\"{text.text.Replace("\r", "").Replace("\n", " | ")}\"");
            if (c is InputField field) shown.Add($"field \"{field.text}\"");
            if (c is TextMesh mesh && !string.IsNullOrEmpty(mesh.text)) shown.Add($"\"{mesh.text}\"");
            if (c is Image image && image.sprite != null) shown.Add("sprite " + image.sprite.name);
            // Only a partly filled image shows its fill, such as "fill 0.25"; a full one adds
            // nothing.
            if (c is Image bar && bar.fillAmount < 1) shown.Add($"fill {bar.fillAmount:F2}");
            if (c is Graphic g && !g.color.Equals(Color.white)) shown.Add("colour " + g.color);
            if (c is Toggle toggle) shown.Add(toggle.isOn ? "on" : "off");
            if (c is Selectable s && !s.interactable) shown.Add("not interactable");
        }
        // A world object always shows its position; a UI object shows it only when its local
        // position is not zero.
        if (!(t is RectTransform) || t.localPosition != Vector3.zero) shown.Add("at " + t.position); // UI: where it was moved
        Console.WriteLine(string.Join(" ", shown));
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
