/*
 * Each frame, this picks which of four sprite names a table row's icon shows. The choice depends
 * on the row's position among the parent UITable's children and on the divider flags of the rows
 * next to it, so the icons draw tree-style connector lines. With bridgeConnectors set, it also
 * keeps a connector sprite, made on first use, anchored between the previous row's icon and this
 * one, and destroys it with the component.
 */
using UnityEngine;

public class TreeIcon : MonoBehaviour
{
	[Header("Sprite")]
	[SerializeField]
	protected UISprite sprite;

	[SerializeField]
	protected bool pixelPerfect;

	[Tooltip("Does the element this is attached to divide the table into multiple groups.")]
	[SerializeField]
	protected bool divider;

	[Header("Sprite Names")]
	[SerializeField]
	protected string singleElement;

	[SerializeField]
	protected string firstElement;

	[SerializeField]
	protected string middleElement;

	[SerializeField]
	protected string lastElement;

	[SerializeField]
	protected string connector;

	[Header("Options")]
	[Tooltip("Should the first element be connected to an imaginary element above it?")]
	[SerializeField]
	protected bool connectFirst;

	[Tooltip("Should this generate an extra connector sprite bridge the gap the above icon?")]
	[Comment("Attach this script directly to the objects that are children of the table.")]
	[SerializeField]
	protected bool bridgeConnectors;

	protected UITable table;

	private UISprite bridge_;

	public bool Divider
	{
		get
		{
			return divider;
		}
	}

	public void Update()
	{
		Refresh();
	}

	/// <summary>
	/// The bridge is made on first read, under the FindAncestor&lt;UIPanel&gt; result, with this
	/// sprite's atlas and the connector name. NGUI anchor relatives of 0 and 1 pick target edges,
	/// so once Refresh sets the targets the bridge runs from the previous icon's bottom to this
	/// icon's top and is as wide as this icon.
	/// </summary>
	protected UISprite Bridge
	{
		get
		{
			if (bridge_ == null)
			{
				GameObject gameObject = new GameObject("TreeIcon Connector");
				gameObject.transform.parent = base.transform.FindAncestor<UIPanel>().transform;
				gameObject.transform.ResetToParent();
				UISprite uISprite = gameObject.AddComponent<UISprite>();
				uISprite.atlas = sprite.atlas;
				uISprite.spriteName = connector;
				uISprite.type = UIBasicSprite.Type.Advanced;
				uISprite.topType = UIBasicSprite.AdvancedType.Sliced;
				uISprite.bottomType = UIBasicSprite.AdvancedType.Sliced;
				uISprite.leftType = UIBasicSprite.AdvancedType.Sliced;
				uISprite.rightType = UIBasicSprite.AdvancedType.Sliced;
				uISprite.centerType = UIBasicSprite.AdvancedType.Tiled;
				uISprite.topAnchor.Set(0f, 0f);
				uISprite.bottomAnchor.Set(1f, 0f);
				uISprite.leftAnchor.Set(0f, 0f);
				uISprite.rightAnchor.Set(1f, 0f);
				bridge_ = uISprite;
			}
			return bridge_;
		}
	}

	public void Refresh()
	{
		if (table == null)
		{
			table = base.transform.parent.GetComponent<UITable>();
		}
		int num = table.children.IndexOf(base.transform);
		bool flag = num == 0;
		bool flag2 = num == table.children.Count - 1;
		TreeIcon treeIcon = ((!flag) ? table.children[num - 1].GetComponent<TreeIcon>() : null);
		TreeIcon treeIcon2 = ((!flag2) ? table.children[num + 1].GetComponent<TreeIcon>() : null);
		if (bridgeConnectors)
		{
			Bridge.gameObject.SetActive(treeIcon != null);
			if (treeIcon != null)
			{
				Bridge.topAnchor.target = treeIcon.sprite.transform;
				Bridge.bottomAnchor.target = sprite.transform;
				Bridge.leftAnchor.target = sprite.transform;
				Bridge.rightAnchor.target = sprite.transform;
				Bridge.ResetAnchors();
			}
		}
		string text = string.Empty;
		// flag3 means join upward and flag4 means join downward; the first row joins upward only
		// with connectFirst, and the last row never joins downward.
		bool flag3 = !flag || connectFirst;
		bool flag4 = !flag2;
		// Crossing between a divider and a non-divider breaks the link; a non-divider directly
		// under a divider falls back to connectFirst, as if it were first in a new group.
		if (treeIcon != null)
		{
			if (!Divider && treeIcon.Divider)
			{
				flag3 = connectFirst;
			}
			else if (Divider && !treeIcon.Divider)
			{
				flag3 = false;
			}
		}
		if (treeIcon2 != null && ((!Divider && treeIcon2.Divider) || (Divider && !treeIcon2.Divider)))
		{
			flag4 = false;
		}
		// Example: a middle row with no dividers gets both flags true and shows middleElement; row
		// 0 without connectFirst gets only flag4 and shows firstElement.
		if (!flag3 && !flag4)
		{
			text = singleElement;
		}
		else if (!flag3 && flag4)
		{
			text = firstElement;
		}
		else if (flag3 && flag4)
		{
			text = middleElement;
		}
		else if (flag3 && !flag4)
		{
			text = lastElement;
		}
		// Assigning only on change keeps MakePixelPerfect from running every frame.
		if (text != sprite.spriteName)
		{
			sprite.spriteName = text;
			if (pixelPerfect)
			{
				sprite.MakePixelPerfect();
			}
		}
	}

	public virtual void OnDestroy()
	{
		// Only a bridge already made is destroyed; none is made during teardown.
		if (bridgeConnectors && bridge_ != null)
		{
			UnityEngine.Object.Destroy(bridge_.gameObject);
		}
	}
}
