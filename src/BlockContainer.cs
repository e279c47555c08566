/*
 * Holds an ordered list of child blocks under a UITable, and relabels and repositions them on
 * every Refresh, which Update calls every frame. New children come from prefabs registered by
 * runtime type in Initialise and are limited by the owning panel's FreeBlocks unless forced.
 * ParentBlock moves a block between containers and copies Panel and Parent onto it. The list order
 * drives labels, moves and the EventNode tree built by SyntaxTree.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



/// <summary>
/// A UI class for storing child blocks.
/// Every BlockContainer has a collection of child statments (blocks) which it can manipulate.
/// </summary>
public class BlockContainer : MonoBehaviour
{
    [Header("Block Container")]
    [Tooltip("How to label child statements in this container.")]
    [SerializeField]
    protected NamingScheme naming;
    [Tooltip("Table containing child blocks.")]
    [SerializeField]
    protected UITable table;

    [SerializeField]
    protected List<Block> childBlockPrefabs;

    /// <summary>
    /// Filled by Initialise from childBlockPrefabs, keyed by each prefab's runtime type; a later
    /// prefab of the same type replaces an earlier one.
    /// </summary>
    protected Dictionary<Type, Block> typeToPrefab = new Dictionary<Type, Block>();

    /// <summary>
    /// List order is the display and label order, and also the order of children in SyntaxTree.
    /// </summary>
    protected List<Block> children = new List<Block>();

    public BlockPanel Panel { get; set; }
    public Block Parent { get; set; }

    public Block First
    {
        get { return this.Empty ? null : this.children[0]; }
    }
    public Block Last
    {
        get { return this.Empty ? null : this.children[this.children.Count - 1]; }
    }
    public bool Empty
    {
        get { return this.children.Count == 0; }
    }
    public int Count
    {
        get { return this.children.Count; }
    }

    private bool simple_ = false;
    public bool Simple
    {
        get { return this.simple_; }
        set
        {
            // Refreshing straight away pushes the new mode onto every child, rather than waiting
            // for the next Update.
            this.simple_ = value;
            this.Refresh();
        }
    }

    /// <summary>
    /// Added to each child's index before naming; with offset 2, for example, index 0 is labelled
    /// 'c' under Letters or '3' under Numbers.
    /// </summary>
    public int LabelOffset
    {
        get;
        set;
    }

    public virtual EventNode SyntaxTree
    {
        get
        {
            // Collects each child's tree in list order under a generic 'operator' node.
            List<EventNode> childrenTree = new List<EventNode>();
            foreach (Block b in this.children)
            {
                childrenTree.Add(b.SyntaxTree);
            }
            return new EventNode("operator", "undefined", childrenTree);
        }
        set
        {
            // The base setter clears all children and then only logs, so loading needs an override
            // that knows which blocks to create.
            this.Clear();
            Debug.LogError("BlockContainer.SyntaxTree doesn't know which blocks to instantiate - use a derived class.");
        }
    }

    static protected string letters = "abcdefghijklmnopqrstuvwxyz";
    public enum NamingScheme
    {
        Numbers,
        Letters
    }

    public virtual void AddChildFromSyntaxTree<T>(EventNode tree) where T : Block
    {
        // Not forced, so when the panel has no free blocks nothing is created and the tree is
        // dropped.
        Block block = (Block)this.InstantiateBlock<T>(false);
        if (block != null)
        {
            block.SyntaxTree = tree;
        }
    }

    public virtual void Update()
    {
        this.Refresh();
    }

    public virtual void Initialise()
    {
        foreach (Block blockPrefab in this.childBlockPrefabs)
        {
            this.typeToPrefab[blockPrefab.GetType()] = blockPrefab;
        }
    }

    public virtual void Refresh()
    {
        // Copies the container's Simple flag onto each child and renames each child by its current
        // index.
        for (int c = 0; c < this.children.Count; c++)
        {
            this.children[c].Simple = this.Simple;
            this.RelabelChild(this.children[c], c);
        }
        this.table.repositionNow = true;
    }

    protected virtual void RelabelChild(Block child, int index)
    {
        string name = "?";
        // Letters wrap modulo 26: index 27 with offset 0 gives 'b', and a negative index plus
        // offset leaves the name empty; Numbers count from 1, so index 0 with offset 0 gives '1'.
        if (this.naming == NamingScheme.Letters)
        {
            name = string.Empty;
            if (index + LabelOffset >= 0)
            {
                name += letters[(index + LabelOffset) % letters.Length];
            }
        }
        else if (this.naming == NamingScheme.Numbers)
        {
            name = (index + LabelOffset + 1).ToString();
        }
        child.Identifier = name;
        // The GameObject name is zero-padded, as in '004. Statement e', so names sort in index
        // order.
        child.name = String.Format("{0:D3}. Statement {1}", index, name);
    }

    /// <summary>
    /// Destroys every child's GameObject and empties the list; Unity carries out Destroy at the end
    /// of the frame.
    /// </summary>
    public virtual void Clear()
    {
        foreach (var c in this.children)
        {
            GameObject.Destroy(c.gameObject);
        }
        this.children.Clear();
    }

    /// <summary>
    /// Looks up the prefab registered for T, so it throws KeyNotFoundException if Initialise never
    /// registered that type.
    /// </summary>
    public T InstantiateBlock<T>(bool force = false) where T : Block { return this.InstantiateBlock<T>((T)this.typeToPrefab[typeof(T)], force); }
    public T InstantiateBlock<T>(T prefab, bool force) where T : Block
    {
        // force bypasses the limit; without it the method returns null when no blocks are free, so
        // callers must check for null.
        if (this.Panel.FreeBlocks < 1 && !force)
        {
            return null;
        }
        T instance = GameObject.Instantiate(prefab) as T;
        // The block is appended to the end of the list, and the following Refresh gives it its
        // label.
        this.ParentBlock(instance);
        instance.Initialise();
        this.Refresh();
        return instance;
    }

    public virtual void ParentBlock(Block block, bool prepend = false)
    {
        // Detaches the block from any previous container first, so that no two containers list the
        // same block.
        if (block.Container != null)
        {
            block.Container.RemoveChild(block);
        }
        block.Container = this;
        block.Panel = this.Panel;
        // Parent is this container's owning block, not the container, so the child's Label nests
        // under that block's label.
        block.Parent = Parent;
        block.transform.parent = this.table.transform;
        // Position and scale are reset so that the table's layout alone decides where the block
        // sits.
        block.transform.localPosition = Vector3.zero;
        block.transform.localScale = Vector3.one;
        if (prepend)
        {
            this.children.Insert(0, block);
        }
        else
        {
            this.children.Add(block);
        }
    }

    public virtual bool RemoveChild(Block child)
    {
        // The base version always reports success, even for a block that is not listed; an
        // override returning false stops Block.ClickedDelete from destroying the block.
        this.children.Remove(child);
        return true;
    }

    public virtual bool MoveChildUp(Block child)
    {
        if (child == this.First)
        {
            return false;
        }
        // Remove-then-insert one slot earlier swaps the block with its upper neighbour; a block at
        // index 2 moves to 1, then Refresh relabels both.
        int index = this.children.IndexOf(child);
        this.children.RemoveAt(index);
        this.children.Insert(index - 1, child);
        this.Refresh();
        return true;
    }

    public virtual bool MoveChildDown(Block child)
    {
        Debug.Log("MOVING CHILD: " + child + " DOWN, last? " + (child == this.Last));
        if (child == this.Last)
        {
            return false;
        }
        // Mirrors MoveChildUp: a block at index 1 moves to 2, and Last guards the bottom end.
        int index = this.children.IndexOf(child);
        this.children.RemoveAt(index);
        this.children.Insert(index + 1, child);
        this.Refresh();
        return true;
    }

    public virtual Block DuplicateChild(Block child)
    {
        // There must be room for the child and all of its nested blocks; for example, a block with
        // two nested blocks needs at least 3 free blocks.
        if (child.BlockCount > this.Panel.FreeBlocks)
        {
            return null;
        }
        Type type = child.GetType();
        if (this.typeToPrefab.ContainsKey(type))
        {
            Block prefab = this.typeToPrefab[type];
            // With a registered prefab the copy is appended at the end of the list, not beside the
            // original, and then receives the original's tree.
            Block instance = this.InstantiateBlock(prefab, false);
            instance.SyntaxTree = child.SyntaxTree;
            return instance;
        }
        int index = this.children.IndexOf(child);
        // Otherwise the whole container tree is rebuilt with a clone placed right after the
        // original; this depends on an overriding SyntaxTree setter, and no block is returned.
        EventNode tree = this.SyntaxTree;
        tree.Children.Insert(index + 1, tree.Children[index].Clone());
        this.SyntaxTree = tree;
        return null;
    }

    /// <summary>
    /// Returns the neighbour in list order, or null at the top; ChildBelow does the same for the
    /// bottom.
    /// </summary>
    public virtual Block ChildAbove(Block child)
    {
        if (child == this.First)
        {
            return null;
        }
        int index = this.children.IndexOf(child);
        return this.children[index - 1];
    }

    public virtual Block ChildBelow(Block child)
    {
        if (child == this.Last)
        {
            return null;
        }
        int index = this.children.IndexOf(child);
        return this.children[index + 1];
    }
}
