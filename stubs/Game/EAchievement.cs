// Stand-in for the game program (not rebuilt): the game's achievements.
public enum EAchievement
{
}
