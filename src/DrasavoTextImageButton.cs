/*
 * Extends a text button so it scales lists of attached graphics with the global UI size percentage
 * and recolours them by selection state. The starting size of each listed graphic is recorded once
 * in a dictionary, and on enable, on start and on size-change events every recorded graphic except
 * TextMeshPro text is resized from it. State transitions first override the requested state from
 * highlight, multi-select, interactable and toggle flags, recolour the lists, then pass the final
 * state to the base class.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Text/Image Button with custom visual logic to match DRASAVO's UI style
/// </summary>
public class DrasavoTextImageButton : TextButton {
    /// <summary>
    /// extraImages take the state colours and, if they are text, the underline style;
    /// backgroundImages are transparent or the background colour; otherImages are only scaled.
    /// </summary>
    public List<Graphic> extraImages;
    public List<Graphic> backgroundImages;
    public List<Graphic> otherImages;

    /// <summary>
    /// Maps each graphic to its unscaled size so scaling never compounds across events.
    /// </summary>
    Dictionary<Graphic, Vector2> startSizes;

    protected override void Awake() {
        base.Awake();

        // Keyboard and controller navigation is turned off for this button.
        Navigation nav = new Navigation();
        nav.mode = Navigation.Mode.None;
        navigation = nav;
    }

    protected override void Start() {
        SetStartSizes();

        base.Start();
        UISettings.OnUISizeChanged += UIUpdated;
        UIUpdated(UISettings.UIPercentage);
    }

    protected override void OnEnable() {
        // OnEnable runs before Start, so sizes are normally recorded here; the ContainsKey checks
        // stop later calls from recording already scaled sizes.
        SetStartSizes();

        base.OnEnable();
        UIUpdated(UISettings.UIPercentage);
    }

    private void SetStartSizes() {
        if (startSizes == null) {
            startSizes = new Dictionary<Graphic, Vector2>();
        }

        foreach (Graphic graphic in extraImages) {
            // Null entries are skipped, and a graphic listed in more than one list is recorded
            // once.
            if (graphic != null && !startSizes.ContainsKey(graphic)) {
                startSizes.Add(graphic, graphic.rectTransform.sizeDelta);
            }
        }

        foreach (Graphic graphic in backgroundImages) {
            if (graphic != null && !startSizes.ContainsKey(graphic)) {
                startSizes.Add(graphic, graphic.rectTransform.sizeDelta);
            }
        }

        foreach (Graphic graphic in otherImages) {
            if (graphic != null && !startSizes.ContainsKey(graphic)) {
                startSizes.Add(graphic, graphic.rectTransform.sizeDelta);
            }
        }
    }

    private void UIUpdated(float percentage) {
        //Scale all the images
        foreach (Graphic graphic in startSizes.Keys) {
            // Text graphics are left at their size; only images are scaled. Example: 40 by 20 at
            // percentage 1.5 becomes 60 by 30.
            if (!(graphic is TextMeshProUGUI)) {
                graphic.rectTransform.sizeDelta = startSizes[graphic] * percentage;
            }
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant) {
        //Make sure we don't disable the highlight for custom menus
        MultiMenuHighlight highlight = GetComponent<MultiMenuHighlight>();
        // The checks run in order and later ones win: a toggled-on button looks pressed even when
        // not interactable, and a non-interactable one looks disabled even when selected in a
        // menu.
        if (highlight != null && highlight.Selected) {
            state = SelectionState.Pressed;
        }

        MultiSelectable multi = GetComponent<MultiSelectable>();
        if (multi != null && multi.IsSelected) {
            state = SelectionState.Pressed;
        }

        //Make sure we don't make a dead button look like an active one
        if (!interactable) {
            state = SelectionState.Disabled;
        }

        //Make sure we don't make an on button look like an off one
        if (toggledOn) {
            // Toggled on overrides every other state, so an active toggle never looks switched
            // off.
            state = SelectionState.Pressed;
        }

        switch (state) {
            case SelectionState.Normal:
                foreach (Graphic graph in extraImages) {
                    graph.color = UISettings.UILightColor;

                    if (graph is TextMeshProUGUI) {
                        ((TextMeshProUGUI)graph).fontStyle = FontStyles.Normal;
                    }
                }

                foreach (Graphic graph in backgroundImages) {
                    // Fully transparent, so the background only appears in the highlighted and
                    // pressed states.
                    graph.color = new Color(0, 0, 0, 0);
                }

                break;
            case SelectionState.Highlighted:
                foreach (Graphic graph in extraImages) {
                    graph.color = UISettings.UIHighlightColor;

                    if (graph is TextMeshProUGUI) {
                        ((TextMeshProUGUI)graph).fontStyle = FontStyles.Underline;
                    }
                }

                foreach (Graphic graph in backgroundImages) {
                    graph.color = UISettings.UIBackgroundColor;
                }

                break;
            case SelectionState.Pressed:
                foreach (Graphic graph in extraImages) {
                    graph.color = UISettings.UISelectedColor;

                    if (graph is TextMeshProUGUI) {
                        ((TextMeshProUGUI)graph).fontStyle = FontStyles.Underline;
                    }
                }

                foreach (Graphic graph in backgroundImages) {
                    graph.color = UISettings.UIBackgroundColor;
                }

                break;
            case SelectionState.Disabled:
                foreach (Graphic graph in extraImages) {
                    graph.color = UISettings.UIDarkColor;

                    if (graph is TextMeshProUGUI) {
                        ((TextMeshProUGUI)graph).fontStyle = FontStyles.Normal;
                    }
                }

                foreach (Graphic graph in backgroundImages) {
                    graph.color = new Color(0, 0, 0, 0);
                }

                break;
            default:
                break;
        }

        // The base class receives the adjusted state, not the one that was requested.
        base.DoStateTransition(state, instant);
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        UISettings.OnUISizeChanged -= UIUpdated;
    }
}
