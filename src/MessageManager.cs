/*
 * Once packs are authorised online, downloads a message file and splits it into blocks on
 * "--------". It keeps each block whose conditions all hold and which the user has not dismissed.
 * When any remain it activates openMessagesObj, and ShowMessages then opens a "don't show again"
 * prompt for each, keyed by the message name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class MessageManager : MonoBehaviour
{
    public GameObject openMessagesObj;
    List<DrasavoMessage> validMessages;

    private void Start()
    {
        validMessages = new List<DrasavoMessage>();

        // The subscription is made in Start and is not removed here, so each authorisation event
        // starts a new pull.
        PackAuthManager.OnPacksAuthorizedOnline += StartMessagePull;
    }

    /// <summary>
    /// Does nothing while offline.
    /// </summary>
    void StartMessagePull()
    {
        if (!NetworkTest.connected)
        {
            return;
        }

        StartCoroutine(GetMessages());
    }

    /// <summary>
    /// Polls isDone once per frame. On error it stops quietly, and validMessages keeps whatever an
    /// earlier parse left.
    /// </summary>
    IEnumerator GetMessages()
    {
        Debug.Log("Getting patch notes");
        UnityWebRequest messages = new UnityWebRequest("https://www.dropbox.com/s/0000000000000/Messages.txt?dl=1");
        messages.downloadHandler = new DownloadHandlerBuffer();
        messages.SendWebRequest();

        while (!messages.isDone)
        {
            yield return null;
        }

        if (!String.IsNullOrEmpty(messages.error))
        {
            yield break;
        }

        ParseMessages(messages.downloadHandler.text);
        messages.downloadHandler.Dispose();


    }

    /// <summary>
    /// Rebuilds validMessages from scratch each time. openMessagesObj is activated when at least
    /// one message passes and is never deactivated here.
    /// </summary>
    void ParseMessages(string text)
    {
        string[] sep = { "--------" };
        string[] messages = text.Split(sep, StringSplitOptions.RemoveEmptyEntries);
        validMessages.Clear();

        foreach (string s in messages)
        {
            DrasavoMessage message = new DrasavoMessage(s.Trim());

            if (message.Evaluate())
            {
                validMessages.Add(message);
            }
        }

        if (validMessages.Count > 0)
        {
            openMessagesObj.SetActive(true);
        }
    }

    public void ShowMessages()
    {
        foreach(DrasavoMessage m in validMessages)
        {
            PromptManager.DontShowAgainAlertPrompt(m.Message, m.Name);
        }
    }
    
    public class DrasavoMessage
    {
        string _name;
        List<DrasavoMessageCondition> _conditions;
        string _message;

        public DrasavoMessage(string message)
        {
            string[] lines = message.Split('\n');
            _name = lines[0].Trim();
            _message = lines[2].Trim().Replace("<br>", "\n");

            string[] conditions = lines[1].Split('|');

            _conditions = new List<DrasavoMessageCondition>();
            foreach(string condition in conditions)
            {
                string[] parts = condition.Split(':');
                if (parts.Length == 2)
                {
                    _conditions.Add(new DrasavoMessageCondition(parts[0].Trim(), parts[1].Trim()));
                }
            }
        }

        /// <summary>
        /// All conditions must hold, and an empty list passes. The message still fails if the
        /// config flag "dontshow|" + name is set.
        /// </summary>
        public bool Evaluate()
        {
            foreach(DrasavoMessageCondition condition in _conditions)
            {
                if (!condition.Evaluate)
                {
                    return false;
                }
            }

            return !ConfigFileManager.GetVariable("dontshow|" + _name, false);
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
        }
    }

    public class DrasavoMessageCondition
    {
        string _evalType;
        string _evalValue;

        public DrasavoMessageCondition(string eType, string eValue)
        {
            _evalType = eType;
            _evalValue = eValue;
        }

        /// <summary>
        /// Unknown types are false, and SHOWALL passes only for exactly "true". TRIALREMAINING
        /// passes when fewer seconds remain than the value, and TRIALELAPSED when more have
        /// elapsed. Both use long.Parse, which throws on non-numeric text.
        /// </summary>
        public bool Evaluate
        {
            get
            {
                switch (_evalType)
                {
                    //HASPACK: IDENTIFIER -- does the user have the specified authenticated pack?
                    case "HASPACK":
                        return PackAuthManager.PackAuthenticated(_evalValue);
                    case "NOPACK":
                        return !PackAuthManager.PackAuthenticated(_evalValue);
                    case "USER":
                        return AccountManager.currentUser == _evalValue;
                    case "SHOWALL":
                        return _evalValue == "true";
                    case "TOOLKITPURCHASED":
                        if (_evalValue == "true")
                        {
                            return (PackAuthManager.ItemPurchased("MastersToolkit")) ? true : false;
                        }
                        else
                        {
                            return (!PackAuthManager.ItemPurchased("MastersToolkit")) ? true : false;
                        }
                    case "TRIALACTIVATED":
                    if (_evalValue == "true")
                    {
                        return (PackAuthManager.TrialHasBeenActivated("MastersToolkit")) ? true : false;
                    }
                    else
                    {
                        return (!PackAuthManager.TrialHasBeenActivated("MastersToolkit")) ? true : false;
                    }
                    case "TRIALREMAINING":
                        return (PackAuthManager.GetTrialSecondsRemaining("MastersToolkit") < long.Parse(_evalValue)) ? true : false;
                    case "TRIALELAPSED":
                        return (PackAuthManager.GetTrialSecondsElapsed("MastersToolkit") > long.Parse(_evalValue)) ? true : false;
                    default:
                    return false;
                }
            }
        }
    }
}
