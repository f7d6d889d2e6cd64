/// <summary>
/// Holds the TargetName property over CssTargetName. It can be built from a name with component
/// values, from a ready value, or through CreateDefault using CssTargetName.sto().
/// </summary>
internal class StringTarget : CssProperty<CssTargetName> {
	internal StringTarget(ComponentValue2 name, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetName, name, values) {
	}

	internal StringTarget(CssTargetName value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetName, value) {
	}

	private StringTarget() {
	}

	internal override CssTargetName __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> values)
        {
            // No count or type check is made here; the values and ilz() go straight to a
            // CssTokenReader, and aaow()'s result is wrapped.
            CssTokenReader reader = new CssTokenReader(ilz(), values);
            return new CssTargetName(reader.aaow());
        }	

	protected override CssProperty<CssTargetName> __n5feceb66ffc86f38d952786c()
        {
            return new StringTarget();
        }	

	[System.Runtime.CompilerServices.SpecialName]
    public static StringTarget CreateDefault()
        {
            return new StringTarget(CssTargetName.sto());
        }
}
