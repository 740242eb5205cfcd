/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
using UnityEngine;
using MHLab.PATCH;

public class AudioManager : MonoBehaviour
{
}
