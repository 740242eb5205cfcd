/*
 * Grid layout whose spacing and cell size scale with the UI size percentage. Each size is computed
 * from base values captured once, so repeated changes never compound.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrasavoGridLayout : GridLayoutGroup
{
    Vector2 startingSpacing = Vector2.zero;
    Vector2 gridSize = Vector2.zero;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // A zero vector here means "not yet captured". A grid authored with zero spacing is
        // captured again each time, which still gives zero.
        if (startingSpacing == Vector2.zero)
        {
            startingSpacing = spacing;
        }
        if (gridSize == Vector2.zero)
        {
            gridSize = m_CellSize;
        }
        UISettings.OnUISizeChanged += RefreshUI;
        RefreshUI(UISettings.UIPercentage);
    }

    protected override void OnEnable()
    {
        // OnEnable runs before Start, so the base values are normally captured here and Start
        // finds them already set.
        if (startingSpacing == Vector2.zero)
        {
            startingSpacing = spacing;
        }
        if (gridSize == Vector2.zero)
        {
            gridSize = m_CellSize;
        }
        RefreshUI(UISettings.UIPercentage);
        base.OnEnable();
    }

    void RefreshUI(float percentage)
    {
        spacing = startingSpacing * percentage;
        // For example, a 100x50 cell at percentage 1.5 becomes 150x75.
        m_CellSize = gridSize * percentage;
        UIUtilities.RefreshLayout(GetComponent<RectTransform>());
    }

    protected override void OnDestroy()
    {
        UISettings.OnUISizeChanged -= RefreshUI;
        base.OnDestroy();
    }
}
