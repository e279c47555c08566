using UnityEngine;

/// <summary>
/// Modal for changing the visibility settings
/// </summary>
public class ChangeVisibilityModal : MonoBehaviour
{
    public UIButton continueButton;
    public UIButton cancelButton;
    public PublishScenarioScreen publishScenarioScreen;
    public UIToggle publicVisibilityToggle;
    public UIToggle privateVisibilityToggle;
    public UIToggle friendsOnlyVisibilityToggle;

    #region Hide and Show
    /// <summary>
    /// Sets the state of the ChangeVisibility Modal
    /// </summary>
    /// <param name="b">If set to <c>true</c> b.</param>
    public void SetActive(bool b)
    {
        gameObject.SetActive(b);
        if(b)
        {
            // set the current visibility settings
            PublishData pd = ScenarioCreatorAPI.Instance.LocalLoadPublish(publishScenarioScreen.CurrentSelectedFileName);

            if (pd != null)
            {
                if (pd.visibility == VisibilityStatus.Public)
                {
                    publicVisibilityToggle.value = true;
                }
                else if (pd.visibility == VisibilityStatus.Private)
                {
                    privateVisibilityToggle.value = true;
                }
                else if (pd.visibility == VisibilityStatus.FriendsOnly)
                {
                    friendsOnlyVisibilityToggle.value = true;
                }
            }

            AddEventDelegates();
        }
        else
        {
            RemoveEventDelegates();
        }
    }

    /// <summary>
    /// Adds event delegates to the accept and cancel buttons. both preform the same.
    /// </summary>
    public void AddEventDelegates()
    {
        EventDelegate.Add(continueButton.onClick, OnClickContinue);
        // Cancel and continue both just close the modal; the visibility was already reported when
        // a toggle was selected.
        EventDelegate.Add(cancelButton.onClick, OnClickContinue);
        EventDelegate.Add(publicVisibilityToggle.onChange, OnToggleValueChange);
        EventDelegate.Add(privateVisibilityToggle.onChange, OnToggleValueChange);
        EventDelegate.Add(friendsOnlyVisibilityToggle.onChange, OnToggleValueChange);
    }

    /// <summary>
    /// Removes event delegates to the accept and cancel buttons. both preform the same.
    /// </summary>
    public void RemoveEventDelegates()
    {
        EventDelegate.Remove(continueButton.onClick, OnClickContinue);
        EventDelegate.Remove(cancelButton.onClick, OnClickContinue);
        EventDelegate.Remove(publicVisibilityToggle.onChange, OnToggleValueChange);
        EventDelegate.Remove(privateVisibilityToggle.onChange, OnToggleValueChange);
        EventDelegate.Remove(friendsOnlyVisibilityToggle.onChange, OnToggleValueChange);
    }
    #endregion

    /// <summary>
    /// Called when user clicks the continue or cancel button
    /// </summary>
    protected void OnClickContinue()
    {
        SetActive(false);
    }

    /// <summary>
    /// Called when the Radio Button Selection Changed
    /// </summary>
    public void OnToggleValueChange()
    {
        // Radio groups raise onChange for the toggle being turned off as well, so only the one
        // turned on is handled.
        if (!UIToggle.current.value)
        {
            return;
        }

        if (publishScenarioScreen == null)
        {
            Debug.LogError("Publish scenario screen not linkedin change visibility modal");
            return;
        }

        if (UIToggle.current == publicVisibilityToggle)
        {
            publishScenarioScreen.OnVisibilitySelected(VisibilityStatus.Public);
        }
        else if (UIToggle.current == friendsOnlyVisibilityToggle)
        {
            publishScenarioScreen.OnVisibilitySelected(VisibilityStatus.FriendsOnly);
        }
        else if (UIToggle.current == privateVisibilityToggle)
        {
            publishScenarioScreen.OnVisibilitySelected(VisibilityStatus.Private);
        }
    }
}
