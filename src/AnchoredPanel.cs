/*
 * Stretches this RectTransform so its edges follow four anchor transforms: left and right give x,
 * top and bottom give y, and a missing anchor counts as 0. Resizing runs on start, on enable and
 * on each UI size event, and is always deferred to the end of the frame by a coroutine.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class AnchoredPanel : MonoBehaviour
{
	public RectTransform topAnchor;

	public RectTransform leftAnchor;

	public RectTransform bottomAnchor;

	public RectTransform rightAnchor;

	public Transform baseCanvas;

	private void Start()
	{
		UISettings.OnUISizeChanged += UpdateSize;
		UpdateSize(1f);
	}

	private void OnEnable()
	{
		UpdateSize(1f);
	}

	/// <summary>
	/// The percentage argument is ignored and only matches the event signature. An inactive object
	/// skips the update, since it cannot start a coroutine.
	/// </summary>
	private void UpdateSize(float percentage)
	{
		if (gameObject.activeSelf)
		{
			StartCoroutine(UpdateSizeAtEndOfFrame());
		}
	}

	private void UpdateSize()
	{
		RectTransform rectTransform = transform as RectTransform;
		float left = ((leftAnchor == null) ? 0f : leftAnchor.position.x);
		float right = ((rightAnchor == null) ? 0f : rightAnchor.position.x);
		float top = ((topAnchor == null) ? 0f : topAnchor.position.y);
		float bottom = ((bottomAnchor == null) ? 0f : bottomAnchor.position.y);
		// World positions are divided by the canvas x scale to get offsets. For example, a left
		// anchor at x 200 on a canvas scaled 2 gives offsetMin.x 100.
		rectTransform.offsetMin = new Vector2(left, bottom) / baseCanvas.localScale.x;
		rectTransform.offsetMax = new Vector2(right, top) / baseCanvas.localScale.x;
	}

	private IEnumerator UpdateSizeAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
		UpdateSize();
	}

	private void OnDestroy()
	{
		UISettings.OnUISizeChanged -= UpdateSize;
	}
}
