using System;
using System.IO;
using UnityEngine;
using Xunit;

public class QuitTests
{
    [Fact]
    public void ConfigWrittenAtQuitIsReadBack()
    {
        string home = Path.Combine(Path.GetTempPath(), "quit-" + Guid.NewGuid().ToString("N"));
        Engine.SetHome(home);
        Engine.Reset();

        LauncherScene.Build();
        Engine.RunFrame();

        UISoundManager.SetVolume(0.25f);
        UnityEngine.Object.FindObjectOfType<QuitApplication>().Quit();
        Assert.True(Engine.RunUntil(() => Engine.HasQuit, 10));

        string[] lines = File.ReadAllLines(Path.Combine(Application.persistentDataPath, "config.cfg"));
        Assert.Contains("UIVolume=0.25", lines);
        Assert.Contains(lines, l => l.StartsWith("ScreenSizeXPercent="));

        // Another home drops the cached settings; coming back reads them from the file again.
        Engine.SetHome(home + "-other");
        Assert.Equal(1f, ConfigFileManager.GetVariable("UIVolume", 1f));
        Engine.SetHome(home);
        Assert.Equal(0.25f, ConfigFileManager.GetVariable("UIVolume", 1f));
        Assert.False(ConfigFileManager.GetVariable("UIMuted", true));
    }
}
