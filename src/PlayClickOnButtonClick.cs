/*
 * Plays the click sound at the button's horizontal position on each click, then clears the
 * EventSystem selection so the button is not left selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class PlayClickOnButtonClick : MonoBehaviour
{
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(PlayClickSound);
    }

    void PlayClickSound()
    {
        UISoundManager.PlaySound(UISoundManager.SoundType.Click, transform.position.x);
        EventSystem.current.SetSelectedGameObject(null);
    }
}
