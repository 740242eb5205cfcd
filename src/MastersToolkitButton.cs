/*
 * Holds only a reference to an activation panel; no behaviour is defined on it.
 */
using UnityEngine;

public class MastersToolkitButton : MonoBehaviour
{
	public GameObject activationPanel;
}
