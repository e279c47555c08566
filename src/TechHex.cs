/*
 * Draws one hexagon cell of a technology grid and places it by its grid index. SetTech activates
 * the cell and fills the background, icon, overlay and number sprites from a Technology.
 * UpdateBackground picks the background sprite from the hex type, and updateIcon prefers a
 * user-uploaded icon from the scenario export data over the atlas sprite. SetGridPosition keeps
 * the cell's gridID and the technology's gridPosition equal and moves the cell with
 * GetTransformFromGrid.
 */
using UnityEngine;
using System.Collections;

public class TechHex : MonoBehaviour {

	internal Technology tech;
	public UIAtlas iconAtlas;

	public UISprite selected;
	public UISprite background;
	public UISprite expensiveBackground;
	public UITexture icon;
	public UITexture overlay;
	public UISprite number;

	public UIButton button;

    bool m_visible = false;
    public TechTree techScreen;
	public GameObject diseaseScreen;
	public static int HEX_WIDTH = 164;
	public static int HEX_HEIGHT = 98;

	public int gridID;

	public bool visible {
		get {
			return m_visible;
		}
		set {
            DisplayVisibleComponents(value);
		}
	}

	/// <summary>
	/// t must not be null, since its gridPosition is set from this cell's gridID.
	/// </summary>
	public void CreateTech(Technology t)
	{
        SetTech(null, t, true, true);
		tech.gridPosition = gridID;
	}

	public void SetTech(Disease d, Technology t, bool researched, bool canAfford)
	{
		tech = t;

		// Ensure we are active
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(background.gameObject, true);
		if (expensiveBackground)
		{
			NGUITools.SetActive(expensiveBackground.gameObject, false);
		}

		UpdateBackground();

		// Each part is shown only when its name is non-empty, so a technology without an overlay
		// or number hides those sprites.
		icon.gameObject.SetActive(!string.IsNullOrEmpty(tech.baseGraphic));
		if (!string.IsNullOrEmpty(tech.baseGraphic))
		{
			updateIcon(icon, tech.baseGraphic);
		}

		string over = tech.GetOverlay();
		overlay.gameObject.SetActive(!string.IsNullOrEmpty(over));
		if (!string.IsNullOrEmpty(over))
		{
			updateIcon(overlay, over);
		}

		string num = tech.GetNumber();
		number.gameObject.SetActive(!string.IsNullOrEmpty(num));
		if (!string.IsNullOrEmpty(num))
		{
			number.spriteName = num;
		}
	}

	public void UpdateBackground()
	{
		if (tech == null)
		{
			// Ensure we are inVISIBLE
			background.gameObject.SetActive(false);
			return;
		}

		// Ensure we are VISIBLE
		background.gameObject.SetActive(true);

		// Hex types not listed keep the plain name; for example, VAMP_WHITE gives
		// "Hex_Evolved_Vampire_White".
		string s = "Hex_Evolved";

		if (tech.techHexType == Technology.EHexType.NEURAX)
		{
			s += "_Nurax";
		}
		else if (tech.techHexType == Technology.EHexType.NECROA)
		{
			s += "_Necroa";
		}
		else if (tech.techHexType == Technology.EHexType.YELLOW)
		{
			s += "_Pota_Humans";
		}
		else if (tech.techHexType == Technology.EHexType.GREEN)
		{
			s += "_Pota_Apes";
		}
		else if (tech.techHexType == Technology.EHexType.VAMP)
		{
			s += "_Vampire";
		}
		else if (tech.techHexType == Technology.EHexType.VAMP_WHITE)
		{
			s += "_Vampire_White";
		}

		background.spriteName = s;
	}

	private void updateIcon(UITexture iconPreview, string iconFilename)
	{
		// If neither source has the name, the texture is left as it was.
		if (ScenarioCreatorAPI.Instance.ExportData.HasUserDefinedIcon(iconFilename))
		{
			iconPreview.mainTexture = ScenarioCreatorAPI.Instance.ExportData.TryGetUserUploadedIcon(iconFilename);
		}
		else if (iconAtlas.GetSprite(iconFilename) != null)
		{
			iconPreview.mainTexture = GUIUtils.GetTextureFromAtlasSprite(iconAtlas, iconFilename);
		}
	}

	/// <summary>
	/// Hides the technology's content and shows the expensive background in place of the normal
	/// one.
	/// </summary>
	public void SetAlmostAvailable()
	{
		gameObject.SetActive(true);
		icon.gameObject.SetActive(false);
		overlay.gameObject.SetActive(false);
		number.gameObject.SetActive(false);
		if (background)
		{
			NGUITools.SetActive(background.gameObject, false);
		}
		if (expensiveBackground)
		{
			NGUITools.SetActive(expensiveBackground.gameObject, true);
		}
	}

	public void Clear()
	{
		DisplayVisibleComponents(false);
		tech = null;
	}

	private void DisplayVisibleComponents(bool areVisible)
	{
		icon.gameObject.SetActive(areVisible);
		overlay.gameObject.SetActive(areVisible);
		number.gameObject.SetActive(areVisible);
		if (background) {
			NGUITools.SetActive(background.gameObject, areVisible);
		}
		m_visible = areVisible;
	}
	
	public void SetGridPosition(int i)
	{
		gridID = i;
		if (tech != null)
		{
			tech.gridPosition = gridID; 
		}
		ResetPosition();
	}
	
	public void ResetPosition()
	{
		transform.localPosition = GetTransformFromGrid(gridID);
	}
	
	public static Vector3 GetTransformFromGrid(int pos)
	{
		// Grid ids start at 1, and one slot is skipped after every 11. Slots then fill columns of
		// 6 from the top, each column 82 units right of the last, with odd columns dropped by 49.
		// For example, pos 12 becomes slot 12, column 2, row 0, at (164, 0), and pos 7 becomes
		// column 1, row 0, at (82, -49).
		int gridID = pos-1;
		gridID += gridID/11;

		return new Vector3(0.5f*HEX_WIDTH*(gridID / 6),-(HEX_HEIGHT*(gridID%6) + (gridID/6%2)*HEX_HEIGHT/2),0);
	}

	public void SetCollider(bool b)
	{
		GetComponent<Collider>().enabled = b;
	}

	public void Move(bool forward)
	{
		// Shifts every sprite's depth by 10 as one group, so their relative order stays the same;
		// moving back also resets the button to Normal.
		int depth = forward?10:-10;
		background.depth += depth;
		expensiveBackground.depth += depth;
		icon.depth += depth;
		overlay.depth += depth;
		number.depth += depth;
		selected.depth += depth;
		if(!forward)
		{
			button.SetState(UIButtonColor.State.Normal, true);
		}
	}

	IEnumerator CoResetButtonState()
	{
		yield return null;
		button.SetState(UIButtonColor.State.Normal, true);
	}

	public void SetSelected(bool isSelected)
	{
		selected.gameObject.SetActive(isSelected);
	}
}
