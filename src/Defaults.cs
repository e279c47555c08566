/// <summary>
/// Holds one shared constant, the scenario icon texture size, 184.
/// </summary>
public static class Defaults
{
    public const int SCENARIO_ICON_TEXTURE_SIZE = 184;
}
