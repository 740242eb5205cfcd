/*
 * Keeps the GameObject carrying this alive across scene loads, from Awake onward.
 */
using UnityEngine;

public class PersistentObject : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
