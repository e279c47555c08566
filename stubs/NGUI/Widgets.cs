// Stand-in for NGUI (a UI toolkit for Unity): the drawn widgets (rect, widget, sprite, texture, label, panel, atlas) keep their state (text, sprite name, size, depth, anchors, alpha); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	/// <summary>Nothing is laid out here, so anchors are only kept.</summary>
	public virtual void ResetAnchors() { }
}

public class UIWidget : UIRect
{
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] int mDepth;
	[SerializeField] Texture mTexture;

	public int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>The nearest UIPanel up the hierarchy; one is added to this object if there is none.</summary>
	public UIPanel panel
	{
		get
		{
			UIPanel p = NGUITools.FindInParents<UIPanel>(transform);
			return p ? p : gameObject.AddComponent<UIPanel>();
		}
	}

	/// <summary>Corners in world space (bottom-left, top-left, top-right, bottom-right) around the centre pivot.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			float hx = mWidth * 0.5f * s.x, hy = mHeight * 0.5f * s.y;
			return new Vector3[]
			{
				new Vector3(p.x - hx, p.y - hy, p.z), new Vector3(p.x - hx, p.y + hy, p.z),
				new Vector3(p.x + hx, p.y + hy, p.z), new Vector3(p.x + hx, p.y - hy, p.z),
			};
		}
	}

	/// <summary>Bounds in the widget's own space, centred on its pivot.</summary>
	public Bounds CalculateBounds() { return new Bounds(Vector3.zero, new Vector3(mWidth, mHeight, 0f)); }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum AdvancedType { Invisible, Sliced, Tiled }

	public Type type = Type.Simple;
	public AdvancedType centerType = AdvancedType.Sliced;
	public AdvancedType leftType = AdvancedType.Sliced;
	public AdvancedType rightType = AdvancedType.Sliced;
	public AdvancedType topType = AdvancedType.Sliced;
	public AdvancedType bottomType = AdvancedType.Sliced;
}

public class UISprite : UIBasicSprite
{
	// Typed Object so that the scene stand-in leaves it empty rather than giving every sprite a blank atlas child.
	[SerializeField] UnityEngine.Object mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas as UIAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	public override Texture mainTexture { get { return atlas ? atlas.texture : base.mainTexture; } set { base.mainTexture = value; } }

	/// <summary>Takes the size of the sprite in its atlas, when the atlas has it.</summary>
	public override void MakePixelPerfect()
	{
		UISpriteData sd = atlas ? atlas.GetSprite(mSpriteName) : null;
		if (sd != null) SetDimensions(sd.width, sd.height);
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Material mMat;

	public Material material { get { return mMat; } set { mMat = value; } }

	public override void MakePixelPerfect()
	{
		Texture t = mainTexture;
		if (t) SetDimensions(t.width, t.height);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	/// <summary>Raised after text changes.</summary>
	public event Action onChangeText;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			if (onChangeText != null) onChangeText();
		}
	}
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp(value, 0f, 1f); } }

	/// <summary>Nothing is drawn, so there is nothing to rebuild.</summary>
	public void Refresh() { }
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] Texture mTexture;

	public Texture texture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>The sprite of that name, or null when the atlas has none.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
		return null;
	}
}
