/*
 * ApplyNamedAction stores in waq the action that ActionHelper.ygy builds from the name
 * GetActionName returns.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class NamedActionTokenWriter : TokenActionBase
{
	public NamedActionTokenWriter(CssSourceContext context, string text, TextTokenType tokenType)
		: base(context, text, tokenType)
	{
	}

	protected override string GetActionName()
	{
		return PdfNamedAction.b("", 7);
	}

	protected override void ApplyNamedAction()
	{
		// GetActionName is virtual, so an override in a subclass changes the name used here.
		waq = ActionHelper.ygy(GetActionName());
	}
}
