/*
 * Contact overlay that checks an email, a category and a description as they change, then posts
 * them to the support URL. Each change handler sets one readiness flag and calls CheckSend, which
 * enables sending only when all three flags hold and no cooldown is running. A coroutine waits for
 * the reply: "ok" resets the form and starts the cooldown, and any other text re-enables the
 * button.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class CContactUsScreen : COverlayWithActions
{
	public UIButton cancelButton;
	public UIButton closeButton;
	public UIButton sendButton;
	public UIButton privacyButton;
	public UIInput emailInput;
	public UIInput textInput;
	public UIToggle optInToggle;
	public UIDropdownPopupList reportCatagoryList;
	public float submitCooldown;
	public static string supportUrl = "https://www.studio.example/gamesupport.php";

	public string defaultEmail;
	public string defaultCatagoryTag;
	public string defaultDescriptionTag;

	bool mbEmailChanged;
	bool mbCatagoryChanged;
	bool mbDescriptionChanged;
	bool mbSendCooldown;

	bool mbSystem;
	bool mbNewsletter;

	public string[] catagories;

	public ConfirmationModal mpConfirm;

	public override void Initialise()
	{
		base.Initialise();
	}

	void Start()
	{
		EventDelegate.Add(cancelButton.onClick, closeOverlay);
		EventDelegate.Add(closeButton.onClick, closeOverlay);
		EventDelegate.Add(emailInput.onChange, ChangeEmail);		
		EventDelegate.Add(reportCatagoryList.onSelect, ChangeCatagory);
		EventDelegate.Add(textInput.onChange, ChangeDescription);
		EventDelegate.Add(optInToggle.onChange, System);
		EventDelegate.Add(sendButton.onClick, SendPOST);
		EventDelegate.Add(privacyButton.onClick, ShowPrivacyPolicy);

		reportCatagoryList.AddListElements(null, new global::System.Collections.Generic.List<string>(catagories));

		SetDefaults();
	}

	public void SendPOST()
	{
		// The button stays off until the reply arrives, and then SendFail or Cooldown decides its
		// state.
		sendButton.isEnabled = false;

		WWWForm form = new WWWForm();
		string url = supportUrl;					//Live Link

		form.AddField("email", emailInput.value);
		form.AddField("news", (mbNewsletter? 1:0).ToString());
		form.AddField("cat", reportCatagoryList.titleLabel.text);
		form.AddField("desc", textInput.value);

		// The toggle handler flips mbSystem, so system details are added only while it is on.
		if (mbSystem)
		{
			string systemString = string.Format("PC OS - {0}  \nPC CPU - {1}  \nPC memory - {2}  \ngraphics device - {3}  \ngraphics texture - {4}  \ngraphics shader - {5}  \ngraphics memory - {6}",
				SystemInfo.operatingSystem,
				SystemInfo.processorType,
				SystemInfo.systemMemorySize,
				SystemInfo.graphicsDeviceName,
				SystemInfo.maxTextureSize,
				SystemInfo.graphicsShaderLevel,
				SystemInfo.graphicsMemorySize);
			form.AddField("sysinfo", systemString);
		}

		StartCoroutine(POSTCo(url, form));
	}

	IEnumerator POSTCo(string url, WWWForm form)
	{
		WWW www = new WWW(url, form);
		yield return www;

		// check for errors
		if (www.text != null)
		{
			// Only a body of exactly "ok" counts as success; any other text, an empty body
			// included, goes to SendFail.
			if (string.Compare(www.text, "ok") != 0)
			{
				SendFail();
			}
			else
			{
				SetDefaults();
				StartCoroutine(Cooldown());
			}
		}
	}

	void ChangeEmail()
	{
		mbEmailChanged = IsValidEmail(emailInput.value);
		CheckSend();
	}

	void ChangeCatagory()
	{
		mbCatagoryChanged = true;
		CheckSend();
	}

	void ChangeDescription()
	{
		mbDescriptionChanged = textInput.value.Length > 0 ;
		CheckSend();
	}

	static bool IsValidEmail(string email)
	{
		bool valid = Regex.IsMatch(email, @"\A[a-z0-9]+([-._][a-z0-9]+)*@([a-z0-9]+(-[a-z0-9]+)*\.)+[a-z]{2,4}\z", RegexOptions.IgnoreCase);
		valid &= Regex.IsMatch(email, @"^(?=.{1,64}@.{4,64}$)(?=.{6,100}$).*");
		return valid;
	}

	void CheckSend()
	{
		sendButton.isEnabled = mbEmailChanged && mbCatagoryChanged && mbDescriptionChanged && !mbSendCooldown;
	}

	IEnumerator Cooldown()
	{
		// The decline button is hidden while this message shows, and the callback passed here
		// makes it visible again.
		mpConfirm.ForceShowRaw(CLocalisationManager.GetText("FE_Bug_Report_Title"), CLocalisationManager.GetText("FE_Bug_Report_Text"), delegate { mpConfirm.m_declineButton.gameObject.SetActive(true); });
		mpConfirm.m_declineButton.gameObject.SetActive(false);

        mbSendCooldown = true;
		sendButton.isEnabled = false;

		yield return new WaitForSeconds(submitCooldown);

		mbSendCooldown = false;
		sendButton.isEnabled = true;
		// CheckSend overrides the true set above. Because SetDefaults cleared the flags, the
		// button stays off until all three fields are valid again.
		CheckSend();
	}
	void SendFail()
	{
		sendButton.isEnabled = true;
	}

	void closeOverlay()
	{
		CUIManager.instance.HideOverlay("Contact_Overlay");
	}

	void System()
	{
		mbSystem = !mbSystem;
	}

	public void SetDefaults()
	{
		emailInput.value = defaultEmail;
		textInput.value = CLocalisationManager.GetText(defaultDescriptionTag);
		sendButton.isEnabled = false;
		mbEmailChanged = false;
		mbCatagoryChanged = false;
		mbDescriptionChanged = false;
	}

	void ShowPrivacyPolicy()
	{
		CUIManager.instance.HideOverlay("Contact_Overlay");
		CUIManager.instance.ShowOverlay("Privacy_Overlay");
	}
}
