/// <summary>
/// Models the FitPosition property with a CssTermList value, built from a token and its value
/// tokens or from a ready list, and gives the base class hooks to parse tokens and make blank
/// instances.
/// </summary>
internal class FitPositionProperty : CssPropertyBase<CssTermList> {
	internal FitPositionProperty(CssToken2 token, System.Collections.Generic.IList<CssToken2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FitPosition, token, values) {
	}
	internal FitPositionProperty(CssTermList value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FitPosition, value) {
	}
	private FitPositionProperty() {
	}
	internal override CssTermList CreateFromList(System.Collections.Generic.IList<CssToken2> values) {
		// Parsed tokens become the value by passing the whole list to the CssTermList constructor.
		return new CssTermList(values);
	}
	protected override CssPropertyBase<CssTermList> CreateEmpty() {
		// The private parameterless constructor sets no property type, token or value here.
		return new FitPositionProperty();
	}
	public static FitPositionProperty CreateInitial() {
		// The initial value is whatever CssTermList.zeh returns.
		return new FitPositionProperty(CssTermList.zeh());
	}
}
