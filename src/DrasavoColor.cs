/*
 * Shared static palette for button, tab and text states.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrasavoColor
{
    public static Color ButtonOffColor = new Color(0.152941f, 0.152941f, 0.152941f, 0.760784f);
    /// <summary>
    /// The button and tab on colours share the same RGB; the button colour has the same alpha as
    /// the off colour, while the tab colour is fully opaque.
    /// </summary>
    public static Color ButtonOnColor = new Color(0.69411767f, 0.3254902f, 0.07058824f, 0.760784f);
    public static Color ButtonDefaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public static Color TabOffColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    public static Color TabOnColor = new Color(0.69411767f, 0.3254902f, 0.07058824f, 1f);
    /// <summary>
    /// The three-argument constructor gives both text colours full alpha.
    /// </summary>
    public static Color TextOffColor = new Color(0.5f, 0.5f, 0.5f);
    public static Color TextOnColor = new Color(1, 1, 1);
}
