/*
 * Gives the sibling BackgroundImageScale a random texture from the list on start; the integer
 * Random.Range never returns Count.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetBackgroundImage : MonoBehaviour
{
    public List<Texture2D> textures;

    void Start()
    {
        GetComponent<BackgroundImageScale>().texture = textures[Random.Range(0, textures.Count)];
    }
}
