/*
 * Models bookmark-level as a LengthValue2 tagged PropertyType.BookmarkLevel, with Parse reading
 * the value tokens and CreateDefault supplying LengthValue2.jaz().
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

	internal class BookmarkLevelProperty : PropertyBase2<LengthValue2>
	{
		internal BookmarkLevelProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.BookmarkLevel, token, values)
		{
		}

		internal BookmarkLevelProperty(LengthValue2 value)
			: base(PropertyType.BookmarkLevel, value)
		{
		}

		private BookmarkLevelProperty()
		{
		}

		/// <summary>
		/// Builds the value from one addn() call on a ValueReader over the tokens; this method
		/// reads nothing else from them.
		/// </summary>
		internal override LengthValue2 Parse(IList<CssToken> values)
		{
			ValueReader reader = new ValueReader(izg(), values);
			return new LengthValue2(reader.addn());
		}

		protected override PropertyBase2<LengthValue2> CreateEmpty()
		{
			return new BookmarkLevelProperty();
		}

		public static BookmarkLevelProperty CreateDefault()
		{
			return new BookmarkLevelProperty(LengthValue2.jaz());
		}
	}
