/*
 * Models nav-left as a TargetSelector tagged PropertyType.NavLeft; Parse builds the selector from
 * the value tokens, and because the value constructor is private, CreateDefault is the only
 * outside route to an instance built from a ready value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

	internal class NavLeftProperty : PropertyBase2<TargetSelector>
	{
		internal NavLeftProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.NavLeft, token, values)
		{
		}

		private NavLeftProperty(TargetSelector value)
			: base(PropertyType.NavLeft, value)
		{
		}

		private NavLeftProperty()
		{
		}

		internal override TargetSelector Parse(IList<CssToken> values)
		{
			ValueReader reader = new ValueReader(izg(), values);
			return new TargetSelector(reader.addn());
		}

		protected override PropertyBase2<TargetSelector> CreateEmpty()
		{
			return new NavLeftProperty();
		}

		internal static NavLeftProperty CreateDefault()
		{
			return new NavLeftProperty(TargetSelector.CreateAuto());
		}
	}
