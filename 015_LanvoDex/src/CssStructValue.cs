/*
 * Adapts CssPropertyValue to properties whose value is a single struct wrapped in StructValue,
 * with parsing done by the registered converter for T0.
 */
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

        /// <summary>
        /// Wraps a bare struct in a StructValue with an empty source token.
        /// </summary>
        internal CssStructValue(LanvoDex.General.Paper.Css.Model.PropertyType type, T0 value)
            : this(type, new StructValue<T0>(Token.CreateEmpty(), value))
		{ }
		

		protected CssStructValue()
		{ }

		/// <summary>
		/// Only the first token is read, and an empty list fails at located[0] before the converter
		/// is reached.
		/// </summary>
		internal override StructValue<T0> ParseValue(IList<Token> located)
		{
			// A keyword that does not map onto T0 is rejected with the offending token.
			T0 value;
			if (!CssConverterRegistry.GetConverter<T0>().TryParse(located[0], out value))
			{
				throw new UnexpectedTokenException(located[0]);
			}
			return new StructValue<T0>(located[0], value);
		}
	}
