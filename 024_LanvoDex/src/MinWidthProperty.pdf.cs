/*
 * Models min-width as a LengthValue2 tagged PropertyType.MinWidth, defaulting to
 * LengthValue2.jax(); it overrides no Parse, so token values go through the inherited one.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

	internal class MinWidthProperty : PropertyBase2<LengthValue2>
	{
		internal MinWidthProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.MinWidth, token, values)
		{
		}

		internal MinWidthProperty(LengthValue2 value)
			: base(PropertyType.MinWidth, value)
		{
		}

		private MinWidthProperty()
		{
		}

		protected override PropertyBase2<LengthValue2> CreateEmpty()
		{
			return new MinWidthProperty();
		}

		public static MinWidthProperty CreateDefault()
		{
			return new MinWidthProperty(LengthValue2.jax());
		}
	}
