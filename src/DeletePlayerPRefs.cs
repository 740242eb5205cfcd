/*
 * On Awake, erases all PlayerPrefs keys and saves that to disk.
 */
using UnityEngine;

public class DeletePlayerPRefs : MonoBehaviour
{
	void Awake()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
}
