/*
 * Deletes the file at the inspector-set path whenever Space is pressed.
 */
using System.IO;
using UnityEngine;

public class DeleteFile : MonoBehaviour
{
	public string path;

	void Start()
	{

	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			File.Delete(path);
		}
	}
}
