/// <summary>
/// Holds the box-shadow property, building its BoxShadowValue from a list of component values or
/// wrapping one given directly. Empty input is rejected, and a default comes from
/// BoxShadowValue.qxn().
/// </summary>
internal class BoxShadowProperty : CssProperty<BoxShadowValue> {
    internal BoxShadowProperty(ComponentValue2 A_0, System.Collections.Generic.IList<ComponentValue2>  A_1
    ):base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, A_0, A_1){
    }
    internal BoxShadowProperty(BoxShadowValue A_0):base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, A_0){
    }
    private BoxShadowProperty(){
    }
    internal override BoxShadowValue __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> A_0) {
        // An empty list throws before any BoxShadowValue is built.
        if (A_0.Count == 0) {
            throw new CssParseException(ilz());
        }

        return new BoxShadowValue(A_0);
    }

	/// <summary>
	/// Returns a bare instance built by the private parameterless constructor.
	/// </summary>
	protected override CssProperty<BoxShadowValue> __n5feceb66ffc86f38d952786c() {
        return new BoxShadowProperty();
    }
	
	[System.Runtime.CompilerServices.SpecialName]
    public static BoxShadowProperty CreateDefault (){
		return new BoxShadowProperty(BoxShadowValue.qxn());
    }
}
