using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

abstract class CssStructValue<T0> : CssPropertyValue<StructValue<T0>>
        where T0 : struct
    {

        internal CssStructValue(LanvoDex.General.Paper.Css.Model.PropertyType type, Token location, IList<Token> expression)
            : base(type, location, expression)
        { }

        internal CssStructValue(LanvoDex.General.Paper.Css.Model.PropertyType type, StructValue<T0> value)
            : base(type, value)
        { }

        internal CssStructValue(LanvoDex.General.Paper.Css.Model.PropertyType type, T0 value)
            : this(type, new StructValue<T0>(Token.CreateEmpty(), value))
		{ }
		

		protected CssStructValue()
		{ }
	}
