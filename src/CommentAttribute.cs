using System;

/// <summary>
/// A note for whoever edits the field in the inspector; the program does not read it.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CommentAttribute : Attribute
{
    public readonly string comment;

    public CommentAttribute(string comment)
    {
        this.comment = comment;
    }
}
