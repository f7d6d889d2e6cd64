/// <summary>
/// Represents a pitch as either a Pitch keyword or a CssLength frequency, each set by its own
/// constructor. A null frequency selects the keyword form, and BuildValue writes either the keyword
/// text from EnumParser or the frequency's ToString output.
/// </summary>
internal class PitchValue : CssValueNode
{
	private readonly LanvoDex.General.Paper.Css.Model.Pitch pitch;

	private readonly CssLength frequency;

	internal PitchValue(CssToken lexicalUnit, CssLength frequency)
		: base(lexicalUnit)
	{
		this.frequency = frequency;
	}

	internal PitchValue(CssToken lexicalUnit, LanvoDex.General.Paper.Css.Model.Pitch pitch)
		: base(lexicalUnit)
	{
		this.pitch = pitch;
	}

	public CssLength Frequency
	{
		get
		{
			return this.frequency;
		}
	}

	public LanvoDex.General.Paper.Css.Model.Pitch Keyword
	{
		get
		{
			return this.pitch;
		}
	}

	public bool UsesKeyword
	{
		get
		{
			// The keyword constructor never sets frequency, so it stays null. Passing null to the
			// frequency constructor also gives the keyword form, with pitch left at the enum's
			// default value.
			return this.frequency == null;
		}
	}

	protected override string BuildValue()
	{
		if (this.UsesKeyword) {
			return EnumParser.xgk<LanvoDex.General.Paper.Css.Model.Pitch>().__n6b51d431df5d7f141cbececc(this.pitch);
		}
		return this.frequency.ToString();
	}

	/// <summary>
	/// Builds the default Medium keyword on the token from CssToken.zcy().
	/// </summary>
	public static PitchValue CreateMedium()
	{
		return new PitchValue(CssToken.zcy(), LanvoDex.General.Paper.Css.Model.Pitch.Medium);
	}
}
