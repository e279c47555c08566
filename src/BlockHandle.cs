/*
 * Exposes its assigned block's dotted Label as the handle's label.
 */
using UnityEngine;

public class BlockHandle : SyntaxHandle
{
    [Header("BlockHandle UI Elements")]
    [SerializeField]
    protected Block block;

    public override string Label
    {
        get { return this.block.Label; }
    }
}
