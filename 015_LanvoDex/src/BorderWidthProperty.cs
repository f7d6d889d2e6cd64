/// <summary>
/// Holds a border width parsed from one token as either a CSS length or a BorderWidth keyword, and
/// the isLength flag records which constructor ran. IsLength and IsKeyword always return opposite
/// values, and only the accessor that matches the flag returns a set value, because the other field
/// keeps its default. BuildText renders a length with its ToString, and otherwise passes the
/// keyword to the converter registered for BorderWidth. CreateMedium builds the keyword Medium and
/// CreateZero builds a unitless length of 0, each on an empty token.
/// </summary>
internal class BorderWidthProperty : CssExpression
{
#pragma warning disable 169, 649
	private readonly CssLength length;
	private readonly LanvoDex.General.Paper.Css.Model.BorderWidth width;
	private readonly bool isLength;
	
	internal BorderWidthProperty(Token token, CssLength length)
		: base(token)
	{
		this.isLength = true;
		this.length = length;
	}
	
	internal BorderWidthProperty(Token token, LanvoDex.General.Paper.Css.Model.BorderWidth width)
		: base(token)
	{
		this.isLength = false;
		this.width = width;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLength()
	{
		return this.isLength;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsKeyword()
	{
		return !this.isLength;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.BorderWidth Width()
	{
		return this.width;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public CssLength Length()
	{
		return this.length;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected override string BuildText()
	{
		if (this.IsLength())
		{
			return this.Length().ToString();
		}
		
		return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BorderWidth>().__nef2d127de37b942baad06145(this.Width());
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static BorderWidthProperty CreateMedium()
	{
		return new BorderWidthProperty(Token.CreateEmpty(), LanvoDex.General.Paper.Css.Model.BorderWidth.Medium);
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static BorderWidthProperty CreateZero()
	{
		return new BorderWidthProperty(Token.CreateEmpty(), new CssLength(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number));
	}
}
