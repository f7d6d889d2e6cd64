/// <summary>
/// Holds either an explicit CSS length or a default marker, and the isDefault flag records which
/// constructor ran. The token-only constructor sets isDefault, and BuildText then returns a fixed
/// string from PdfNamedAction.b. Otherwise BuildText returns the length's ToString. CreateZero
/// builds a unitless length of 0 on an empty token.
/// </summary>
internal class ZeroableLength : CssExpression
{
#pragma warning disable 169, 649
	private readonly CssLength length;
	
	private readonly bool isDefault;
	
	internal ZeroableLength(Token token, CssLength length)
		: base(token)
	{
		this.isDefault = false;
		this.length = length;
	}
	
	internal ZeroableLength(Token token)
		: base(token)
	{
		this.isDefault = true;
		this.length = this.Length();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsDefault()
	{
		return this.isDefault;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public CssLength Length()
	{
		return this.length;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected override string BuildText()
	{
		if (this.IsDefault())
		{
			return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 9);
		}
		
		return this.Length().ToString();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static ZeroableLength CreateZero()
	{
		return new ZeroableLength(Token.CreateEmpty(), new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
	}
}
