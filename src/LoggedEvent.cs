/*
 * A serializable record of one analytics event. The user is stored as a number derived from an MD5
 * hash of the current user name, or as "NO USER" when nobody is signed in.
 */
using System;
using UnityEngine;
using System.Text;

[Serializable]
public class LoggedEvent
{
    public string eventType;
    public string value;
    public string username;
    public string software;

    public LoggedEvent()
    {
    }

    public LoggedEvent(string eType,string eValue,string sware)
    {
        eventType = eType;
        value = eValue;
        software = sware;
        username = string.IsNullOrEmpty(AccountManager.currentUser) ? "NO USER" : HashedUser;
    }

    string HashedUser
    {
        get 
        {
            string username = AccountManager.currentUser;
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();

            byte[] bytes = System.Text.ASCIIEncoding.UTF8.GetBytes(username);
            byte[] hash = md5.ComputeHash(bytes);

            // Only the first four hash bytes are used, read as a signed Int32, so the resulting
            // string can be negative.
            int result = BitConverter.ToInt32(hash,0);

            return result.ToString();
        }
    }
}
