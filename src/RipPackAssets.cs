/*
 * Declares a MonoBehaviour with no members that requires an InstallLocationManager on the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.Video;

[RequireComponent(typeof(InstallLocationManager))]
public class RipPackAssets : MonoBehaviour
{
}
