/*
 * Models margin-right as a MarginValue tagged PropertyType.MarginRight, defaulting to
 * MarginValue.oln(); with no Parse override here, token values go through the inherited Parse.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

	internal class MarginRightProperty : PropertyBase2<MarginValue>
	{
		internal MarginRightProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.MarginRight, token, values)
		{
		}

		internal MarginRightProperty(MarginValue value)
			: base(PropertyType.MarginRight, value)
		{
		}

		private MarginRightProperty()
		{
		}

		protected override PropertyBase2<MarginValue> CreateEmpty()
		{
			return new MarginRightProperty();
		}

		public static MarginRightProperty CreateDefault()
		{
			return new MarginRightProperty(MarginValue.oln());
		}
	}
