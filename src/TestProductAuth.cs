/*
 * Each Space press posts the configured user name and an API key to the product-check endpoint and
 * logs the returned product list. On a request error it logs the error and calls
 * NetworkTest.GettingPacksFailed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TestProductAuth : MonoBehaviour
{
    public string userName;

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            StartCoroutine(GetProducts());
        }
    }

    IEnumerator GetProducts()
    {
        Debug.Log("Getting products");
        WWWForm form = new WWWForm();
        form.AddField("username",userName);
        form.AddField("key","YOUR_API_KEY");
        using (UnityWebRequest www = UnityWebRequest.Post("https://products.example/wp-content/plugins/Quavobex/QuavobexProductCheck.php",form))
        {
            // Chunked transfer is off so the form is sent with a known content length, as in the
            // other product-check request.
            www.chunkedTransfer = false;
            www.SetRequestHeader("User-Agent","DefaultBrowser");
            yield return www.SendWebRequest();

            if(!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                NetworkTest.GettingPacksFailed();
                yield break;
            }
            else
            {
                string response = www.downloadHandler.text.Replace("<br/>","\n");
                Debug.Log("Product list: "+response);
            }
        }
    }
}
