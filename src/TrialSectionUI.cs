/*
 * Shows the trial state of one product with the button that fits it, rebuilt from PackAuthManager
 * every frame. StartTrial asks the manager to begin a trial and marks this panel as activating.
 * Update then walks a decision tree over connectivity, whether product data is known and confirmed
 * online, trial activation, purchase and remaining seconds. Each branch picks one status look and
 * one button layout.
 */
using UnityEngine;
using UnityEngine.UI;


public class TrialSectionUI : MonoBehaviour
{
    public GameObject trialSection;
    public DrasavoText trialStatusText;
    public DrasavoText timeRemainingText;
    public GameObject activateTrialButton;
    public GameObject purchaseToolkitButton;
    public Texture2D smallBoxTexture;
    public Texture2D timeRemainingBoxTexture;
    public Texture2D largeBoxTexture;
    public Color unknownStateColour;
    public Color activeStateColour;
    public Color inactiveStateColour;
    public string software;
    /// <summary>
    /// Set only by StartTrial; while the trial is not yet reported as activated, it replaces the
    /// activate button with an ACTIVATING label.
    /// </summary>
    private bool startingTrial;

    void Start()
    {
        
    }

    public void StartTrial()
    {
        startingTrial = true;
        PackAuthManager.StartProductTrial(software);
    }

    private void SetNoTrialStatus()
    {
        trialSection.SetActive(false);
    }

    private void SetUnknownStatus()
    {
        trialStatusText.Text = "UNKNOWN";
        trialStatusText.ignoreUIColours = true;
        trialStatusText.color = unknownStateColour;
        timeRemainingText.Text = "Connecting to server...";
        trialSection.GetComponent<RectTransform>().sizeDelta = new Vector2(1100, 175);
        trialSection.GetComponent<DrasavoUIRawImage>().texture = smallBoxTexture;
    }

    private void SetStartingTrialStatus()
    {
        trialStatusText.Text = "ACTIVATING";
        trialStatusText.ignoreUIColours = true;
        trialStatusText.color = unknownStateColour;
        trialSection.GetComponent<RectTransform>().sizeDelta = new Vector2(1100, 175);
        trialSection.GetComponent<DrasavoUIRawImage>().texture = smallBoxTexture;
    }

    private void SetActiveStatus()
    {
        trialStatusText.Text = "ACTIVE";
        trialStatusText.ignoreUIColours = true;
        trialStatusText.color = Color.green;
        trialSection.GetComponent<RectTransform>().sizeDelta = new Vector2(1100, 175);
        // Active uses its own texture with room for the remaining-time text, which Update fills in
        // right after this call.
        trialSection.GetComponent<DrasavoUIRawImage>().texture = timeRemainingBoxTexture;
    }

    private void SetInactiveStatus()
    {
        trialStatusText.Text = "INACTIVE";
        trialStatusText.ignoreUIColours = true;
        trialStatusText.color = DrasavoColor.TabOnColor;
        timeRemainingText.Text = "";
        // Inactive is the only taller layout, 300 instead of 175, which leaves room for the
        // activate or purchase button.
        trialSection.GetComponent<RectTransform>().sizeDelta = new Vector2(1100, 300);
        trialSection.GetComponent<DrasavoUIRawImage>().texture = largeBoxTexture;
        Debug.Log("Inactive state!");
    }

    /// <summary>
    /// The time text is always the opposite of the buttons: only this no-button layout shows it.
    /// </summary>
    private void SetNoButtons()
    {
        activateTrialButton.SetActive(false);
        purchaseToolkitButton.SetActive(false);
        timeRemainingText.gameObject.SetActive(true);
    }

    private void SetActivateTrial()
    {
        activateTrialButton.SetActive(true);
        purchaseToolkitButton.SetActive(false);
        timeRemainingText.gameObject.SetActive(false);
    }

    private void SetPurchaseToolkit()
    {
        activateTrialButton.SetActive(false);
        purchaseToolkitButton.SetActive(true);
        timeRemainingText.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Shown again each frame so that only branches calling SetNoTrialStatus hide it; otherwise
        // one hidden frame would keep it hidden for good.
        trialSection.SetActive(true);
        if (!NetworkTest.connected)
        {
            SetNoTrialStatus();
        }
        else
        {
            if (!PackAuthManager.ProductsKnown())
            {
                SetNoTrialStatus();
                // The section is hidden anyway, but the buttons are still reset so none stays
                // visible from an earlier state.
                SetNoButtons();
            }
            else
            {

                // Known locally but not confirmed online: an already valid item needs no trial
                // panel, and anything else shows UNKNOWN while connecting.
                if (!PackAuthManager.ProductsKnownOnline())
                {
                    if (PackAuthManager.ItemIsValid(software))
                    {
                        SetNoTrialStatus();
                    }
                    else
                    {
                        SetUnknownStatus();
                        SetNoButtons();
                    }
                }
                else if (!PackAuthManager.TrialHasBeenActivated(software) && !PackAuthManager.ItemIsValid(software))
                {
                    // Reached when no trial has been activated and the item is not valid: the
                    // panel offers the trial, or shows ACTIVATING after StartTrial.
                    if(startingTrial)
                    {
                        SetStartingTrialStatus();
                        SetNoButtons();
                    }
                    else
                    {
                        SetInactiveStatus();
                        SetActivateTrial();
                    }

                }
                else if (PackAuthManager.TrialHasBeenActivated(software) && !PackAuthManager.ItemPurchased(software))
                {
                    // Reached with a trial activated and the item not purchased. Example: with
                    // 5400 seconds left it shows ACTIVE and a time string formatted from 5400; at
                    // 0 the trial counts as over and the purchase button appears.
                    if (PackAuthManager.GetTrialSecondsRemaining(software) > 0)
                    {
                        SetActiveStatus();
                        SetNoButtons();
                        timeRemainingText.Text = Utilities.GetTimeStringHrMinForSeconds(PackAuthManager.GetTrialSecondsRemaining(software), false);
                    }
                    else
                    {
                        SetInactiveStatus();
                        SetPurchaseToolkit();
                    }
                }
                else
                {
                    // Everything else, such as a purchased item or a valid item with no trial,
                    // needs no trial panel.
                    SetNoTrialStatus();
                }
            }

        }
        
    }
}
