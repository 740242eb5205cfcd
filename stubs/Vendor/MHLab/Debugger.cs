// Stand-in for MHLab.PATCH (patcher library): its log writer, in the global namespace so it wins over System.Diagnostics.Debugger.
using System;
using System.IO;
using MHLab.PATCH.Settings;

public static class Debugger
{
    private static readonly object _lock = new object();

    /// <summary>Appends a time-stamped line to SettingsManager.LOGS_ERROR_PATH; never throws.</summary>
    public static void Log(string message)
    {
        string path = SettingsManager.LOGS_ERROR_PATH;
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        lock (_lock)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
