/*
 * Animates a notification badge that repeatedly wiggles and sends out a fading wave ring until the
 * pointer enters it. The Animation coroutine sets the phase on a timed cycle, and Update turns
 * that phase into rotation each frame while fading and growing the wave. When the pointer leaves,
 * the badge hides itself and stores true in config under its notification key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NewPackPrompt : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler {

	public bool stopOnHover = true;

	private int phase; //0 = at rest, 1 = rotating forward, 2 = rotating back
	private bool hovered, soundPlayed;

	public Image wave;

	public string myNotification;

	void Start()
	{
		phase = 0; hovered = false; soundPlayed = false;
		waveColor = wave.color;
		StartCoroutine(Animation());
	}

	Color waveColor;

	void Update()
	{
		if (phase == 1)
		{
			// 120 degrees per second for 0.2 s turns about 24 degrees forward, then phase 2 turns
			// back.
			transform.localEulerAngles += new Vector3(0, 0, 120) * Time.deltaTime;
		}
		if (phase == 2)
		{
			transform.localEulerAngles -= new Vector3(0, 0, 120) * Time.deltaTime;
		}

		// Alpha drops by 1 per second, so a full-alpha wave fades in about a second while its
		// scale grows 0.3 per second from 0.8.
		wave.color = new Color(waveColor.r, waveColor.g, waveColor.b, wave.color.a - Time.deltaTime);
		wave.transform.localScale += Vector3.one * Time.deltaTime * 0.3f;
	}

	IEnumerator Animation()
	{
		// hovered is checked only at the top, so a cycle already running (1 + 0.2 + 0.2 + 1 = 2.4
		// s) finishes.
		while (!hovered)
		{
			yield return new WaitForSeconds(1);
			phase = 1;

			if(!soundPlayed)
			{
				GetComponent<AudioSource>().Play();
				soundPlayed = true;
			}

			wave.gameObject.SetActive(true);

			wave.color = waveColor;
			wave.transform.localScale = Vector3.one * 0.8f;

			yield return new WaitForSeconds(0.2f);
			phase = 2;

			yield return new WaitForSeconds(0.2f);
			phase = 0;
			// Snapping back to zero clears the drift left by frame-time rotation.
			transform.localEulerAngles = new Vector3(0, 0, 0);

			yield return new WaitForSeconds(1);
			wave.gameObject.SetActive(false);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if (stopOnHover)
			StopNotification();
	}

	public void StopNotification()
	{
		gameObject.SetActive(false);
		ConfigFileManager.SetConfigVariable(myNotification, true);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		hovered = true;
	}

}
