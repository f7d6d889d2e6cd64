/// <summary>
/// Holds a declaration's name token and value tokens and answers questions about their shape. A
/// declaration counts as simple when it has at most two value tokens. Only a simple one can be
/// important, when its second token is an Important token, or inherit, when its first token is an
/// Inherit token. Validate throws on the name token when there are no values, so FirstValue, which
/// reads element 0, needs a non-empty list.
/// </summary>
internal class DeclarationTokens
{
#pragma warning disable 169, 649
	private Token nameToken;
	private System.Collections.Generic.IList<Token> values;
	public DeclarationTokens(Token nameToken, System.Collections.Generic.IList<Token> values)
	{
		this.nameToken = nameToken;
		this.values = values;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public Token FirstValue()
	{
		return this.values[0];
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsImportant()
	{
		if (this.IsSimple() && this.values.Count > 1)
		{
			return this.values[1].Kind == LanvoDex.General.Paper.Css.Parser.TokenType.Important;
		}
		
		return false;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsInherit()
	{
		if (this.IsSimple())
		{
			return this.FirstValue().Kind == LanvoDex.General.Paper.Css.Parser.TokenType.Inherit;
		}
		
		return false;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSimple()
	{
		return this.values.Count <= 2;
	}
	
	public void Validate()
	{
		if (this.values.Count == 0)
		{
			throw new UnexpectedTokenException(this.nameToken);
		}
	}
}
