/*
 * Defines the border-top-width property, which holds a single BorderWidthValue built either from
 * parsed tokens or from a ready value. CreateDefault gives a medium width, and CreateInstance
 * returns a blank instance made by the private constructor.
 */
using System.Collections;
using Spire;

internal class BorderTopWidthProperty:PropertyBase2<BorderWidthValue> {
#region constructors
	internal BorderTopWidthProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens):base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, token, tokens) {}
	internal BorderTopWidthProperty(BorderWidthValue value):base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, value) {}
	private BorderTopWidthProperty() { }
#endregion

#region methods
	protected sealed override PropertyBase2<BorderWidthValue> CreateInstance() {
		return new BorderTopWidthProperty();
	}
	public static BorderTopWidthProperty CreateDefault() {
		return new BorderTopWidthProperty(BorderWidthValue.CreateMedium());
	}
#endregion
}
