/*
 * Handler signature for events carrying a GameObject and a string group.
 */
using UnityEngine;

public delegate void GameObjectStringEvent(GameObject go, string group);
