using UnityEngine;

/// <summary>
/// Shows the localised text of a tag on the UILabel beside it, and shows it again in the new
/// language when the language changes. Unless SetInitialText or CaptureInitialText gave a tag
/// first, the tag is the label's own text when this starts.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelAutotranslate : MonoBehaviour
{
	public bool ignoreErrors = false;

	private UILabel mLabel;
	private string mTag;
	// The label's text as the scene set it, restored by UseOriginalLabel.
	private string mOriginalText;
	private string mTranslatedLanguage;

	private UILabel Label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponent<UILabel>();
			}
			return mLabel;
		}
	}

	public string CurrentText
	{
		get { return Label.text; }
	}

	void Awake()
	{
		CaptureOriginalText();
	}

	void Start()
	{
		if (mTag == null)
		{
			AutoTranslate();
		}
	}

	void OnEnable()
	{
		CLocalisationManager.languageChangeEvent += OnLanguageChanged;
		// The language may have changed while this was disabled.
		if (mTag != null && mTranslatedLanguage != CLocalisationManager.ActiveLanguage)
		{
			AutoTranslate();
		}
	}

	void OnDisable()
	{
		CLocalisationManager.languageChangeEvent -= OnLanguageChanged;
	}

	public void SetInitialText(string tag)
	{
		CaptureOriginalText();
		mTag = tag;
		AutoTranslate();
	}

	/// <summary>
	/// Takes the label's current text as the tag, without translating it yet.
	/// </summary>
	public void CaptureInitialText()
	{
		CaptureOriginalText();
		mTag = Label.text;
	}

	public void AutoTranslate()
	{
		if (mTag == null)
		{
			CaptureInitialText();
		}
		Label.text = CLocalisationManager.GetText(mTag, ignoreErrors);
		mTranslatedLanguage = CLocalisationManager.ActiveLanguage;
	}

	public void UseOriginalLabel()
	{
		CaptureOriginalText();
		mTag = mOriginalText;
		AutoTranslate();
	}

	private void CaptureOriginalText()
	{
		if (mOriginalText == null)
		{
			mOriginalText = Label.text;
		}
	}

	private void OnLanguageChanged(string language, string code)
	{
		if (mTag != null)
		{
			AutoTranslate();
		}
	}
}
