/*
 * Declares an exception for hitting the block limit and a panel that hosts one root BlockContainer
 * inside a scroll view. Initialise gives the container its panel and hooks the optional collapse
 * toggle, while Update refreshes the container, the explanation's visibility and the scrollbars
 * every frame. The Top setter stacks header, background and explanation vertically and then resets
 * scrolling. Collapse changes ask CEventScreen to recompute heights.
 */
using UnityEngine;
using System;

/// <summary>
/// Exception thrown on attempt to instantiate a block when the blocklimit has been reached.
/// </summary>
public class TooManyBlocksException : Exception
{
    public TooManyBlocksException(BlockPanel panel)
        : base(string.Format("Too many blocks in BlockPanel {0}", panel.name))
    {
    }
}

/// <summary>
/// Tool for creating and managing blocks of code in the CEventScreen
/// </summary>
public class BlockPanel : MonoBehaviour
{
    [Header("BlockPanel UI Elements")]
    [SerializeField]
    protected UIScrollView scrollView;
    [SerializeField]
    protected BlockContainer container;
    [SerializeField]
    protected ExpressionMenu expressionMenu;
    [SerializeField]
    protected ExpressionMenu rightClickMenu;

    [Header("Optional Elements")]
    [SerializeField]
    protected GameObject explanation;
    [SerializeField]
    protected UIToggle collapseToggle;
    [SerializeField]
    protected UISprite background;
    [SerializeField]
    protected UISprite header;

    [Header("Options")]
    [Range(1, 128)]
    [SerializeField]
    protected int blockLimit = 1024;

    public BlockContainer Blocks { get { return this.container; } }
    public ExpressionMenu Menu { get { return this.expressionMenu; } }
    public ExpressionMenu RightClickMenu { get { return this.rightClickMenu; } }

    public int FreeBlocks
    {
        // GetComponentsInChildren skips inactive objects by default, so only active blocks count;
        // a limit of 10 with 7 blocks gives 3, and forced instantiation can push the result below
        // zero.
        get
        {
            int count = this.GetComponentsInChildren<Block>().Length;
            return this.blockLimit - count;
        }
    }

    bool _supressToggle = false;
    public bool Collapsed
    {
        get
        {
            // A panel without a collapse toggle is always treated as expanded.
            if (this.collapseToggle == null)
            {
                return false;
            }
            return this.collapseToggle.value;
        }
    }

    public int Top
    {
        // Reads the header's y when a header exists, otherwise the background's y.
        get { return (int)(this.header  != null ? this.header.transform.localPosition.y : this.background.transform.localPosition.y); }
        set
        {
            // The header sits at the value and the background directly below it; Top 0 with a
            // header height of 30 puts the background at -30.
            int offset = value;
            if (this.header)
            {
                Vector3 headerPosition = this.header.transform.localPosition;
                headerPosition.y = offset;
                this.header.transform.localPosition = headerPosition;
                offset -= this.header.height;
            }

            Vector3 backgroundPosition = this.background.transform.localPosition;
            backgroundPosition.y = offset;
            this.background.transform.localPosition = backgroundPosition;

            if (this.explanation != null)
            {
                Vector3 explanationPosition = this.explanation.transform.position;
                // Placed in world space 22 units below the background, scaled by the explanation's
                // lossy scale so the gap stays the same at any UI scale.
                explanationPosition.y = this.background.transform.position.y - 22 * this.explanation.transform.lossyScale.y;
                this.explanation.transform.position = explanationPosition;
            }
            // The scroll view is reset after moving so that its bounds match the new position.
            this.ResetPosition();
        }
    }

    public void ResetPosition()
    {
        // Returns content to its start, updates the scrollbars, keeps content within bounds and
        // then clears any press state, in that order.
        this.scrollView.ResetPosition();
        this.scrollView.UpdateScrollbars(true);
        this.scrollView.RestrictWithinBounds(true);
        this.scrollView.Press(false);
    }

    public int TotalHeight
    {
        // The header is optional, so it adds nothing when absent.
        get { return (this.header? this.header.height : 0) + this.background.height; }
    }

    public int Height
    {
        get { return this.background.height; }
        set { this.background.height = value; }
    }

    public virtual EventNode SyntaxTree
    {
        get { return this.container.SyntaxTree; }
        set { this.container.SyntaxTree = value; }
    }

    public void Update()
    {
        this.Refresh();
    }

    public virtual void Initialise()
    {
        this.container.Panel = this;
        this.container.Initialise();
        if (this.collapseToggle != null)
        {
            Debug.Log(this.name + "ADD COLLAPSE DELEGATE");
            EventDelegate.Add(this.collapseToggle.onChange, this.ClickedToggleCollapse);
        }
    }

    public virtual void Refresh()
    {
        this.container.Refresh();
        if (this.explanation != null)
        {
            // The explanation shows only while the container is empty and the panel is expanded.
            this.explanation.SetActive(this.container.Empty && !this.Collapsed);
        }
        this.scrollView.Press(false);
        // Scrollbars are updated only when the content can scroll vertically.
        if (this.scrollView.shouldMoveVertically)
        {
            this.scrollView.UpdateScrollbars();
        }
    }

    protected virtual void ClickedToggleCollapse()
    {
        // The scroll view is hidden while collapsed, and CEventScreen then recomputes the layout
        // of its panels.
        this.scrollView.gameObject.SetActive(!this.collapseToggle.value);
        if (this.explanation != null)
        {
            this.explanation.SetActive(!this.collapseToggle.value && this.container.Empty);
        }
        CEventScreen.instance.UpdateHeights();
    }
}
