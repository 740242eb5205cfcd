/*
 * Keeps the signed-in user as static state backed by PlayerPrefs. Initialize restores a saved
 * login, SetUser stores a new one, and Logout clears it. A login counts as valid when the integer
 * stored under the user name plus "Verification" equals a hash built from the user name and the
 * device identifier. ValidateUser recomputes that hash and compares it. Listeners learn of changes
 * through OnValidUserLogin and OnLogOut, which are raised only when something has subscribed.
 */
using System;
using UnityEngine;

public class AccountManager : MonoBehaviour
{
    public static string currentUser;
    public static string currentPassword;
    public static bool validUser;

    public static StringEvent OnValidUserLogin;
    public static VoidEvent OnLogOut;

    public static void Initialize()
    {
        GetExistingUser();
    }

    static void GetExistingUser()
    {
        Debug.Log("Getting existing user");
        // A saved user with no stored password is treated as a broken login and cleared.
        if(!PlayerPrefs.HasKey("PassTheSalt") && PlayerPrefs.HasKey("SavedUser"))
        {
            Logout();
            return;
        }

        // GetString returns an empty string for a missing key, so this check also clears state
        // when neither key exists.
        if(string.IsNullOrEmpty(PlayerPrefs.GetString("PassTheSalt")))
        {
            Logout();
            return;
        }

        if(PlayerPrefs.HasKey("SavedUser"))
        {
            Debug.Log("Key exists");
            currentUser = PlayerPrefs.GetString("SavedUser");
            currentPassword = PlayerPrefs.GetString("PassTheSalt");
            validUser = ValidateUser() == 2;

            // A user name of "-1" routes logout through the scene's LogoutButton, and the login
            // event is not raised.
            if(currentUser == "-1")
            {
                GameObject.Find("LogoutButton").GetComponent<LogoutButton>().Logout();
                return;
            }

            Debug.Log("Valid user: "+currentUser);
            if(OnValidUserLogin != null)
                OnValidUserLogin(currentUser);
        }
        else
        {
            // Reached only when a non-empty password is stored but no user name is.
            validUser = false;
        }
    }

    public static void Logout()
    {
        Debug.Log("Logging out: "+currentUser);
        currentUser = "";
        validUser = false;

        PlayerPrefs.DeleteKey("SavedUser");
        PlayerPrefs.DeleteKey("PassTheSalt");

        if(OnLogOut != null)
            OnLogOut();
    }

    public static void SetUser(string user,string password)
    {
        Debug.Log("Setting user: "+user);
        currentUser = user;
        currentPassword = password;

        // SetUserHash reads currentUser, so it must run after the assignments above.
        SetUserHash();
        SetPasswordHash(password);
    }

    public static void SetUserHash()
    {
        // ValidateUser recomputes this same expression for the same key, so the two must change
        // together or every saved login stops validating.
        PlayerPrefs.SetInt(currentUser+"Verification",("Verify"+currentUser+"WithHash534"+SystemInfo.deviceUniqueIdentifier).GetHashCode());
        PlayerPrefs.SetString("SavedUser",currentUser);
        PlayerPrefs.Save();

        validUser = ValidateUser() == 2;

       Debug.Log("User hash saved");

        if(OnValidUserLogin != null)
            OnValidUserLogin(currentUser);
    }

    public static void SetPasswordHash(string pass)
    {
        PlayerPrefs.SetString("PassTheSalt",pass);
    }

    /// <summary>
    /// Returns 2 when the stored value matches the recomputed hash, 1 when a stored value exists
    /// but differs, and 0 when there is no user or no stored value.
    /// </summary>
    static int ValidateUser()
    {
        if(string.IsNullOrEmpty(currentUser))
            return 0;

        if(PlayerPrefs.HasKey(currentUser+"Verification"))
        {
            if(PlayerPrefs.GetInt(currentUser+"Verification") == ("Verify"+currentUser+"WithHash534"+SystemInfo.deviceUniqueIdentifier).GetHashCode())
            {
                return 2;
            }
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Compares the lower-cased user name against a fixed list of four names, and returns false
    /// when no user is set.
    /// </summary>
    public static bool AdminUser
    {
        get
        {
            if(string.IsNullOrEmpty(currentUser))
                return false;

            return currentUser.ToLower() == "adminone" || currentUser.ToLower() == "admintwo" || currentUser.ToLower() == "adminthree" || currentUser.ToLower() == "adminfour";
        }
    }
}
