/*
 * Feeds a sliced mask shader on this object's UITexture by writing the _Ratios, _Corners, _Sizes,
 * _Border and _Aspect vectors. These are worked out from the _MaskTex size, the border and the
 * widget size. LateUpdate recomputes them only when the widget or screen size changes.
 */
using UnityEngine;


public class RenderTexSlice : MonoBehaviour
{
    public Vector2 border;

    private UITexture tex;
    private Vector2 size = Vector2.zero;
    private Vector2 screenSize = Vector2.zero;
    public bool fitAll = false;

	// Use this for initialization
	void Awake () {
        tex = GetComponent<UITexture>();
	}

    /// <summary>
    /// Both cached sizes start at zero, so the first frame with a texture always computes the
    /// vectors.
    /// </summary>
    void LateUpdate()
    {
        if(tex)
        {
            if (size.x != tex.localSize.x || size.y != tex.localSize.y || screenSize.x != Screen.width || screenSize.y != Screen.height)
            {
                UpdateTexture();
            }
        }
        
    }

    void UpdateTexture()
    {
        size = tex.localSize;
        screenSize = new Vector2(Screen.width, Screen.height);
        Texture mask = tex.material.GetTexture("_MaskTex");
        Vector2 texSize = new Vector2(mask.width, mask.height);
        Vector4 borders = new Vector4(border.x, border.y, 0, 0);
        Vector4 ratios = Vector4.one;
        // Ratios stay 1 unless the widget is larger than the border; a 64-pixel mask, a border of
        // 16 and a size of 200 give (64-32)/(200-32), about 0.19.
        if (size.x > border.x && size.y > border.y)
        {
            ratios.x = (texSize.x - border.x * 2) / (size.x - border.x * 2);
            ratios.y = (texSize.y - border.y * 2) / (size.y - border.y * 2);
        }
        tex.material.SetVector("_Ratios", ratios);

        Vector4 corners = new Vector4(texSize.x - border.x, texSize.y - border.y, size.x - border.x, size.y - border.y);
        tex.material.SetVector("_Corners", corners);

        Vector4 sizes = new Vector4(texSize.x, texSize.y, size.x, size.y);
        tex.material.SetVector("_Sizes", sizes);
        tex.material.SetVector("_Border", borders);

        // Screen aspect scaled by the widget's height/width; a 1920x1080 screen and a square
        // widget give 1.78, and without fitAll x becomes 0.5625 with offset z 0.219.
        float targetAspect = 1f * Screen.width / Screen.height * (1f * tex.height / tex.width);
        Vector4 aspects = Vector4.one;
        aspects.w = 0;
        aspects.z = 0;
        if (targetAspect > 1) {
            if (fitAll)
            {
                aspects.y = targetAspect;
                aspects.w = (1 - aspects.y) / 2;
            }
            else
            {
                aspects.x = 1f / targetAspect;
                aspects.z = (1 - aspects.x) / 2;
            }
        }
        else {
            if (fitAll)
            {
                aspects.x = 1f / targetAspect;
                aspects.z = (1 - aspects.x) / 2;
            }
            else
            {
                aspects.y = targetAspect;
                aspects.w = (1 - aspects.y) / 2;
            }
        }
        tex.material.SetVector("_Aspect", aspects);
        tex.panel.Refresh();
    }

}
