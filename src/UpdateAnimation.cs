/*
 * Plays a sprite loop by advancing one frame per rendered frame, so its speed follows the frame
 * rate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdateAnimation : MonoBehaviour
{
    public List<Sprite> allAnims;
    int currentFrame;
    // Start is called before the first frame update
    void Start()
    {
        currentFrame = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Needs at least one sprite, because the modulo divides by the count. With 4 sprites the
        // shown frames run 1, 2, 3, 0, 1 and onward.
        currentFrame = (currentFrame + 1) % allAnims.Count;
        GetComponent<DrasavoUIImage>().sprite = allAnims[currentFrame];
    }
}
