/*
 * On Space, walks every .rwfile in one fixed pack folder, binary-deserializes each as a
 * DrasavoTileUpgrade and logs the OriginalPath of its DrasavoVideo content.
 */
using System.IO;
using UnityEngine;

public class FixDeepSpaceVideos : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			StartCoroutine(ListVideoPaths());
		}
	}

	System.Collections.IEnumerator ListVideoPaths()
	{
		foreach (string file in System.IO.Directory.GetFiles(@"E:\Games\Quavobex\QuavobexData\Packs\Deep Space\Media\Cartographer\Space\Objects\Planets\Animated", "*.rwfile"))
		{
			// Yields one frame per file, so a large folder is spread across frames.
			yield return null;

			var binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			var stream = new FileStream(file, FileMode.Open);
			stream.Position = 0;
			DrasavoTileUpgrade tileUpgrade = binaryFormatter.Deserialize(stream) as DrasavoTileUpgrade;
			stream.Close();


			Debug.Log((tileUpgrade.Content as DrasavoVideo).OriginalPath);
		}
	}
}
