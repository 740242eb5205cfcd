/*
 * Wipes every saved PlayerPrefs key as soon as this component wakes.
 */
using UnityEngine;

public class CLearPrefs : MonoBehaviour
{
    void Awake()
    {
        PlayerPrefs.DeleteAll();
    }
}
