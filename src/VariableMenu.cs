/// <summary>
/// Tab menu that records which of three variable scopes it serves.
/// </summary>
public class VariableMenu : TabMenu
{
	public enum Scope { Local, Global, Outcome }
	public Scope scope;
}
