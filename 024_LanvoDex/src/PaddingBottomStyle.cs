/*
 * Represents the padding-bottom CSS property, whose value is a CSS expression built from a token
 * list, from a given expression, or as a zero default.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

internal class PaddingBottomStyle : PropertyBase<CssExpression>
    {
    #region Internal Constructors
	internal PaddingBottomStyle(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base (PropertyType.PaddingBottom, A_0, A_1) { }
	internal PaddingBottomStyle(CssExpression A_0) : base   (PropertyType.PaddingBottom, A_0)           { }
	#endregion
	#region Private Constructor and Factories
		private PaddingBottomStyle()                           { }

		/// <summary>
		/// Supplies a blank instance of this exact type through the private parameterless
		/// constructor.
		/// </summary>
		protected override PropertyBase<CssExpression> CreateInstance()
		{
			return new PaddingBottomStyle();
		}

		/// <summary>Returns a new length 0 instance of the value type associated with the property.</summary>
		public static PaddingBottomStyle CreateDefault()
		{
			// The zero is unitless (Number).
			return new PaddingBottomStyle(new CssExpression(CssToken.Create(), new CssLength(0,CssUnitType.Number)));
		}
	#endregion
}
