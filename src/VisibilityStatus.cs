/// <summary>
/// Four visibility levels, each given a fixed number from 0 to 3.
/// </summary>
public enum VisibilityStatus
{
    Public = 0,
    FriendsOnly = 1,
    Private = 2,
    None = 3
}
