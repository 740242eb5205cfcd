// Small pieces shared by the launcher scene and the prefab builders of this folder (Unity keeps
// scenes and prefabs as assets; here each [PrefabAsset] method builds its template). Listeners added
// with lambdas are remapped onto the copy by Instantiate, like Unity's serialized listeners.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class PrefabParts
{
    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        if (!active)
        {
            go.SetActive(false);
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static DrasavoText Label(string name, Transform parent)
    {
        return Add<DrasavoText>(name, parent);
    }

    public static Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        return MakeButtonOn(Obj(name, parent), onClick);
    }

    public static Button MakeButtonOn(GameObject go, UnityAction onClick)
    {
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    // A TextButton whose target graphic is its own DrasavoText.
    public static TextButton TextButton(string name, Transform parent, UnityAction onClick)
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

    public static DrasavoSlider MakeSlider(string name, Transform parent)
    {
        GameObject go = Obj(name, parent);
        RectTransform fill = Add<Image>("Fill", go.transform).rectTransform;
        RectTransform handle = Add<Image>("Handle", go.transform).rectTransform;
        Image background = Add<Image>("Background", go.transform);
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
