/*
 * Provides the base UI component for one statement in an event script. It holds a selection
 * handle, a position label and a localised description. Its Label composes dotted paths up the
 * Parent chain. Click handlers either route selection to CEventScreen and the panel's right-click
 * menu, or hand move, duplicate and delete requests to the owning BlockContainer, which also sets
 * Container, Panel and Parent when it adopts the block.
 */
using UnityEngine;

/// <summary>
/// Base class for blocks containing syntax too-be.
/// e.g CAction
/// </summary>
public class Block : MonoBehaviour
{
    [Header("UI Elements")]
    [Tooltip("Handle for selecting this element")]
    [SerializeField]
    protected SelectionHandle selectionHandle;
    [Tooltip("Label to identify this statment e.g '1.', 'c.'")]
    [SerializeField]
    protected UILabel identifier;
    [Tooltip("Label to describe this statement e.g 'and', 'or', 'else if'")]
    [SerializeField]
    protected UILabel description;

    public BlockPanel Panel { get; set; }
    public Block Parent { get; set; }
    public BlockContainer Container { get; set; }

    /// <summary>
    /// Simple mode is stored only as the description label's active state: true hides the
    /// description, false shows it.
    /// </summary>
    public virtual bool Simple
    {
        get { return !this.description.gameObject.activeSelf; }
        set { this.description.gameObject.SetActive(!value); }
    }

    public string Label
    {
        // Joins identifiers up the Parent chain; for example, identifier 'b' under a parent
        // labelled '1' gives '1.b', and with no parent the result is just the identifier.
        get { return this.Parent == null ? this.Identifier : string.Format("{0}.{1}", this.Parent.Label, this.Identifier); }
    }

    private string _identifier = "?";
    public virtual string Identifier
    {
        get { return this._identifier; }
        set
        {
            if (this.identifier != null)
            {
                // The visible label gets a trailing dot, so '2' shows as '2.', while the stored
                // value stays '2' so that Label can join parts without doubled dots.
                this.identifier.text = string.Format("{0}.", value);
            }
            this._identifier = value;
        }
    }
    public virtual string Description
    {
        // Write-only: the value goes through CLocalisationManager.GetText before display, and
        // nothing happens if no description label is assigned.
        set
        {
            if (this.description)
            {
                this.description.text = CLocalisationManager.GetText(value);
            }
        }
    }

    /// <summary>
    /// Children found by GetComponentsInChildren include this block itself, so the count is nested
    /// blocks plus one, the blocks a copy creates; DuplicateChild compares it against FreeBlocks.
    /// </summary>
    public int BlockCount
    {
        get
        {
            int count = this.GetComponentsInChildren<Block>().Length;
            return count;
        }
    }

    public virtual void Initialise()
    {
        this.selectionHandle.Initialise();
    }

    public virtual void Refresh()
    {
        this.Container.Refresh();
    }

    /// <summary>
    /// BlockContainer.DuplicateChild copies a block by reading this tree from the original and
    /// assigning it to the new instance, so both accessors must be overridden for a copy to carry
    /// any content.
    /// </summary>
    public virtual EventNode SyntaxTree
    {
        get
        {
            Debug.LogError("Syntax setting not implemented properly.");
            return new EventNode("unimplemented");
        }
        set
        {
            Debug.LogError("Syntax loading not implemented properly.\n" + value);
        }
    }

    /// <summary>
    /// Static guard shared by all blocks: changing the selection toggle's value inside
    /// ClickedSelected can re-enter this handler, and the flag makes that nested call return at
    /// once.
    /// </summary>
    static bool _suppressCallback = false;
    public virtual void ClickedSelected()
    {
        if (Block._suppressCallback)
        {
            return;
        }
        if (UICamera.currentTouchID == (int)UICamera.MouseButton.RightMouse)
        {
            if (this.Panel.RightClickMenu)
            {
                // A block under an AlwaysBlock, or the only block in its container, passes the
                // right-click to its topmost ancestor, found by following Parent until it is null.
                if (this.Parent != null && (this.Parent is AlwaysBlock || this.Container.Count == 1))
                {
                    Block parent = this.Parent;
                    while (parent.Parent != null)
                    {
                        parent = parent.Parent;
                    }
                    parent.ClickedSelected();
                    return;
                }
                else
                {
                    // The guard is held only around the assignment, so the toggle's own callback
                    // does not select the block a second time.
                    Block._suppressCallback = true;
                    this.selectionHandle.handle.value = true;
                    Block._suppressCallback = false;
                    CEventScreen.instance.BlockSelected(this);
                    TabManager.instance.CloseAllTabMenus();
                    this.Panel.RightClickMenu.ToggleAt(this);
                }
            }
        }
        else
        {
            // On a left click, UIToggle.current is the toggle that fired; turning it on selects
            // this block, and turning it off clears the screen's selection only if this block is
            // the one selected.
            if (UIToggle.current.value)
            {
                CEventScreen.instance.BlockSelected(this);
            }
            else if (CEventScreen.instance.SelectedBlock == this)
            {
                CEventScreen.instance.BlockSelected(null);
            }
        }
    }

    public virtual void ClickedMoveUp()
    {
        this.Container.MoveChildUp(this);
    }
    public virtual void ClickedMoveDown()
    {
        this.Container.MoveChildDown(this);
    }
    public virtual void ClickedDuplicate()
    {
        this.Container.DuplicateChild(this);
    }
    public virtual void ClickedDelete()
    {
        // The container may refuse removal, and then nothing is deselected or destroyed; the
        // selection is cleared before destruction so the screen does not keep pointing at a
        // destroyed block.
        if (!this.Container.RemoveChild(this))
        {
            return;
        }
        if (CEventScreen.instance.SelectedBlock == this)
        {
            CEventScreen.instance.BlockSelected(null);
        }
        GameObject.Destroy(this.gameObject);
    }
}
