/*
 * Holds a CSS border width as either a length or a BorderWidth keyword, depending on which
 * constructor ran. The _IsNumeric flag records that choice, and ValueText formats the field it
 * marks.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderWidthValue : CssValue
{
	private readonly CssLength _Width;
	private readonly BorderWidth _WidthOrLength;
	/// <summary>
	/// Set only by the constructors. The field that was not chosen keeps its default value.
	/// </summary>
	private readonly bool _IsNumeric;

	internal BorderWidthValue(CssToken token, CssLength width)
		: base(token)
	{
		_IsNumeric = true;
		_Width = width;
	}

	internal BorderWidthValue(CssToken token, BorderWidth widthOrLength)
		: base(token)
	{
		_IsNumeric = false;
		_WidthOrLength = widthOrLength;
	}

	public bool IsNumeric
	{
		get { return _IsNumeric; }
	}

	public bool IsKeyword
	{
		get { return !_IsNumeric; }
	}

	public BorderWidth Keyword
	{
		get { return _WidthOrLength; }
	}

	public CssLength Numeric
	{
		get { return _Width; }
	}

	protected override string ValueText
	{
		get
		{
			if (IsNumeric)
			{
				return Numeric.ToString();
			}
			else
			{
				// The registered BorderWidth converter turns the keyword back into its text.
				return Converters.For<BorderWidth>().Get(Keyword);
			}
		}
	}

	/// <summary>
	/// Each read builds a new instance on a synthetic token.
	/// </summary>
	public static BorderWidthValue CreateMedium
	{
		get { return new BorderWidthValue(CssToken.CreateSynthetic(), BorderWidth.Medium); }
	}

	public static BorderWidthValue CreateZero
	{
		get { return new BorderWidthValue(CssToken.CreateSynthetic(), new CssLength(0.0f, CssUnitType.Number)); }
	}
}
