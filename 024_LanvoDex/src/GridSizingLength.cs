/*
 * Represents a grid sizing length that is either an ordinary CSS length or the keyword auto or
 * none, kept as flags over a zero number. The token constructor checks for the keywords before
 * parsing a length, and the factory methods build each form directly.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class GridSizingLength : CssLength
{
	public GridSizingLength(float value, CssUnitType unitType) : base(value, unitType)
	{
	}

	/// <summary>
	/// Starts as 0 Number, so keyword forms keep that value; only non-keyword tokens overwrite
	/// number and unit.
	/// </summary>
	internal GridSizingLength(CssTokenReader reader) : base(0f, CssUnitType.Number)
	{
		TokenType tokenType = reader.GetTokenType();
		if (tokenType == TokenType.KeywordNone)
		{
			this.isNone = true;
			return;
		}
		if (tokenType == TokenType.KeywordAuto)
		{
			this.isAuto = true;
			return;
		}
		CssLength length = new CssLengthParser(true).Parse(reader);
		this.SetNumber(length.GetNumber());
		this.SetUnitType(length.GetUnitType());
	}

	public bool IsAuto
	{
		get
		{
			return this.isAuto;
		}
	}

	public bool IsNone
	{
		get
		{
			return this.isNone;
		}
	}

	public override string ToCssString()
	{
		// Keyword flags take precedence over the stored number, with auto checked before none;
		// plain lengths use the base formatting.
		if (this.IsAuto)
		{
			return "-65535";
		}
		if (this.IsNone)
		{
			return "-1";
		}
		return base.ToCssString();
	}

	internal static GridSizingLength CreateAuto()
	{
		return new GridSizingLength(0f, CssUnitType.Number)
		{
			isAuto = true
		};
	}

	internal static GridSizingLength CreateNone()
	{
		return new GridSizingLength(0f, CssUnitType.Number)
		{
			isNone = true
		};
	}

	internal static GridSizingLength FromLength(CssLength length)
	{
		return new GridSizingLength(length.GetNumber(), length.GetUnitType());
	}

	private bool isAuto;

	private bool isNone;
}
