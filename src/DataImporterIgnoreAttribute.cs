using System;

/// <summary>
/// DataImporter.UnserializeData leaves fields with this attribute untouched.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class DataImporterIgnoreAttribute : Attribute
{
}
