/*
 * Holds a pitch as either a length or a Pitch keyword. A null length marks the keyword case, and
 * ValueText formats whichever applies.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class PitchOrLength : CssValue
{
	private readonly Pitch _PitchConstant;
	private readonly CssLength _Length;

	internal PitchOrLength(CssToken token, CssLength length)
		: base(token)
	{
		_Length = length;
	}

	/// <summary>
	/// Leaves _Length null, so IsUnspecified reports true and the keyword is used.
	/// </summary>
	internal PitchOrLength(CssToken token, Pitch pitchConstant)
		: base(token)
	{
		_PitchConstant = pitchConstant;
	}

	public CssLength Length
	{
		get { return _Length; }
	}

	public Pitch Pitch
	{
		get { return _PitchConstant; }
	}

	public bool IsUnspecified
	{
		get { return _Length == null; }
	}

	protected override string ValueText
	{
		get
		{
			if (IsUnspecified)
			{
				return Converters.For<Pitch>().Get(_PitchConstant);
			}

			return _Length.ToString();
		}
	}

	/// <summary>
	/// Each read returns a new medium-pitch instance on a synthetic token.
	/// </summary>
	public static PitchOrLength CreateDefault
	{
		get { return new PitchOrLength(CssToken.CreateSynthetic(), Pitch.Medium); }
	}
}
