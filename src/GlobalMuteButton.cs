using UnityEngine;

public class GlobalMuteButton : MonoBehaviour
{
	public Sprite mutedSprite;

	public Sprite unmutedSprite;

	private bool muted;

	private void Start()
	{
		UISoundManager.OnUISoundChanged += SetSprite;
		SetSprite();
	}

	private void SetSprite()
	{
		Debug.Log("Music: " + (!ConfigFileManager.GetVariable("MusicEnabled", val: true)).ToString() + " -- UI Audio: " + ConfigFileManager.GetVariable("UIMuted", val: false));
		muted = ConfigFileManager.GetVariable("UIMuted", val: true);
		Debug.Log("Muted2 = " + muted);
		GetComponent<DrasavoUIImage>().sprite = (muted ? mutedSprite : unmutedSprite);
		GetComponent<TooltipTextObject>().highlightText = (muted ? "Unmute audio" : "Mute audio");
	}

	public void ToggleMute()
	{
		muted = !muted;
		Debug.Log("Muted = " + muted);
		UISoundManager.SetMute(muted);
		SetSprite();
	}
}
