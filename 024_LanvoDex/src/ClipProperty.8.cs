/*
 * Parses the clip property from its token list, where only the first token is inspected. That
 * token must be the auto keyword or a shape keyword whose inner tokens are read in sequence. Each
 * inner position accepts auto or a length, and the results are collected into one ClipValue, while
 * anything else raises ParseException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ClipProperty : CssProperty<ClipValue>
{
	internal ClipProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Clip, A_0, A_1) { }

	internal ClipProperty(ClipValue A_0)
		: base(LanvoDex.General.Paper.Css.Model.PropertyType.Clip, A_0) { }

	private ClipProperty() { }

	internal override ClipValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
	{
		// An empty token list holds no value, so it is rejected before index 0 is read.
		if (A_0.Count == 0)
			throw new ParseException(itb());

		CssToken current = A_0[0];
		// For auto, the same token is passed to all four setters and no shape parsing happens.
		if (current.wuv() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			ClipValue result = new ClipValue();
			result.akwd(current);
			result.akwg(current);
			result.akwf(current);
			result.akwe(current);
			return result;
		}
		if (current.wuv() != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordShape)
			throw new ParseException(itb());

		ClipValue clip = new ClipValue();
		// The shape token's contents are tokenized again in the Shape number mode, and the single
		// value2 slot is reused by every position below.
		TokenEnumerator enumerator = TokenReader.ipd(current.wus(), TokenReader.NumberType.Shape);
		CssValue value2;

		// Each block advances once and then stores the current token either as auto or, once
		// LengthValueParser accepts it, as the token plus its length. A rejected token is carried
		// in the ParseException so the error points at it.
		enumerator.MoveNext();
		if (enumerator.__n4e07408562bedb8b60ce05c1().wuv() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			clip.akwd(enumerator.__n4e07408562bedb8b60ce05c1());
		}
		else
		{
			if (!new LengthValueParser().__n5feceb66ffc86f38d952786c(enumerator.__n4e07408562bedb8b60ce05c1(), out value2))
			{
				throw new ParseException(enumerator.__n4e07408562bedb8b60ce05c1());
			}
			clip.akwd(enumerator.__n4e07408562bedb8b60ce05c1(), value2);
		}

		enumerator.MoveNext();
		if (enumerator.__n4e07408562bedb8b60ce05c1().wuv() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			clip.akwg(enumerator.__n4e07408562bedb8b60ce05c1());
		}
		else
		{
			if (!new LengthValueParser().__n5feceb66ffc86f38d952786c(enumerator.__n4e07408562bedb8b60ce05c1(), out value2))
			{
				throw new ParseException(enumerator.__n4e07408562bedb8b60ce05c1());
			}
			clip.akwe(enumerator.__n4e07408562bedb8b60ce05c1(), value2);
		}

		enumerator.MoveNext();
		if (enumerator.__n4e07408562bedb8b60ce05c1().wuv() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			clip.akwf(enumerator.__n4e07408562bedb8b60ce05c1());
		}
		else
		{
			if (!new LengthValueParser().__n5feceb66ffc86f38d952786c(enumerator.__n4e07408562bedb8b60ce05c1(), out value2))
			{
				throw new ParseException(enumerator.__n4e07408562bedb8b60ce05c1());
			}
			clip.akwf(enumerator.__n4e07408562bedb8b60ce05c1(), value2);
		}

		enumerator.MoveNext();
		if (enumerator.__n4e07408562bedb8b60ce05c1().wuv() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
		{
			clip.akwe(enumerator.__n4e07408562bedb8b60ce05c1());
		}
		else
		{
			if (!new LengthValueParser().__n5feceb66ffc86f38d952786c(enumerator.__n4e07408562bedb8b60ce05c1(), out value2))
			{
				throw new ParseException(enumerator.__n4e07408562bedb8b60ce05c1());
			}
			clip.akwg(enumerator.__n4e07408562bedb8b60ce05c1(), value2);
		}

		return clip;
	}

	/// <summary>
	/// Gives the base class an empty instance from the private constructor.
	/// </summary>
	protected override CssProperty<ClipValue> CreateParser()
	{
		return new ClipProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ClipProperty CreateDefault()
	{
		// The default wraps the value returned by the static ClipValue.akwf() factory.
		return new ClipProperty(ClipValue.akwf());
	}
}
