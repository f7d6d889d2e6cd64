/// <summary>
/// Holds a hue, a saturation and a lightness value and turns them into a color on request. ToColor
/// scales the hue into a fraction of a full turn and passes it, with the other two values, to a
/// Cursor that produces the color. Saturation and lightness start at zero.
/// </summary>
internal class ColorModel2 : ActionItem {
    private NumberValue hue;
    private TextValue lightness;
    private TextValue saturation;
    [System.Runtime.CompilerServices.SpecialName]
    public TextValue Saturation() {
        return saturation;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Saturation(TextValue value) {
        saturation = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public TextValue Lightness() {
        return lightness;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Lightness(TextValue value) {
        lightness = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public NumberValue Hue() {
        return hue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Hue(NumberValue value) {
        hue = value;
    }
    public override IItemList Clone() {
        ColorModel2 copy = new ColorModel2();
        // The copy gets the same value objects, not clones of them, before the base helper is run
        // on it.
        copy.Saturation(Saturation());
        copy.Lightness(Lightness());
        copy.Hue(Hue());
        __n3fdba35f04dc8c462986c992((ActionItem)copy);
        return copy;
    }
    protected override ColorValue ToColor(ChartHost host) {
        // The hue is divided by 360, so 180 becomes 0.5 and 90 becomes 0.25.
        Cursor color = new Cursor(Hue().aods() / 360d, Saturation().qzd(), Lightness().qzd());
        return color.aizk();
    }
    public ColorModel2() {
        hue = new NumberValue();
        lightness = new TextValue(0d);
        saturation = new TextValue(0d);
    }
}
