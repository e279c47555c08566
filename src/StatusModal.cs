/*
 * Modal that shows upload progress and status text, reached through the static Instance that
 * Initialise sets. Status messages are localised into the content label, error messages are
 * ignored, and ForceShow can attach a cancel action.
 */
using UnityEngine;
using StatusType = SPUploadStatus.StatusType;

public class StatusModal : ModalMessageBox {
    private static StatusModal m_instance = null;
    public static StatusModal Instance {
        get {
            return m_instance;
        }
    }

    public UISlider progressBar;
    public UILabel uploadPercentLabel;

    public UIButton cancelButton;

    public override void Initialise () {
        base.Initialise();

        m_instance = this;
    }

    protected override void InitialiseBindings() {
        const bool INCLUDE_INACTIVE = true;
        // Needs at least one UIPanel among the children, inactive ones included. The first panel
        // found is used.
        m_panel = GetComponentsInChildren<UIPanel>(INCLUDE_INACTIVE)[0];
        m_header = GUIUtils.GetFirstChildComponent<UILabel>("Text_Header", gameObject);
        m_content = GUIUtils.GetFirstChildComponent<UILabel>("Text_Content", gameObject);
    }

    protected override void HandleStatusMessageDispatched(string message, bool isErrorMessage) {
        if(isErrorMessage) {
            //Not supporting error messages
            return;
        }
        m_header.text = CLocalisationManager.GetText("UI_Progress_Message_Status", false, string.Empty);
        m_content.text = CLocalisationManager.GetText(message, false, string.Empty);
    }

    public void ForceShow(string withHeader, string andContent, bool withProgress = false, System.Action onCancelButtonClick = null) {
        m_header.text = CLocalisationManager.GetText(withHeader, false, string.Empty);
        m_content.text = CLocalisationManager.GetText(andContent, false, string.Empty);

        EnableModal(true);
        if(onCancelButtonClick != null && cancelButton != null) {
            // Set replaces any earlier cancel handler, and the modal hides before the caller's
            // action runs. Without a callback, the previous handler stays in place.
            EventDelegate.Set(cancelButton.onClick, () => {
                ForceHide();
                onCancelButtonClick();
            });
        }
    }

    public void ForceHide() {
        EnableModal(false);
    }

    public void OnPublishFileProgressUpdate(double percentPublished, bool isPreview) {
        if(uploadPercentLabel != null && progressBar != null) {
            // percentPublished is on a 0 to 100 scale: 42.5 shows as 42.5% and sets the slider to
            // 0.425.
            uploadPercentLabel.text = percentPublished + "%";
            progressBar.value = (float)(percentPublished / 100);
        }
    }
}
