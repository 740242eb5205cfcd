/*
 * Downloads a patch-notes text file for each entry in the software table, one request after
 * another inside a single coroutine started from Start, and parses each file into PatchNote
 * entries stored under that software's name. A file is split into sections on a run of eight
 * dashes; each section's first line is its version and the rest is its text. Until a download has
 * finished, lookups for that software return an empty list or null, and a failed download is
 * skipped without any message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PatchNotesManager : MonoBehaviour
{
    /// <summary>
    /// Keys are the names callers pass to VersionsForSoftware and GetPatchForVersion; values are
    /// the download addresses.
    /// </summary>
    public Dictionary<string, string> software = new Dictionary<string, string>
    {
        { "Launcher", "https://files.example/LauncherPatchNotes.txt?dl=1" },
        { "Master's Toolkit", "https://files.example/MastersToolkitPatchNotes.txt?dl=1" },
        { "Master's Toolkit Beta", "https://files.example/MastersToolkitBetaPatchNotes.txt?dl=1" }
    };

    private Dictionary<string, List<PatchNote>> patchNotes;

    void Start()
    {
        patchNotes = new Dictionary<string, List<PatchNote>>();

        StartCoroutine(GetPatchNotes());
    }

    public List<PatchNote> VersionsForSoftware(string software)
    {
        if (patchNotes.ContainsKey(software))
            return patchNotes[software];
        // A new empty list is returned rather than null, so callers can loop over the result
        // without checking.
        return new List<PatchNote>();
    }

    public PatchNote GetPatchForVersion(string software, string version)
    {
        if (!patchNotes.ContainsKey(software)) return null;
        foreach (PatchNote p in patchNotes[software])
        {
            // Versions are compared as exact strings; if a version appears twice, the earlier
            // section in the file wins.
            if (p.Version == version) return p;
        }

        return null;
    }

    void ParsePatchNotes(string software, string entirePatchNote)
    {
        // RemoveEmptyEntries drops empty pieces, such as the one before a leading separator.
        string[] allPatchStrings = entirePatchNote.Split(new string[] {"--------" }, StringSplitOptions.RemoveEmptyEntries);

        foreach(string s in allPatchStrings)
        {
            ParsePatch(software, s.Trim());
        }

    }

    void ParsePatch(string software, string note)
    {
        int firstNewline = note.IndexOf('\n');
        // With no newline the whole section becomes the version and the body is empty; e.g.
        // "1.2\nFixed menus" gives version "1.2" and body "Fixed menus".
        if (firstNewline < 0) firstNewline = note.Length;

        string version = note.Substring(0, firstNewline).Trim();
        string body = note.Substring(firstNewline, note.Length - firstNewline).Trim();

        PatchNote p = new PatchNote(version, body);

        // Sections are appended in file order, and duplicates are kept.
        if (!patchNotes.ContainsKey(software))
            patchNotes.Add(software, new List<PatchNote>());

        patchNotes[software].Add(p);
    }

    public class PatchNote
    {
        string _version;
        string _text;

        public PatchNote(string version, string text)
        {
            _version = version;
            _text = text;
        }

        public string Version => _version;
        public string Text => _text;
    }

    IEnumerator GetPatchNotes()
    {   
        Debug.Log("Getting patch notes");
        foreach (string s in software.Keys)
        {
            var request = new UnityWebRequest(software[s]);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SendWebRequest();

            while (!request.isDone)
                yield return null;

            if (string.IsNullOrEmpty(request.error))
            {
                ParsePatchNotes(s, request.downloadHandler.text);
                request.downloadHandler.Dispose();
            }
        }
        Debug.Log("Got patch notes");
    }
}
