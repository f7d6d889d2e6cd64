/// <summary>
/// Reports a text token type and whether the source is empty.
/// </summary>
interface ITokenSource
{
	LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType TokenType();

	bool IsEmpty();
}
