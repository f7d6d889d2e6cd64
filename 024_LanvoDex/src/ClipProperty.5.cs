/*
 * Turns a clip value's tokens into a ClipRect in one of two forms. A single auto keyword fills all
 * four sides. Otherwise a shape token's text is split again into four side tokens, read in the
 * order top, right, bottom, left. Each side takes auto or a number that NumberValueParser accepts;
 * anything else throws CssSyntaxException carrying that side's token. CreateEmpty gives a blank
 * instance, and DefaultClip gives one holding ClipRect.CreateDefault().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Abstraction of CSS Clip property.
/// </summary>
internal class ClipProperty : CssPropertyBase<ClipRect>
{
	#region Constructor

	internal ClipProperty(CssToken2 representative, IList<CssToken2> values)
		: base(PropertyType.Clip, representative, values)
	{

	}

	internal ClipProperty(ClipRect value)
		: base(PropertyType.Clip, value)
	{
	}

	/// <summary>
	/// Parameterless form used only by CreateEmpty.
	/// </summary>
	private ClipProperty()
	{
	}

	#endregion

	#region Overrides of CssPropertyBase<ClipRect>

	/// <summary>
	/// Method called to process this property.
	/// </summary>
	/// <param name="values">The tokens of the value.</param>
	/// <returns>The processed property value.</returns>
	/// <exception cref="CssSyntaxException">Thrown when the value is not valid.</exception>
	internal override ClipRect ParseValue(IList<CssToken2> values)
	{
		// With no tokens there is no first token to inspect, so the error is raised on the
		// representative token.
		if (values.Count == 0)
		{
			throw new CssSyntaxException(GetRepresentative());
		}

		CssToken2 first = values[0];
		// When the first token is auto, that same token is stored on every side and any later
		// tokens are never looked at.
		if (first.GetTokenType() == TokenType.KeywordAuto)
		{
			ClipRect autoRect = new ClipRect();
			autoRect.SetTop(first);
			autoRect.SetRight(first);
			autoRect.SetBottom(first);
			autoRect.SetLeft(first);
			return autoRect;
		}

		// Any first token that is neither auto nor a shape token is rejected here.
		if (first.GetTokenType() != TokenType.KeywordShape)
		{
			throw new CssSyntaxException(GetRepresentative());
		}

		ClipRect rect = new ClipRect();
		// The shape token's own text is tokenized again as a numeric sequence; the four sides are
		// then taken from it one after another.
		TokenEnumerator sequence = CssTokenPatterns.CreateNumeric(first.GetText(), CssTokenPatterns.NumberType.Any);
		// Shared by all four side checks and read only after a successful match.
		CssLength3 unit;

		// The result of MoveNext is not checked; each side simply takes the current token after
		// one advance.
		sequence.MoveNext();
		CssToken2 top = sequence.GetCurrent();
		// For auto the side is set without a unit; a numeric token is stored together with its
		// parsed CssLength3.
		if (top.GetTokenType() == TokenType.KeywordAuto)
		{
			rect.SetTop(top);
		}
		else if (new NumberValueParser().IsMatched(top, out unit))
		{
			rect.SetTop(top, unit);
		}
		else
		{
			throw new CssSyntaxException(top);
		}

		sequence.MoveNext();
		CssToken2 right = sequence.GetCurrent();
		if (right.GetTokenType() == TokenType.KeywordAuto)
		{
			rect.SetRight(right);
		}
		else if (new NumberValueParser().IsMatched(right, out unit))
		{
			rect.SetRight(right, unit);
		}
		else
		{
			throw new CssSyntaxException(right);
		}

		sequence.MoveNext();
		CssToken2 bottom = sequence.GetCurrent();
		if (bottom.GetTokenType() == TokenType.KeywordAuto)
		{
			rect.SetBottom(bottom);
		}
		else if (new NumberValueParser().IsMatched(bottom, out unit))
		{
			rect.SetBottom(bottom, unit);
		}
		else
		{
			throw new CssSyntaxException(bottom);
		}

		sequence.MoveNext();
		CssToken2 left = sequence.GetCurrent();
		if (left.GetTokenType() == TokenType.KeywordAuto)
		{
			rect.SetLeft(left);
		}
		else if (new NumberValueParser().IsMatched(left, out unit))
		{
			rect.SetLeft(left, unit);
		}
		else
		{
			throw new CssSyntaxException(left);
		}

		return rect;
	}

	#endregion

	#region Overrides of CssPropertyBase<ClipRect>

	protected override CssPropertyBase<ClipRect> CreateEmpty()
	{
		return new ClipProperty();
	}
	#endregion

	#region Property
	/// <summary>
	/// Generate a default value of this property,
	/// </summary>
	public static ClipProperty DefaultClip()
	{
		return new ClipProperty(ClipRect.CreateDefault());
	}
	#endregion
}
