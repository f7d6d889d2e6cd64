/*
 * Defines the bottom property, which holds a single LengthValueBase built either from parsed
 * tokens or from a ready value. CreateDefault wraps LengthValueBase.lmq(), and CreateInstance
 * returns a blank instance made by the private constructor.
 */
using System.Collections;
using Spire;

internal class BottomProperty:PropertyBase2<LengthValueBase> {
#region constructors
	internal BottomProperty(CssToken token, System.Collections.Generic.IList<CssToken> tokens):base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, token, tokens) {}
	internal BottomProperty(LengthValueBase value):base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, value) {}
	private BottomProperty() { }
#endregion

#region methods
	protected sealed override PropertyBase2<LengthValueBase> CreateInstance() {
		return new BottomProperty();
	}
	public static BottomProperty CreateDefault() {
		return new BottomProperty(LengthValueBase.lmq());
	}
#endregion
}
