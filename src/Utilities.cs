/*
 * Small string helpers, and the installed version of a product read by the patcher's LauncherManager,
 * without needing a Launcher.
 */
using System;
using System.IO;

public static class Utilities
{
    public static string CapitalizeFirstLetter(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return s;
        }
        return char.ToUpper(s[0]) + s.Substring(1);
    }

    // Null when the product is not installed.
    public static string GetVersionNumber(string installPath, string productId)
    {
        return new MHLab.PATCH.LauncherManager().GetCurrentVersion(installPath, productId);
    }

    public static int NoOfCharactersInText(string text, char c)
    {
        int count = 0;
        foreach (char ch in text)
        {
            if (ch == c)
            {
                count++;
            }
        }
        return count;
    }

    public static string ReplaceExtension(string path, string ext)
    {
        return Path.ChangeExtension(path, ext);
    }

    public static string GetTimeStringHrMinForSeconds(long seconds, bool showSeconds)
    {
        string s = (seconds / 3600) + " hr " + (seconds % 3600 / 60) + " min";
        return showSeconds ? s + " " + (seconds % 60) + " sec" : s;
    }
}
