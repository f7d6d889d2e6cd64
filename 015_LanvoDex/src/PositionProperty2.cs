using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the position or origin of a gradient.
/// </summary>
internal class PositionProperty2 : CssExpression
{
	private LengthOrKeyword x;
	private LengthOrKeyword y;

	/// <summary>
	/// Default constructor.
	/// </summary>
	/// <param name="x">The x-position.</param>
	/// <param name="y">The y-position.</param>
	internal PositionProperty2(LengthOrKeyword x, LengthOrKeyword y) : base(Token.CreateEmpty())
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Constructor based on tokens.
	/// </summary>
	/// <param name="tokens">The tokens.</param>
	internal PositionProperty2(IList<Token> tokens) : base(tokens[0])
	{
		ValueParser<CssLength> factory = new CssValueParser();

		switch (tokens.Count)
		{
			case 1:
			{
				var tk = tokens[0];

				switch (tk.Kind)
				{
					case TokenType.KeywordLeft:
						x = new LengthOrKeyword(0.0f, CssUnitType.Percent);
						break;
					case TokenType.KeywordCenter:
						x = new LengthOrKeyword(50f, CssUnitType.Percent);
						break;
					case TokenType.KeywordRight:
						x = new LengthOrKeyword(100f, CssUnitType.Percent);
						break;
					default:
						x = LengthOrKeyword.FromLength(factory.Convert(tk));
						break;
				}

				y = new LengthOrKeyword(50f, CssUnitType.Percent);
				break;
			}

			case 2:
			{
				var tk1 = tokens[0];
				var tk2 = tokens[1];

				switch (tk1.Kind)
				{
					case TokenType.KeywordLeft:
						x = new LengthOrKeyword(0.0f, CssUnitType.Percent);
						break;
					case TokenType.KeywordCenter:
						x = new LengthOrKeyword(50f, CssUnitType.Percent);
						break;
					case TokenType.KeywordRight:
						x = new LengthOrKeyword(100f, CssUnitType.Percent);
						break;
					default:
						x = LengthOrKeyword.FromLength(factory.Convert(tk1));
						break;
				}

				switch (tk2.Kind)
				{
					case TokenType.KeywordTop:
						y = new LengthOrKeyword(0.0f, CssUnitType.Percent);
						break;
					case TokenType.KeywordBottom:
						y = new LengthOrKeyword(100f, CssUnitType.Percent);
						break;
					case TokenType.KeywordCenter:
						y = new LengthOrKeyword(50f, CssUnitType.Percent);
						break;
					default:
						y = LengthOrKeyword.FromLength(factory.Convert(tk2));
						break;
				}

				break;
			}

			default:
				throw new UnexpectedTokenException(tokens[2]);
		}
	}

	/// <summary>
	/// Gets the x-position.
	/// </summary>
	public LengthOrKeyword GetHorizontal()
	{
		return x;
	}

	/// <summary>
	/// Gets the y-position.
	/// </summary>
	public LengthOrKeyword GetVertical()
	{
		return y;
	}

	/// <summary>
	/// Returns a string value of this instance.
	/// </summary>
	protected override string BuildText()
	{
		var sb = new StringBuilder();
		sb.AppendFormat("{0} {1}", x, y);
		return sb.ToString();
	}

	/// <summary>
	/// Gets the default values, that is center center.
	/// </summary>
	/// <returns></returns>
	public static PositionProperty2 CreateDefault()
	{
		return new PositionProperty2(new LengthOrKeyword(50.0f, CssUnitType.Percent), new LengthOrKeyword(50.0f, CssUnitType.Percent));
	}
}
