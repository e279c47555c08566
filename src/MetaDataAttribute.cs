/*
 * Marker attribute with no members, placeable on properties and fields.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class MetaDataAttribute : Attribute
{
}
