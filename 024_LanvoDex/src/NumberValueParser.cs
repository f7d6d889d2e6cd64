/*
 * Turns a CSS numeric token into a CssLength3 by reading the leading number from the token's data
 * and taking the unit from the token's type. TryParse reports failure through its return value and
 * a null out parameter, while Parse throws instead. A lenient flag fixed at construction lets
 * token types with no unit mapping still parse as plain numbers.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class NumberValueParser : IValueParser<CssLength3>
{
	#region Constructors
	
	/// <summary>
	/// The parameterless form passes false, so strict parsing is the default.
	/// </summary>
	public NumberValueParser() : this(false)
	{
	}
	
	public NumberValueParser(bool A_0)
	{
		lenient = A_0;
	}
	#endregion

	#region Private const and static readonly fields
	

	/// <summary>
	/// Builds the number pattern, anchored to the start of the data, on first use and keeps it in
	/// the static field for later calls.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	private static Regex NumberRegex()
	{
		return numberRegex ?? (numberRegex = TokenRegexBuilder.Build(TokenType.Number, TokenRegexBuilder.Position.ExactlyStarts));
	}
	#endregion

	#region Public methods
	
	public override bool TryParse(CssToken2 A_0, out CssLength3 A_1)
	{
		Regex curRegex = NumberValueParser.NumberRegex();

		var match = curRegex.Match(A_0.Data());
		// Set before any branch so every return path leaves the out value defined; data with no
		// leading number returns false with null.
		A_1 = null;
		if (match.Success)
		{
			var numericValue = float.Parse(match.Value, CssLength3.Culture);
			var numericType = A_0.Type();
			// Angle tokens, generic dimensions and any unlisted type leave the result null here.
			switch (numericType)
			{
				case TokenType.ValueEms:
					A_1 = new CssLength3(numericValue, CssUnitType.Ems);
					break;
				case TokenType.ValueExs:
					A_1 = new CssLength3(numericValue, CssUnitType.Exs);
					break;
				case TokenType.ValuePx:
					A_1 = new CssLength3(numericValue, CssUnitType.Px);
					break;
				case TokenType.ValueCm:
					A_1 = new CssLength3(numericValue, CssUnitType.Cm);
					break;
				case TokenType.ValueMm:
					A_1 = new CssLength3(numericValue, CssUnitType.Mm);
					break;
				case TokenType.ValueIn:
					A_1 = new CssLength3(numericValue, CssUnitType.In);
					break;
				case TokenType.ValuePt:
					A_1 = new CssLength3(numericValue, CssUnitType.Pt);
					break;
				case TokenType.ValuePc:
					A_1 = new CssLength3(numericValue, CssUnitType.Pc);
					break;
				case TokenType.ValueDeg:
				case TokenType.ValueRad:
				case TokenType.ValueGrad:
					break;
				case TokenType.ValueMs:
					A_1 = new CssLength3(numericValue, CssUnitType.Ms);
					break;
				case TokenType.ValueS:
					A_1 = new CssLength3(numericValue, CssUnitType.S);
					break;
				case TokenType.ValueHz:
					A_1 = new CssLength3(numericValue, CssUnitType.Hz);
					break;
				case TokenType.ValueKhz:
					A_1 = new CssLength3(numericValue, CssUnitType.Khz);
					break;
				case TokenType.ValueDimension:
					break;
				case TokenType.ValuePercent:
					A_1 = new CssLength3(numericValue, CssUnitType.Percent);
					break;
				case TokenType.ValueDpi:
					A_1 = new CssLength3(numericValue, CssUnitType.Dpi);
					break;
				case TokenType.ValueDpcm:
					A_1 = new CssLength3(numericValue, CssUnitType.Dpcm);
					break;
				case TokenType.ValueDppx:
					A_1 = new CssLength3(numericValue, CssUnitType.Dppx);
					break;
				default:
					break;
			}
			// Lenient mode returns before the plain-number handling below: the plain token 5
			// becomes 5 unitless when lenient but 5 px when strict, and a degree token becomes a
			// unitless number.
			if (lenient && A_1 == null)
			{
				A_1 = new CssLength3(numericValue, CssUnitType.Number);
				return true;
			}
			// A plain number becomes pixels unless it is zero, and any zero length loses its unit:
			// 12 yields 12 px, while 0em or 0 yields 0 of type Number.
			if (TokenType.Number == A_0.Type() || (A_1 != null && A_1.Value() == 0f))
			{
				if (numericValue != 0f)
				{
					A_1 = new CssLength3(numericValue, CssUnitType.Px);
				}
				else
				{
					A_1 = new CssLength3(0f, CssUnitType.Number);
				}
			}
			return A_1 != null;
		}
		return false;
	}
	
	/// <summary>
	/// Delegates to TryParseToken and throws a CssSyntaxException carrying the token when that
	/// reports failure.
	/// </summary>
	public override CssLength3 Parse(CssToken2 A_0)
	{
		CssLength3 retVal;
		if (!this.TryParseToken(A_0, out retVal))
		{
			throw new CssSyntaxException(A_0);
		}
		return retVal;
	}
	#endregion

}
