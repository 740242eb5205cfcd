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

	private void UpdateSize(float val)
	{
		if (base.gameObject.activeSelf)
		{
			StartCoroutine(UpdateSizeAtEndOfFrame());
		}
	}

	private void UpdateSize()
	{
		RectTransform rectTransform = base.transform as RectTransform;
		float x = ((leftAnchor == null) ? 0f : leftAnchor.position.x);
		float x2 = ((rightAnchor == null) ? 0f : rightAnchor.position.x);
		float y = ((topAnchor == null) ? 0f : topAnchor.position.y);
		float y2 = ((bottomAnchor == null) ? 0f : bottomAnchor.position.y);
		rectTransform.offsetMin = new Vector2(x, y2) / baseCanvas.localScale.x;
		rectTransform.offsetMax = new Vector2(x2, y) / baseCanvas.localScale.x;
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
