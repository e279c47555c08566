/// <summary>
/// Provides a tab menu whose Scope value ExpressionHandle copies into the expression editor before
/// opening it.
/// </summary>
public class ExpressionMenu : TabMenu {

	public enum Scope {
		Local, Global, Outcome, Expression
	};

	public Scope scope;

}
