/*
 * Cycles an Image through a list of sprites, advancing one sprite per rendered frame and wrapping
 * back to the first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Animate : MonoBehaviour
{
    public Image myImage;
    public List<Sprite> frames;

    int currentFrame;

    // Update is called once per frame
    void Update()
    {
        currentFrame = ++currentFrame %frames.Count;
        myImage.sprite = frames[currentFrame];
    }
}
