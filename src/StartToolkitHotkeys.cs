/*
 * Maps Ctrl+Shift shortcuts to launcher buttons: A presses public play, B beta play and T
 * touch-client play, while U invokes the update-all button's click handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartToolkitHotkeys : MonoBehaviour
{
	public PlayButton publicPlayButton;
	public PlayButton betaPlayButton;
	public PlayButton touchClientPlayButton;
	public Button updateAllButton;

	void Update()
	{
		// Several letter keys pressed in the same frame each fire.
		if (InputManager.CtrlHeld && InputManager.ShiftHeld)
		{
			if (Input.GetKeyDown(KeyCode.A))
			{
				publicPlayButton.OnPress();
			}
			if (Input.GetKeyDown(KeyCode.B))
			{
				betaPlayButton.OnPress();
			}
			if (Input.GetKeyDown(KeyCode.U))
			{
				updateAllButton.onClick.Invoke();
			}
			if (Input.GetKeyDown(KeyCode.T))
			{
				touchClientPlayButton.OnPress();
			}
		}
	}
}
