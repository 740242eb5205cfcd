/*
 * Each call to Toggle flips the target object's own active flag.
 */
using UnityEngine;

public class ToggleObject : MonoBehaviour
{
    public GameObject toggleObj;

    public void Toggle()
    {
        toggleObj.SetActive(!toggleObj.activeSelf);
    }
}
