/// <summary>
/// Holds the outline-color property as a ColorValue2, made from parsed tokens or a given color;
/// CreateDefault wraps ComponentValue2.ylc() in a new ColorValue2, and CreateParser returns a blank
/// instance.
/// </summary>
internal class OutlineColorValue : PropertyBase<ColorValue2>
{
    internal OutlineColorValue(ComponentValue2 A_0, System.Collections.Generic.IList<ComponentValue2> A_1) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineColor, A_0, A_1) {
    }

    internal OutlineColorValue(ColorValue2 A_0) : 
            base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineColor, A_0) {
    }

    private OutlineColorValue() {
    }

    protected override PropertyBase<ColorValue2> CreateParser() {
        return new OutlineColorValue();
    }

    public static OutlineColorValue CreateDefault() {
        return new OutlineColorValue(new ColorValue2(ComponentValue2.ylc()));
    }
}
