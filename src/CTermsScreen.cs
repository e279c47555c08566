using UnityEngine;

/// <summary>
/// The Terms and Conditions screen
/// </summary>
public class CTermsScreen : CGameScreen
{

    public UIButton acceptButton;
    public UIButton quitButton;
    public UIToggle acceptToggle;
    public UIButton continueButton;
    public UIButton closeButton;
    public GameObject AcceptTermsObject;
    public GameObject ReadTermsObject;
    public GameObject translationTextObject;
    public string termsVersion;

    /// <summary>
    /// Initialise this instance.
    /// </summary>
    public override void Initialise()
    {
        base.Initialise();

        // Register for escape key press
        CActionManager.instance.AddListener("Back", Escape, gameObject);

        //Set Delegates
        EventDelegate.Add(acceptButton.onClick, OnAcceptClicked);
        EventDelegate.Add(quitButton.onClick, OnCloseClicked);
        EventDelegate.Add(closeButton.onClick, OnCloseClicked);
        EventDelegate.Add(continueButton.onClick, OnCloseClicked);
        EventDelegate.Add(acceptToggle.onChange, OnAcceptToggled);

        // check if user has accepted the current terms
        bool hasAccepted = PlayerPrefs.GetString("userTermsVersion", "0.0") == termsVersion;

        // if not display terms
        if (!hasAccepted)
        {
            SetTermsStats(false);
            // The overlay opens on its own during initialisation when acceptance is still pending.
            CUIManager.instance.ShowOverlay(this);
        }
        else
        {
            SetTermsStats(true);
        }

    }

    /// <summary>
    /// Called on Enter
    /// </summary>
    public override void Enter()
    {
        base.Enter();

        // hide out of language disclaimer on english
        if (CLocalisationManager.ActiveLanguage == "English")
        {
            translationTextObject.SetActive(false);
        }
        else
        {
            translationTextObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the state of the terms.
    /// </summary>
    /// <param name="hasAccepted">If user has accepted the terms.</param>
    public void SetTermsStats(bool hasAccepted)
    {
        AcceptTermsObject.SetActive(!hasAccepted);
        ReadTermsObject.SetActive(hasAccepted);

        // uncheck the toggle if terms look pending acceptance
        if (!hasAccepted)
        {
            acceptToggle.value = false;
        }
    }

    /// <summary>
    /// clicking accept
    /// </summary>
    private void OnAcceptToggled()
    {
        acceptButton.isEnabled = acceptToggle.value;
    }

    /// <summary>
    /// Handles when the accept button is clicked
    /// </summary>
    private void OnAcceptClicked()
    {
        // if terms have been initially accepted lock into PlayerPrefs
        if(acceptToggle.value)
        {
            PlayerPrefs.SetString("userTermsVersion", termsVersion);
        }

        // swap terms 
        ReadTermsObject.SetActive(true);
        AcceptTermsObject.SetActive(false);
        CUIManager.instance.HideOverlay(this);
    }

    /// <summary>
    /// Closing meaning, quit or close
    /// </summary>
    private void OnCloseClicked()
    {
        // if hasnt accpeted quit the game, else return to the game.
        if(AcceptTermsObject.activeSelf)
        {
            Application.Quit();
        }
        else
        {
            CUIManager.instance.HideOverlay(this);
        }
    }

    /// <summary>
    /// The 'Escape' key was pressed. Close this menu!
    /// </summary>
    /// <param name="type">Type.</param>
    private void Escape(CActionManager.ActionType type)
    {
        // close on escape, only when read terms is active.
        if (type == CActionManager.ActionType.START && ReadTermsObject.activeInHierarchy)
        {
            CUIManager.instance.HideOverlay(this);
        }
    }
}
