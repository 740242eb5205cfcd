// Stand-in for the Unity engine: the player (builds the launcher scene, then runs frames until Application.Quit()).
using System;
using System.Reflection;
using UnityEngine;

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
        Engine.Run();
        Environment.Exit(0);   // worker threads the scripts left running must not keep the process alive
        return 0;
    }
}
