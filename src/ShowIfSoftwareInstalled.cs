/*
 * Every frame, shows this image and lets it catch clicks only while the named software is
 * installed.
 */
using UnityEngine;

public class ShowIfSoftwareInstalled : MonoBehaviour
{
    public string software;

    DrasavoUIImage img;
    DrasavoButton btn;
    void Start()
    {
        img = GetComponent<DrasavoUIImage>();
        btn = GetComponent<DrasavoButton>();
    }

    void Update()
    {
        img.enabled = InstallLocationManager.IsInstalled(software);
        img.raycastTarget = img.enabled;
    }
}
