/*
 * Each frame, centres the object horizontally and swings it vertically along a sine curve.
 */
using UnityEngine;

public class SinMovement : MonoBehaviour
{
    void Update()
    {
        transform.position = new Vector3(Screen.width / 2, (Screen.height / 2) + (Mathf.Sin(Time.time) * 500), 0);
    }
}
