/*
 * Models text-emphasis-position as a TextEmphasisPair tagged PropertyType.TextEmphasisPosition;
 * Parse needs exactly two tokens, and the private value constructor leaves CreateDefault as the
 * outside route to a preset value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

	internal class TextEmphasisPositionProperty : PropertyBase2<TextEmphasisPair>
	{
		internal TextEmphasisPositionProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.TextEmphasisPosition, token, values)
		{
		}

		private TextEmphasisPositionProperty(TextEmphasisPair value)
			: base(PropertyType.TextEmphasisPosition, value)
		{
		}

		private TextEmphasisPositionProperty()
		{
		}

		/// <summary>
		/// Any count other than two throws CssParseException from izg(); the two tokens keep their
		/// order in the pair.
		/// </summary>
		internal override TextEmphasisPair Parse(IList<CssToken> values)
		{
			return values.Count != 2
				? throw new CssParseException(izg())
				: new TextEmphasisPair(values[0], values[1]);
		}

		protected override PropertyBase2<TextEmphasisPair> CreateEmpty()
		{
			return new TextEmphasisPositionProperty();
		}

		internal static TextEmphasisPositionProperty CreateDefault()
		{
			return new TextEmphasisPositionProperty(TextEmphasisPair.CreateDefault());
		}
	}
