/// <summary>
/// Builds a colour from a hue angle, a saturation and a lightness, with saturation and lightness
/// starting at zero. Evaluate divides the hue's degrees by 360 before building the HslColor, so 180
/// degrees becomes 0.5, and then converts the result to ARGB. Clone gives a new node the same three
/// values and copies the base state through CopyTo.
/// </summary>
internal class HslColorNode : ChainBase
{
    private AngleValue hue;
    private ScalarValue lightness;
    private ScalarValue saturation;

    public HslColorNode()
    {
        this.hue = new AngleValue();
        this.lightness = new ScalarValue(0d);
        this.saturation = new ScalarValue(0d);
    }

    public ScalarValue Saturation
    {
        get { return this.saturation; }
        set { this.saturation = value; }
    }

    public ScalarValue Lightness
    {
        get { return this.lightness; }
        set { this.lightness = value; }
    }

    public AngleValue Hue
    {
        get { return this.hue; }
        set { this.hue = value; }
    }

    public override IChainLink Clone()
    {
        HslColorNode node = new HslColorNode();
        node.Saturation = this.Saturation;
        node.Lightness = this.Lightness;
        node.Hue = this.Hue;
        this.CopyTo((ChainBase) node);
        return node;
    }

    protected override ArgbColor Evaluate(EvaluationContext context)
    {
        HslColor color = new HslColor(this.Hue.Degrees() / 360d, this.Saturation.Value(), this.Lightness.Value());
        return color.ToArgb();
    }
}
