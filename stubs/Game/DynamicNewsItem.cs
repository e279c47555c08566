// Stand-in for the game program (not rebuilt): a news story that the game's simulation may show.
public class DynamicNewsItem
{
}
