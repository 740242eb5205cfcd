// Stand-in for the Unity engine: the player (builds the launcher scene, then runs frames until Application.Quit()).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        Type scene;
        try { scene = Assembly.Load("Assembly-CSharp").GetType("LauncherScene"); }
        catch (Exception e) { Console.WriteLine("Player: cannot load Assembly-CSharp: " + e.Message); return 1; }
        MethodInfo build = scene == null ? null : scene.GetMethod("Build", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
        if (build == null)
        {
            Console.WriteLine("Player: no LauncherScene.Build() in Assembly-CSharp; nothing to run.");
            return 1;
        }
        try { build.Invoke(null, null); }
        catch (TargetInvocationException e)
        {
            UnityEngine.Debug.LogException(e.InnerException);
            return 1;
        }
        new Thread(ReadCommands) { IsBackground = true }.Start();
        Engine.Run();
        Environment.Exit(0);   // worker threads the scripts left running must not keep the process alive
        return 0;
    }

    const string Usage = "Player: commands: list | show <path> | click <path> | toggle <path> | type <path> <text> | set <path> <value>"
        + " | point <path> enter|exit|down|up|click|right|double [<KeyCode>+...] | key <KeyCode>[+<KeyCode>...]";

    // A user's hands: one command a line on standard input (see Usage), carried out on the next frame, one command a
    // frame (so each command sees what the frame after the one before it did). A path step <name>[n] names the n-th
    // active child of that name (1 = the first).
    static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            ManualResetEvent done = new ManualResetEvent(false);
            Engine.Post(() =>
            {
                try { Command(words); }
                catch (Exception e) { Console.WriteLine("Player: " + e.Message); }
                finally { done.Set(); }
            });
            done.WaitOne();
        }
    }

    static void Command(string[] w)
    {
        if (w.Length < 2 && w[0] != "list")
        {
            Console.WriteLine(Usage);
            return;
        }
        GameObject go = w.Length > 1 ? Find(w[1]) : null;
        if (w.Length > 1 && go == null && w[0] != "key")
        {
            Console.WriteLine("Player: no active object " + w[1]);
            return;
        }
        Selectable s;
        switch (w[0])
        {
            case "list":
                GameObject selected = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
                foreach (Selectable l in UnityEngine.Object.FindObjectsOfType(typeof(Selectable)).Cast<Selectable>().Where(l => l.isActiveAndEnabled))
                    Console.WriteLine("  " + l.GetType().Name + " " + PathOf(l.transform) + (l is Toggle ? " " + TextOf(l) : "") + (l.gameObject == selected ? " (selected)" : ""));
                return;
            case "show":
                foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>().Where(b => b.enabled && TextOf(b) != null && (TextOf(b).Length > 0 || b is Selectable)))
                    Console.WriteLine("  " + b.GetType().Name + " " + PathOf(b.transform) + ": " + TextOf(b).Replace("\n", "\\n"));
                return;
            case "click":
                s = Usable(go, w[1], typeof(Button));
                if (s != null) ((Button)s).onClick.Invoke();
                return;
            case "toggle":
                s = Usable(go, w[1], typeof(Toggle));
                if (s != null) ((Toggle)s).isOn = !((Toggle)s).isOn;
                return;
            case "type":
                s = Usable(go, w[1], typeof(TMP_InputField), typeof(InputField));
                if (s == null) return;
                s.Select();   // a click into the field selects it first
                if (s is TMP_InputField) ((TMP_InputField)s).text = w.Length > 2 ? w[2] : "";
                else ((InputField)s).text = w.Length > 2 ? w[2] : "";
                return;
            case "set":
                s = Usable(go, w[1], typeof(Slider), typeof(TMP_Dropdown));
                if (s is Slider) ((Slider)s).value = float.Parse(w[2], CultureInfo.InvariantCulture);
                else if (s != null) ((TMP_Dropdown)s).value = int.Parse(w[2]);
                return;
            case "point":
                string[] how = (w.Length > 2 ? w[2] : "").Split(' ');
                if (how.Length == 1)
                {
                    Point(go, w[1], how[0]);
                    return;
                }
                Press(how[1]);
                Engine.Post(() => Point(go, w[1], how[0]));   // next frame, while the keys are held
                return;
            case "key":
                Press(w[1]);
                return;
        }
        Console.WriteLine(Usage);
    }

    static void Press(string keys)
    {
        foreach (string k in keys.Split('+')) Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), k, true));
    }

    // The first component of the given types, when it is there and interactable (else said, and null).
    static Selectable Usable(GameObject go, string path, params Type[] types)
    {
        Selectable s = types.Select(t => go.GetComponent(t)).FirstOrDefault(c => c != null) as Selectable;
        if (s == null) Console.WriteLine("Player: no " + string.Join(" or ", types.Select(t => t.Name)) + " on " + path);
        else if (!s.IsInteractable()) Console.WriteLine("Player: " + path + " is not interactable; nothing done");
        else return s;
        return null;
    }

    // What the screen shows of a text (shown when not empty), an input field (a password as asterisks), a toggle, a
    // slider or a dropdown; null for other components.
    static string TextOf(Behaviour b)
    {
        if (b is TMP_Text) return ((TMP_Text)b).text;
        if (b is Text) return ((Text)b).text;
        if (b is InputField) return ((InputField)b).text;
        if (b is Toggle) return ((Toggle)b).isOn ? "on" : "off";
        if (b is Slider) return ((Slider)b).value.ToString(CultureInfo.InvariantCulture);
        TMP_Dropdown d = b as TMP_Dropdown;
        if (d != null) return d.value + " (" + string.Join(" | ", d.options.Select((o, i) => i + "=" + o.text)) + ")";
        TMP_InputField f = b as TMP_InputField;
        if (f == null) return null;
        return f.contentType == TMP_InputField.ContentType.Password ? new string('*', f.text.Length) : f.text;
    }

    // The mouse moves onto the centre of the object's rectangle and the event goes to the handlers as the event system
    // hands it: enter and exit to the object, down, up and clicks to the nearest object up from it that has a handler.
    static void Point(GameObject go, string path, string what)
    {
        Vector3[] corners = new Vector3[4];
        RectTransform rect = go.transform as RectTransform;
        if (rect != null) rect.GetWorldCorners(corners);
        Input.mousePosition = rect != null ? (corners[0] + corners[2]) / 2 : go.transform.position;
        PointerEventData data = new PointerEventData(EventSystem.current)
        {
            button = what == "right" ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left,
            clickCount = what == "double" ? 2 : 1,
            position = Input.mousePosition
        };
        bool handled;
        switch (what)
        {
            case "enter": handled = Send<IPointerEnterHandler>(go, false, h => h.OnPointerEnter(data)); break;
            case "exit": handled = Send<IPointerExitHandler>(go, false, h => h.OnPointerExit(data)); break;
            case "down": handled = Send<IPointerDownHandler>(go, true, h => h.OnPointerDown(data)); break;
            case "up": handled = Send<IPointerUpHandler>(go, true, h => h.OnPointerUp(data)); break;
            case "click":
            case "right":
            case "double": handled = Send<IPointerClickHandler>(go, true, h => h.OnPointerClick(data)); break;
            default: Console.WriteLine("Player: point <path> enter|exit|down|up|click|right|double"); return;
        }
        if (!handled) Console.WriteLine("Player: nothing on " + path + " takes " + what);
    }

    // Calls the active handlers of type T on the object, or (bubble) on the nearest object up from it that has one.
    static bool Send<T>(GameObject go, bool bubble, Action<T> handle) where T : class
    {
        for (Transform t = go.transform; t != null; t = bubble ? t.parent : null)
        {
            T[] handlers = t.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled).OfType<T>().ToArray();
            foreach (T h in handlers) handle(h);
            if (handlers.Length > 0) return true;
        }
        return false;
    }

    // Walks the path from the active root objects; a step "name[n]" is the n-th active child of that name.
    static GameObject Find(string path)
    {
        IEnumerable<Transform> level = Roots();
        Transform found = null;
        foreach (string step in path.Trim('/').Split('/'))
        {
            Match m = Regex.Match(step, @"^(.*)\[(\d+)\]$");
            string name = m.Success ? m.Groups[1].Value : step;
            int n = m.Success ? int.Parse(m.Groups[2].Value) : 1;
            found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            if (found == null) return GameObject.Find(path);   // else as GameObject.Find (a single name may be anywhere)
            level = found.Cast<Transform>();
        }
        return found.gameObject;
    }

    static IEnumerable<Transform> Roots()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
    }

    // The object's path; a name that several active siblings share gets its [n].
    static string PathOf(Transform t)
    {
        List<Transform> same = (t.parent == null ? Roots() : t.parent.Cast<Transform>()).Where(c => c.name == t.name && c.gameObject.activeInHierarchy).ToList();
        string step = same.Count > 1 ? t.name + "[" + (same.IndexOf(t) + 1) + "]" : t.name;
        return t.parent == null ? step : PathOf(t.parent) + "/" + step;
    }
}
