// Stand-in for Crosstales File Browser (native file dialogs): no dialog is shown; the "chosen" paths come from
// env FILE_DIALOG_PATHS ('|'-separated; empty or unset means the user cancelled).
using System;
using System.Collections.Generic;

namespace Crosstales.FB
{
    public class FileBrowser : Crosstales.Common.Util.Singleton<FileBrowser>
    {
        /// <summary>Folder picker; the callback runs on the main thread at the next frame.</summary>
        public void OpenFoldersAsync(Action<string[]> cb, string title, string directory, bool multiselect)
        {
            Answer(cb, multiselect);
        }

        /// <summary>File picker; the callback runs on the main thread at the next frame.</summary>
        public void OpenFilesAsync(Action<string[]> cb, string title, string directory, string defaultName, bool multiselect, params ExtensionFilter[] extensions)
        {
            Answer(cb, multiselect);
        }

        private static void Answer(Action<string[]> cb, bool multiselect)
        {
            var paths = new List<string>();
            foreach (string path in (Environment.GetEnvironmentVariable("FILE_DIALOG_PATHS") ?? "").Split('|'))
            {
                if (path.Length > 0 && (multiselect || paths.Count == 0))
                {
                    paths.Add(path);
                }
            }
            string[] chosen = paths.ToArray();
            UnityEngine.Engine.Post(() => cb(chosen));
        }
    }
}
