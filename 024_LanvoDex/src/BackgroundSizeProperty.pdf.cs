/*
 * Models background-size as a BackgroundSizeValue tagged PropertyType.BackgroundSize; Parse turns
 * the value tokens into that value, and CreateDefault supplies BackgroundSizeValue.ojt().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

	internal class BackgroundSizeProperty : PropertyBase2<BackgroundSizeValue>
	{
		internal BackgroundSizeProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.BackgroundSize, token, values)
		{
		}

		internal BackgroundSizeProperty(BackgroundSizeValue value)
			: base(PropertyType.BackgroundSize, value)
		{
		}

		private BackgroundSizeProperty()
		{
		}

		/// <summary>
		/// An empty token list throws CssParseException built from izg(); any non-empty list,
		/// whatever its length, goes whole to the BackgroundSizeValue constructor.
		/// </summary>
		internal override BackgroundSizeValue Parse(IList<CssToken> values)
		{
			return values.Count == 0
				? throw new CssParseException(izg())
				: new BackgroundSizeValue(values);
		}

		protected override PropertyBase2<BackgroundSizeValue> CreateEmpty()
		{
			return new BackgroundSizeProperty();
		}

		public static BackgroundSizeProperty CreateDefault()
		{
			return new BackgroundSizeProperty(BackgroundSizeValue.ojt());
		}
	}
