using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A panel that is visible for each AA.
/// Selecting a non-country AA in the AA table will display this panel, otherwise the CountryAAPanel displays
/// </summary>
public class AAPanel : MonoBehaviour
{
    // Selection of the AA icon
    public IconSelection aaIconSelection;

    // The atlas containing all icons that can be selected
    public UIAtlas iconAtlas;

    // Is the icon currently uploading?
    private bool uploadingCustomIcon = false;

    public UILabelAutotranslate aaTitleLabel;
    public UIToggledObjectStates statesToggle;
    private ActiveAbility ability;
    private UITable containerTable;

    /// <summary>
    /// A list of the setters for this panel
    /// </summary>
    public List<VariableSetter> variables = new List<VariableSetter>();

    /// <summary>
    /// Initialise this panel with the supplied ActiveAbility
    /// </summary>
    /// <param name="aa">The Active Ability this panel is describing</param>
    public void Initialise(ActiveAbility aa, UITable table)
    {
        for (int i = 0; i < variables.Count; i++)
        {
            variables[i].Initialise(aa);
        }
        aaTitleLabel.SetInitialText(aa.aaTitle);
        statesToggle.table = table;
        ability = aa;
        containerTable = table;

        // Set up the icon
        string iconName = aa.aaGraphicPc;
        if (ScenarioCreatorAPI.Instance.ExportData.HasUserDefinedIcon(iconName))
            aaIconSelection.preview.mainTexture = ScenarioCreatorAPI.Instance.ExportData.TryGetUserUploadedIcon(iconName);
        else
        {
            if (iconAtlas.GetSprite(iconName) != null)
                aaIconSelection.preview.mainTexture = GUIUtils.GetTextureFromAtlasSprite(iconAtlas, iconName);
            else
                aaIconSelection.preview.mainTexture = GUIUtils.GetTextureFromAtlasSprite(iconAtlas, "Picture_Frame");
        }

        // Initialise the icon selection
        aaIconSelection.Initialise(OnAAIconSelected, AAIconUploadDialogue, OnAAIconRemoved);


        EventDelegate.Remove(aaIconSelection.tween.onFinished, ToggleChange);
        EventDelegate.Add(aaIconSelection.tween.onFinished, ToggleChange);

    }

    /// <summary>
    /// Add delegates to the icon selection buttons
    /// </summary>
    public void AddCallbacks()
    {
        aaIconSelection.AddDelegates();
        EventDelegate.Add(aaIconSelection.tween.onFinished, ToggleChange);
    }

    /// <summary>
    /// Remove delegates from the icon selection buttons
    /// </summary>
    public void RemoveCallbacks()
    {
        aaIconSelection.RemoveDelegates();
        EventDelegate.Remove(aaIconSelection.tween.onFinished, ToggleChange);
    }

    /// <summary>
    /// Reposition the container table if this element changes in size.
    /// </summary>
    private void ToggleChange()
    {
        containerTable.repositionNow = true;
    }

    /// <summary>
    /// What happens when a library icon is selected.
    /// </summary>
    protected void OnAAIconSelected()
    {
        if (uploadingCustomIcon) return;

        //If the toggle is being turned off, do nothing.
        if (!UIToggle.current.value) return;

        string aaIcon = UIToggle.current.transform.FindChild("Tech_Icon_ON").GetComponent<UISprite>().spriteName;

        ScenarioCreatorAPI.Instance.ExportData.RemoveUserUploadedIcon(ability.aaGraphicPc);

        ability.aaGraphicPc = aaIcon;

        aaIconSelection.preview.mainTexture = GUIUtils.GetTextureFromAtlasSprite(iconAtlas, aaIcon);
    }

    /// <summary>
    /// What happens when the upload button is clicked.
    /// </summary>
    protected void AAIconUploadDialogue()
    {
        if (ScenarioCreatorAPI.Instance.BrowserEnabled())
        {
            BlockerModal.Instance.Show();
            UniFileBrowser.use.SetFileExtensions(new string[] { ".png" });
            UniFileBrowser.use.SendWindowCloseMessage(() =>
            {
                BlockerModal.Instance.Hide();
            });

            UniFileBrowser.use.OpenFileWindow((string pathToFile) =>
            {
                BlockerModal.Instance.Hide();
                StartCoroutine(GetUploadedIcon(pathToFile,
                    aaIconSelection,
                    OnAAIconUploaded,
                    (int)IconSelection.SingleResolution.x,
                    (int)IconSelection.SingleResolution.y,
                    IconSelection.IconTextureFormat));
            });
        }
        else
        {
            ConfirmationModal.Instance.ForceShow("UI_Input_Field_File_Upload_Error_Title",
                                                 "UI_Input_Field_File_Upload_Error_Text",
                 null, "UI_Okay", "UI_Cancel");
        }

        uploadingCustomIcon = true;
        aaIconSelection.Selected = null;
        uploadingCustomIcon = false;
    }

    /// <summary>
    /// Called when the remove icon button is selected
    /// </summary>
    protected void OnAAIconRemoved()
    {
        aaIconSelection.preview.mainTexture = GUIUtils.GetTextureFromAtlasSprite(iconAtlas, "Picture_Frame");

        ScenarioCreatorAPI.Instance.ExportData.RemoveUserUploadedIcon(ability.aaGraphicPc);

        ability.aaGraphicPc = string.Empty;
        aaIconSelection.Selected = null;
    }

    /// Called after an icon has been loaded from a file.
    protected void OnAAIconUploaded(Texture2D icon, string fileName)
    {
        if (uploadingCustomIcon) return;

        ScenarioCreatorAPI.Instance.ExportData.RemoveUserUploadedIcon(ability.aaGraphicPc);

        ability.aaGraphicPc = fileName;

        aaIconSelection.preview.mainTexture = icon;

        ScenarioCreatorAPI.Instance.ExportData.AddUserUploadedIcon(fileName, icon);
    }

    protected delegate void WriteIconToScenarioData(Texture2D icon, String fileName);

    /// <summary>
    /// Loads an icon from a local file if found, then processes it.
    /// Sends the processed icon to a different method to store it in the scenario data
    /// </summary>
    /// <param name="filePath">The path to an icon file</param>
    private IEnumerator GetUploadedIcon(String filePath, IconSelection selection, WriteIconToScenarioData onComplete, int maxWidth = 78, int maxHeight = 78, TextureFormat format = TextureFormat.ARGB32)
    {
        // Check existence of file and create texture
        WWW newTexture = new WWW("file:///" + filePath);
        yield return newTexture;

        if (newTexture.texture != null)
        {
            char delimiter = '/';
#if UNITY_WINRT
            delimiter = '\\';
#endif
            int index = filePath.LastIndexOf(delimiter);
            string filename = filePath.Substring(index + 1, filePath.Length - index - 1);
            // Check the imported texture is the appropriate size.
            if (newTexture.texture.width > maxWidth || newTexture.texture.height > maxHeight || newTexture.texture.format != format)
            {
                Debug.Log("Error loading Image - Not correct format (78x78 ARGB32)");
                ErrorModal.Instance.ForceShow("UI_Icon_Warning_Title", "UI_Icon_Warning_Text_Disease", "UI_OK");
                newTexture.Dispose();
                yield break;
            }

            onComplete(newTexture.texture, filename);
            selection.preview.mainTexture = newTexture.texture;
        }
        newTexture.Dispose();
    }
}
