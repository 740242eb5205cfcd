/*
 * Deactivates its GameObject during Awake, earlier than any Start-based hiding.
 */
using UnityEngine;

public class HideIfNotWindows : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
