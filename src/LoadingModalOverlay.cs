using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Internal class that handles the loading UI.
/// Also there to act "Block" UI clicks while UI is loading
/// Only one should exist.
/// </summary>
public class LoadingModalOverlay : CGameScreen
{
    #region Editor Variables
    [Header("UI elements")]
    [SerializeField]
    private UISlider progressSlider;
    [SerializeField]
    private UIButton cancelButton;
    [SerializeField]
    private UIButton acceptButton;
    [SerializeField]
    private UILabel downloadProgressLabel;
    [SerializeField]
    private UILabel successfullyImportedLabel;
    #endregion

    #region Properties
    /// <summary>
    /// Sets the load progress.
    /// </summary>
    /// <value>The load progress.</value>
    public float LoadProgress
    {
        set
        {
            // Progress is clamped to the range 0 to 1; zero is raised to 0.01 so that the slider
            // never looks empty.
            progressSlider.value = Mathf.Clamp(value, 0f, 1f);
            if (progressSlider.value == 0f)
            {
                progressSlider.value = 0.01f;
            }
            // For example, 0.456 shows as "45.6%".
            downloadProgressLabel.text = (progressSlider.value * 100f).ToString("##.#") + "%";

            // switch to accept
            if (value == 1f)
            {
                downloadProgressLabel.gameObject.SetActive(false);
                successfullyImportedLabel.gameObject.SetActive(true);
                cancelButton.gameObject.SetActive(false);
                acceptButton.gameObject.SetActive(true);
            }
            else
            {
                //back to default if needed
                downloadProgressLabel.gameObject.SetActive(true);
                successfullyImportedLabel.gameObject.SetActive(false);
                cancelButton.gameObject.SetActive(true);
                acceptButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Gets the on cancle click.
    /// </summary>
    /// <value>The on cancle click.</value>
    public List<EventDelegate> OnCancelButtonClick
    {
        get { return cancelButton.onClick; }
    }

    /// <summary>
    /// Gets the on accept click.
    /// </summary>
    /// <value>The on accept click.</value>
    public List<EventDelegate> OnAcceptButtonClick
    {
        get { return acceptButton.onClick; }
    }
    #endregion

    #region Unity Functions

    /// <summary>
    /// Only ever to be called before ui elements are created in the scene.
    /// </summary>
    public override void Initialise()
    {
        base.Initialise();
    }

    /// <summary>
    /// Called when the UI element is enabled
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        // Add adds the hide handler on each Enter and Exit clears it, so it does not pile up; Set
        // replaces every accept handler, including any added through OnAcceptButtonClick before
        // Enter.
        EventDelegate.Add(cancelButton.onClick, () => {
            CUIManager.instance.HideOverlay(this);
        });
        EventDelegate.Set(acceptButton.onClick, () => {
            CUIManager.instance.HideOverlay(this);
        });

        progressSlider.value = 0f;

        // display the progress info by default
        cancelButton.gameObject.SetActive(true);
        acceptButton.gameObject.SetActive(false);
        downloadProgressLabel.gameObject.SetActive(true);
        successfullyImportedLabel.gameObject.SetActive(false);
    }
    /// <summary>
    /// Called when the UI element is disabled
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        // Clears every cancel handler, including any that callers added through
        // OnCancelButtonClick.
        cancelButton.onClick.Clear();
    }

    #endregion
}
