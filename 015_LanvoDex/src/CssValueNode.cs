/// <summary>
/// Base for CSS value nodes: keeps the source token for Node() and exposes the subclass's
/// RenderText output through ToText.
/// </summary>
internal abstract class CssValueNode
{
    private CssToken token;

	[System.Runtime.CompilerServices.SpecialName]
	protected abstract string RenderText();

	internal CssValueNode(CssToken token)
		{ this.token = token; }

	[System.Runtime.CompilerServices.SpecialName]
    internal CssToken Node()
    {
        return token;
    }

	public string ToText()
		{ return this.RenderText(); }
}
