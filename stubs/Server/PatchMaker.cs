// Stand-in for the patcher's publishing tools: makes the build zips, patches and indexes the stand-in MHLab.PATCH reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using MHLab.PATCH;
using MHLab.PATCH.Compression;
using MHLab.PATCH.Settings;
using MHLab.PATCH.Utilities;
using Octodiff.Core;

public static class PatchMaker
{
    /// <summary>Zips everything under <paramref name="buildFolder"/> (entry names relative to it) into <paramref name="zipPath"/>.</summary>
    public static void MakeBuild(string buildFolder, string zipPath)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(zipPath)));
        new FastZip { CreateEmptyDirectories = true }.CreateZip(zipPath, buildFolder, true, null);
    }

    /// <summary>
    /// Makes the patch from <paramref name="fromVersion"/> (<paramref name="oldFolder"/>) to <paramref name="toVersion"/>
    /// (<paramref name="newFolder"/>): writes &lt;from&gt;_&lt;to&gt;.zip and &lt;from&gt;_&lt;to&gt;.index into
    /// <paramref name="patchesFolder"/> and adds its line to <paramref name="versionsFile"/> (replacing a line with the
    /// same versions). Returns that line.
    /// Archive entries: "path.patch" (delta from the old file), "path" (added file), "path.delete" (empty; removed file).
    /// </summary>
    public static string MakePatch(string oldFolder, string newFolder, string fromVersion, string toVersion, string patchesFolder, string versionsFile)
    {
        string name = fromVersion + "_" + toVersion;
        string staging = Path.Combine(Path.GetTempPath(), "patchmaker-" + Guid.NewGuid().ToString("N"));
        try
        {
            Dictionary<string, string> oldFiles = RelativeFiles(oldFolder);
            Dictionary<string, string> newFiles = RelativeFiles(newFolder);
            Directory.CreateDirectory(staging);
            foreach (var file in newFiles)
            {
                string target = Path.Combine(staging, file.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                string oldFile;
                if (!oldFiles.TryGetValue(file.Key, out oldFile))
                {
                    File.Copy(file.Value, target);
                }
                else if (Hashing.SHA1(oldFile) != Hashing.SHA1(file.Value))
                {
                    using (var basis = File.OpenRead(oldFile))
                    using (var updated = File.OpenRead(file.Value))
                    using (var delta = File.Create(target + ".patch"))
                    {
                        DeltaBuilder.Build(basis, updated, delta);
                    }
                }
            }
            foreach (string removed in oldFiles.Keys.Where(k => !newFiles.ContainsKey(k)))
            {
                string target = Path.Combine(staging, removed + ".delete");
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Create(target).Dispose();
            }

            Directory.CreateDirectory(patchesFolder);
            new FastZip().CreateZip(Path.Combine(patchesFolder, name + ".zip"), staging, true, null);
            WriteIndex(newFiles, Path.Combine(patchesFolder, name + ".index"));

            string line = new Patch(fromVersion, toVersion, name + ".index", name + ".zip", name, CompressionType.ZIP).ToString();
            var lines = new List<string>();
            if (File.Exists(versionsFile))
            {
                foreach (string existing in File.ReadAllText(versionsFile).Split('\n'))
                {
                    if (existing.Trim().Length > 0)
                    {
                        Patch p = new Patch(existing);
                        if (!(p.From.Equals(new MHLab.PATCH.Version(fromVersion)) && p.To.Equals(new MHLab.PATCH.Version(toVersion))))
                        {
                            lines.Add(existing.TrimEnd('\r'));
                        }
                    }
                }
            }
            lines.Add(line);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(versionsFile)));
            File.WriteAllText(versionsFile, string.Join("\n", lines) + "\n");
            return line;
        }
        finally
        {
            if (Directory.Exists(staging))
            {
                Directory.Delete(staging, true);
            }
        }
    }

    /// <summary>Index: lines "relative/path|sha1", joined with '\n', Rijndael-encrypted with PATCH_VERSION_ENCRYPTION_PASSWORD.</summary>
    private static void WriteIndex(Dictionary<string, string> files, string indexPath)
    {
        var lines = files.OrderBy(f => f.Key, StringComparer.Ordinal)
            .Select(f => f.Key + SettingsManager.PATCHES_SYMBOL_SEPARATOR[0] + Hashing.SHA1(f.Value));
        File.WriteAllText(indexPath, Rijndael.Encrypt(string.Join("\n", lines) + "\n", SettingsManager.PATCH_VERSION_ENCRYPTION_PASSWORD));
    }

    /// <summary>Relative path (with '/') → full path, for every file under the folder.</summary>
    private static Dictionary<string, string> RelativeFiles(string folder)
    {
        string root = Path.GetFullPath(folder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        var files = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
        {
            files[file.Substring(root.Length).Replace('\\', '/')] = file;
        }
        return files;
    }
}
