/*
 * Models outline-width as a BorderWidthValue tagged PropertyType.OutlineWidth, with token parsing
 * inherited; CreateDefault builds a new BorderWidth.Medium value paired with CssToken.yjs() as its
 * token.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

	internal class OutlineWidthProperty : PropertyBase2<BorderWidthValue>
	{
		internal OutlineWidthProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.OutlineWidth, token, values)
		{
		}

		internal OutlineWidthProperty(BorderWidthValue value)
			: base(PropertyType.OutlineWidth, value)
		{
		}

		private OutlineWidthProperty()
		{
		}

		protected override PropertyBase2<BorderWidthValue> CreateEmpty()
		{
			return new OutlineWidthProperty();
		}

		public static OutlineWidthProperty CreateDefault()
		{
			return new OutlineWidthProperty(new BorderWidthValue(CssToken.yjs(), BorderWidth.Medium));
		}
	}
