using UnityEngine;

public class SetResolution : MonoBehaviour
{
	void Awake()
	{
		//In case of Rift (or other VR), oculus support crackers
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;


		//Set to full screen first time
		if (PlayerPrefs.HasKey("HasLaunchedFullscreen") == false)
		{
			Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, FullScreenMode.FullScreenWindow);
			PlayerPrefs.SetInt("HasLaunchedFullscreen", 1);
		}
	}
}
