/*
 * Static helpers for UI lists, nested layouts, a cursor context menu, sprites built from textures
 * and an on-screen test; SetSprite picks the component to fill and the sprite shape, then hands
 * off to one of the two sprite builders.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;

public class UIUtilities : MonoBehaviour
{
    static UIUtilities instance;
    void Awake()
    {
        instance = this;
    }
    public static void ClearButtons(Transform list, params string[] ignore)
    {
        List<string> ignoreList = new List<string>();
        if (ignore != null)
        {
            ignoreList = new List<string>(ignore);
        }

        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable during this loop.
        for (int i = 0; i < list.childCount; i++)
        {
            if (!ignoreList.Contains(list.GetChild(i).name))
                Destroy(list.GetChild(i).gameObject);
        }   
    }

    public static void RefreshLayout(RectTransform t)
    {
        // Rebuilds from the given transform upward, one level per pass, and stops at the first one
        // without a LayoutGroup or at the root, so parent layouts pick up a child's new size.
        while (t.GetComponent<LayoutGroup>())
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(t);
            if (t.parent != null)
                t = t.parent as RectTransform;
            else
                break;
        }
    }
    public static RightClickMenu2 RightClickMenu()
    {
        // Needs an object tagged PopupCanvas in the scene; the menu is parented there and placed
        // at the cursor's screen position.
        GameObject menuObject = Instantiate(Resources.Load("Prefabs/UI/RightClick/RightClickMenu"), GameObject.FindGameObjectWithTag("PopupCanvas").transform) as GameObject;
        menuObject.transform.position = Input.mousePosition;
        RightClickMenu2 menu = menuObject.GetComponent<RightClickMenu2>();
        menu.Initialize();
        return menu;
    }

    public static void SetSprite(Texture2D image, GameObject obj, bool fullRect = false)
    {
        if (image == null)
        {
            return;
        }
        if (obj.GetComponent<Image>())
        {
            if(fullRect)
                obj.GetComponent<Image>().sprite = CreateFullRectSpriteFromTexture(image);
            else
                obj.GetComponent<Image>().sprite = CreateSpriteFromTexture(image);
        }
        else if (obj.GetComponent<SpriteRenderer>())
        {
            if (fullRect)
                obj.GetComponent<SpriteRenderer>().sprite = CreateFullRectSpriteFromTexture(image);
            else
                obj.GetComponent<SpriteRenderer>().sprite = CreateSpriteFromTexture(image);
        }
    }
    public static Sprite CreateSpriteFromTexture(Texture2D image)
    {
        return Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
    }
    public static Texture2D PremultiplyAlpha(Texture2D texture)
    {
        // Changes only the CPU pixel copy, so Apply must be called before rendering shows it; for
        // example (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5).
        var pixels = texture.GetPixels();
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = Premultiply(pixels[i]);
        }
        texture.SetPixels(pixels);
        return texture;
    }
    private static Color Premultiply(Color color)
    {
        return new Color(color.r * color.a, color.g * color.a, color.b * color.a, color.a);
    }

    IEnumerator CreateSprite(Texture2D image)
    {
        yield return null;
        yield return Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
    }
    public static Sprite CreateFullRectSpriteFromTexture(Texture2D image)
    {
        // Pivot at the center, 100 pixels per unit, no extrusion, and a FullRect quad mesh rather
        // than a tight outline.
        return Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect, new Vector4(-image.width/2, -image.height/2, image.width / 2, image.height / 2), true);
    }

    public static Texture2D BuildTextureFromRAW(byte[] raws, Vector2 dimensions, TextureFormat format)
    {
        Texture2D tex2D = new Texture2D((int)dimensions.x, (int)dimensions.y, format, false);
        // The byte array must match width, height and format; a 4 by 2 RGBA32 texture, for
        // example, needs 32 bytes.
        tex2D.LoadRawTextureData(raws);
        tex2D.Apply();
        return tex2D;
    }
    public static bool IsOnScreen(RectTransform rect)
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);

        // Corner 0 is bottom-left and corner 2 top-right; the test compares them with the screen
        // in pixels, so it fits screen-space overlay canvases.
        Rect r = new Rect(corners[0], corners[2] - corners[0]);
        return r.Overlaps(new Rect(0, 0 , Screen.width, Screen.height));
    }
}
