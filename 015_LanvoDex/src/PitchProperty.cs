/// <summary>
/// Holds a pitch as either a CSS length or a Pitch keyword, depending on which constructor ran,
/// with no separate flag. UsesPitchKeyword tests only whether length is null. The keyword
/// constructor leaves length unset, so it reports true. BuildText passes the keyword to the
/// converter registered for Pitch when that test holds, and otherwise renders the length with
/// ToString. CreateMedium builds the keyword Medium on an empty token.
/// </summary>
internal class PitchProperty : CssExpression
{
#pragma warning disable 169, 649
	private readonly LanvoDex.General.Paper.Css.Model.Pitch pitch;
	private readonly CssLength length;
	
	internal PitchProperty(Token token, CssLength length)
		: base(token)
	{
		this.length = length;
	}
	
	internal PitchProperty(Token token, LanvoDex.General.Paper.Css.Model.Pitch pitch)
		: base(token)
	{
		this.pitch = pitch;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public CssLength Length()
	{
		return this.length;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Css.Model.Pitch Pitch()
	{
		return this.pitch;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool UsesPitchKeyword()
	{
		return this.length == null;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected override string BuildText()
	{
		if (this.UsesPitchKeyword())
		{
			return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Pitch>().__nef2d127de37b942baad06145(this.pitch);
		}
		
		return this.length.ToString();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static PitchProperty CreateMedium()
	{
		return new PitchProperty(Token.CreateEmpty(), LanvoDex.General.Paper.Css.Model.Pitch.Medium);
	}
}
