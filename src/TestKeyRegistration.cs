/*
 * Ctrl+Space posts the configured user name and software key, together with an API key, to a
 * key-registration endpoint. It logs the response with "<br/>" breaks turned into newlines, or
 * logs the error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TestKeyRegistration : MonoBehaviour
{
    public string userName;
    public string key;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // InputManager.CtrlHeld must be true on the frame Space goes down. Each press starts a
        // separate request.
        if(Input.GetKeyDown(KeyCode.Space) && InputManager.CtrlHeld)
        {
            StartCoroutine(RegisterKey());
        }
    }

    IEnumerator RegisterKey()
    {
        WWWForm form = new WWWForm();
        form.AddField("username",userName);
        form.AddField("softwarekey",key);
        form.AddField("key","YOUR_API_KEY");

        using (UnityWebRequest www = UnityWebRequest.Post("https://products.example/wp-content/plugins/Quavobex/QuavobexRegisterKey.php",form))
        {
            www.SetRequestHeader("User-Agent","DefaultBrowser");
            yield return www.SendWebRequest();

            if(!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                yield break;
            }
            else
            {
                string response = www.downloadHandler.text.Replace("<br/>","\n");
                Debug.Log("Response: "+response);
            }
        }
    }
}
