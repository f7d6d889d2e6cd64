/*
 * Expands the border shorthand into per-side longhands. Each token is sorted by its token type
 * into width, style or color, and one longhand is produced for each of the four sides. For
 * example, "1px solid red" adds twelve entries: four widths, four styles, then four colors.
 * GetInitialProperties supplies the same twelve longhands with their defaults.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Specifies the shorthand for the width, style and color of all four borders of an element.
/// </summary>
internal class BorderShorthand : CssPropertyBase
{
	internal BorderShorthand(CssToken token, IList<CssToken> tokens)
		: base(PropertyType.Border, token, tokens)
	{ }

	private BorderShorthand()
	{ }

	/// <summary>
	/// An empty token list returns the given list unchanged. This method does not limit how many
	/// tokens there are or stop repeats, so two lengths add eight width entries.
	/// </summary>
	protected override AnimationValueList ExpandList(IList<CssToken> tokens, AnimationValueList values)
	{
		// The list passed in is filled as tokens are read, so entries from earlier tokens stay in
		// it if a later token throws.
		foreach (CssToken token in tokens)
		{
			switch (token.Type)
			{
				// An Ident token reaches this case only when no keyword type below matched it, so
				// a name like "red" is treated as a color.
				case TokenType.Ident:
				case TokenType.Hexcolor:
					values.Add(new BorderTopColor(Token, new CssToken[] { token }));
					values.Add(new BorderRightColor(Token, new CssToken[] { token }));
					values.Add(new BorderBottomColor(Token, new CssToken[] { token }));
					values.Add(new BorderLeftColorProperty(Token, new CssToken[] { token }));
					break;
				case TokenType.Number:
				case TokenType.ValueEms:
				case TokenType.ValueExs:
				case TokenType.ValuePx:
				case TokenType.ValueCm:
				case TokenType.ValueMm:
				case TokenType.ValueIn:
				case TokenType.ValuePt:
				case TokenType.ValuePc:
				case TokenType.KeywordThin:
				case TokenType.KeywordMedium:
				case TokenType.KeywordThick:
					values.Add(new BorderTopWidth(Token, new CssToken[] { token }));
					values.Add(new BorderRightWidth(Token, new CssToken[] { token }));
					values.Add(new BorderBottomWidth(Token, new CssToken[] { token }));
					values.Add(new BorderLeftWidth(Token, new CssToken[] { token }));
					break;
				case TokenType.KeywordNone:
				case TokenType.KeywordHidden:
				case TokenType.KeywordDotted:
				case TokenType.KeywordDashed:
				case TokenType.KeywordSolid:
				case TokenType.KeywordDouble:
				case TokenType.KeywordGroove:
				case TokenType.KeywordRidge:
				case TokenType.KeywordInset:
				case TokenType.KeywordOutset:
					// Style entries are added in top, left, right, bottom order, unlike the top,
					// right, bottom, left order of the color and width cases.
					values.Add(new BorderTopValue(Token, new CssToken[] { token }));
					values.Add(new BorderLeftValue(Token, new CssToken[] { token }));
					values.Add(new BorderRightValue(Token, new CssToken[] { token }));
					values.Add(new BorderBottomValue(Token, new CssToken[] { token }));
					break;
				// Any other token type, such as a percentage, aborts the expansion with an error
				// naming that token.
				default:
					throw new CssParseException(token);
			}
		}
		return values;
	}

	protected override AnimationValueList GetInitialProperties()
	{
		// The defaults come in three groups (widths, colors, styles) rather than grouped by side.
		AnimationValueList values = new AnimationValueList();
		values.Add(BorderTopWidth.CreateDefault());
		values.Add(BorderBottomWidth.CreateDefault());
		values.Add(BorderLeftWidth.CreateDefault());
		values.Add(BorderRightWidth.CreateDefault());
		values.Add(BorderTopColor.CreateDefault());
		values.Add(BorderBottomColor.CreateDefault());
		values.Add(BorderLeftColorProperty.CreateDefault());
		values.Add(BorderRightColor.CreateDefault());
		values.Add(BorderTopValue.CreateDefault());
		values.Add(BorderRightValue.CreateDefault());
		values.Add(BorderBottomValue.CreateDefault());
		values.Add(BorderLeftValue.CreateDefault());
		return values;
	}

	protected override PropertyBase<CssValue> CreateInstance()
	{
		// Uses the private parameterless constructor, so no property type or tokens are set on the
		// returned instance.
		return new BorderShorthand();
	}
}
