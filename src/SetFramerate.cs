/*
 * Caps the application at 30 frames per second on Awake.
 */
using UnityEngine;

public class SetFramerate : MonoBehaviour
{
	void Awake()
	{
		Application.targetFrameRate = 30;
	}
}
