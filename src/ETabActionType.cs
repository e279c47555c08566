/// <summary>
/// Four tab action kinds, valued 0 (OpenTab) to 3 (CallFunction) in order.
/// </summary>
public enum ETabActionType
{
    OpenTab,
    OpenScreen,
    OpenOverlay,
    CallFunction
}
