/// <summary>
/// Holds the margin-bottom property as a LengthValue2, built from parsed tokens or directly from a
/// length; CreateDefault wraps LengthValue2.oms() and CreateParser returns a blank instance.
/// </summary>
internal class MarginBottomValue : PropertyBase<LengthValue2>
{
    internal MarginBottomValue(ComponentValue2 A_0, System.Collections.Generic.IList<ComponentValue2> A_1) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, A_0, A_1) {
    }

    internal MarginBottomValue(LengthValue2 A_0) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, A_0) {
    }

    private MarginBottomValue() {
    }

    protected override PropertyBase<LengthValue2> CreateParser() {
        return new MarginBottomValue();
    }

    public static MarginBottomValue CreateDefault() {
        return new MarginBottomValue(LengthValue2.oms());
    }
}
