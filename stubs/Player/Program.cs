// Stand-in for the Unity engine: the player (builds the launcher scene, then runs frames until Application.Quit()).
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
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

    // A user's hands: one command a line on standard input, carried out on the next frame.
    //   list | click <object path> | type <object path> <text> | toggle <object path> | key <KeyCode>[+<KeyCode>...]
    static void ReadCommands()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            Engine.Post(() =>
            {
                try { Command(words); }
                catch (Exception e) { Console.WriteLine("Player: " + e.Message); }
            });
        }
    }

    static void Command(string[] w)
    {
        GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
        if (w.Length > 1 && go == null && w[0] != "key")
        {
            Console.WriteLine("Player: no active object " + w[1]);
            return;
        }
        switch (w[0])
        {
            case "list":
                foreach (Selectable s in UnityEngine.Object.FindObjectsOfType(typeof(Selectable)).Cast<Selectable>().Where(s => s.isActiveAndEnabled))
                    Console.WriteLine("  " + s.GetType().Name + " " + PathOf(s.transform));
                return;
            case "click": go.GetComponent<Button>().onClick.Invoke(); return;
            case "toggle": go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn; return;
            case "type":
                if (go.GetComponent<TMP_InputField>() != null) go.GetComponent<TMP_InputField>().text = w.Length > 2 ? w[2] : "";
                else go.GetComponent<InputField>().text = w.Length > 2 ? w[2] : "";
                return;
            case "key":
                foreach (string k in w[1].Split('+')) Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), k, true));
                return;
        }
        Console.WriteLine("Player: unknown command " + w[0]);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
