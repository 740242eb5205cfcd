/*
 * Drives the launcher through a test engine to check quitting. One test sets the UI volume, quits,
 * checks the saved config file and restarts to see the value load back; the other marks the
 * launcher busy and checks that quitting asks first, N cancels and Y quits.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuitTests
{
    [Fact]
    public void ConfigWrittenAtQuitIsReadBack()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            UISoundManager.SetVolume(0.25f);
            Launch.Find<QuitApplication>().Quit();
            // Runs the engine until HasQuit is true, with 10 as the limit; on timeout the assert
            // fails.
            Assert.True(Engine.RunUntil(() => Engine.HasQuit, 10));

            string[] lines = File.ReadAllLines(Path.Combine(Application.persistentDataPath, "config.cfg"));
            Assert.Contains("UIVolume=0.25", lines);
            Assert.Contains(lines, s => s.StartsWith("ScreenSizeXPercent="));

            // After the restart, reading back the default 1f instead of 0.25 would show the value
            // was not saved.
            l.Restart();
            Assert.Equal(0.25f, ConfigFileManager.GetVariable("UIVolume", 1f));
        }
    }

    // J45: while the launcher is busy (as UpdateManager marks it during a patch) quitting asks first.
    [Fact]
    public void J45_QuitAsksFirstWhileAPatchRuns()
    {
        using (Launch l = new Launch())
        {
            l.Start();
            Launch.Find<Launcher>().LauncherBusy = true;
            GameObject.Find("QuitButton").GetComponent<Button>().onClick.Invoke();
            Engine.RunFrame();
            Assert.False(Engine.HasQuit);
            YesNoPrompt ask = Launch.Find<YesNoPrompt>();
            Assert.Equal("The launcher is still working on a patch. Are you sure you'd like to quit?", ask.promptText.text);
            Input.PressKey(KeyCode.N);
            Engine.RunFrame();
            Assert.False(Engine.HasQuit);
            Assert.Null(Launch.Find<YesNoPrompt>());

            Launch.Find<Launcher>().CloseButton_click();
            Input.PressKey(KeyCode.Y);
            Engine.RunFrame();
            Assert.True(Engine.HasQuit);
        }
    }
}
