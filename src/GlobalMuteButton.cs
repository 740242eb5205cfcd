/*
 * Mute toggle that shows a muted or unmuted sprite and a matching tooltip, both read from the
 * UIMuted config value. The display refreshes on start and whenever the UI sound changes.
 */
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
		Debug.Log("Music: " + (!ConfigFileManager.GetVariable("MusicEnabled", true)).ToString() + " -- UI Audio: " + ConfigFileManager.GetVariable("UIMuted", false));
		muted = ConfigFileManager.GetVariable("UIMuted", true);
		Debug.Log("Muted2 = " + muted);
		GetComponent<DrasavoUIImage>().sprite = (muted ? mutedSprite : unmutedSprite);
		GetComponent<TooltipTextObject>().highlightText = (muted ? "Unmute audio" : "Mute audio");
	}

	public void ToggleMute()
	{
		// Flips the local flag and passes it to the sound manager, then rereads the config, so the
		// displayed state comes from the config value.
		muted = !muted;
		Debug.Log("Muted = " + muted);
		UISoundManager.SetMute(muted);
		SetSprite();
	}
}
