/*
 * Deactivates its own GameObject once Start runs, just before its first frame.
 */
using UnityEngine;

public class CloseOnStart : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.SetActive(false);
    }
}
