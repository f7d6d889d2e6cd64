/*
 * Represents the word-spacing CSS property as a single CssLength value, built from parsed tokens
 * or from a given length, with CssLength.xga() as the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

namespace LanvoDex.General.Paper.Css.Property
{
	class WordSpacingProperty : CssPropertyBase<CssLength>
	{
		internal WordSpacingProperty(CssToken2 token, IList<CssToken2> tokens)
			: base(PropertyType.WordSpacing, token, tokens)
		{
		}

		internal WordSpacingProperty(CssLength value)
			: base(PropertyType.WordSpacing, value)
		{
		}

		WordSpacingProperty()
		{
		}

		/// <summary>
		/// Runs a CssValueParser over the tokens, calls adxq, hands the adxp result to jtm, then
		/// wraps adxo in a new CssLength, in that order.
		/// </summary>
		internal override CssLength CreateValue(IList<CssToken2> tokens)
		{
			CssValueParser lenthFactory = new CssValueParser(jtl(), tokens);
			lenthFactory.adxq();
			jtm(lenthFactory.adxp());
			return new CssLength(lenthFactory.adxo());
		}

		protected override CssPropertyBase<CssLength> CloneProperty()
		{
			// Uses the private parameterless constructor, so nothing is passed to the base.
			return new WordSpacingProperty();
		}

		public static WordSpacingProperty CreateDefault()
		{
			return new WordSpacingProperty(CssLength.xga());
		}
	}
}
