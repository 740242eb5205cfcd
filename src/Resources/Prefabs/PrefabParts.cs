// Small pieces shared by the prefab builders of this folder (Unity keeps prefabs as assets; here
// each [PrefabAsset] method builds its template). Listeners added with lambdas are remapped onto the
// copy by Instantiate, like Unity's serialized listeners.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class PrefabParts
{
    public static GameObject Obj(string name, GameObject parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    public static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static DrasavoText Text(string name, GameObject parent)
    {
        return Add<DrasavoText>(name, parent);
    }

    public static Button Button(string name, GameObject parent, UnityAction onClick)
    {
        Button button = Add<Button>(name, parent);
        button.onClick.AddListener(onClick);
        return button;
    }

    // A TextButton whose target graphic is its own DrasavoText.
    public static TextButton TextButton(string name, GameObject parent, UnityAction onClick)
    {
        GameObject go = Obj(name, parent);
        DrasavoText text = go.AddComponent<DrasavoText>();
        TextButton button = go.AddComponent<TextButton>();
        button.targetGraphic = text;
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static DrasavoSlider Slider(string name, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        RectTransform fill = Add<Image>("Fill", go).rectTransform;
        RectTransform handle = Add<Image>("Handle", go).rectTransform;
        Image background = Add<Image>("Background", go);
        DrasavoSlider slider = go.AddComponent<DrasavoSlider>();
        slider.targetGraphic = background;
        slider.fillRect = fill;
        slider.handleRect = handle;
        return slider;
    }

    public static Sprite BlankSprite()
    {
        return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }
}
