/*
 * Shows a folder in the OS file manager through macOS "open"; a missing folder or a missing
 * "open" is logged, never thrown.
 */
using System;
using System.Diagnostics;

public static class OpenInFileBrowser
{
    public static void Open(string path)
    {
        try
        {
            Process p = new Process();
            p.StartInfo.FileName = "open";
            p.StartInfo.Arguments = "\"" + path + "\"";
            p.StartInfo.UseShellExecute = false;
            p.Start();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Could not open " + path + ": " + e.Message);
        }
    }
}
