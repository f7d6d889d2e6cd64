/// <summary>
/// 色相
/// </summary>
class HueShiftEffect : ColorAdjustment
{
    private Angle hueShift;

    public Angle GetHueShift() { return this.hueShift; }
    public void SetHueShift(Angle A_0) { this.hueShift = A_0; }

    public override ArgbColor Apply(ArgbColor A_0)
    {
        HslColor lt = new HslColor(A_0);
        // Divides the shift in degrees by 360 to get a fraction of a full turn before adding it to
        // the HSL hue, so a 90-degree shift adds 0.25.
        lt.SetHue( lt.GetHue() + this.GetHueShift().GetValue() / 360.0 );
        // Keeps the input alpha and takes only the colour from the HSL result.
        return new ArgbColor(A_0.GetAlpha(), lt.ToColor());
    }

    public override ColorEffect Clone()
    {
        HueShiftEffect lt = new HueShiftEffect();
        lt.SetHueShift( this.GetHueShift() );
        return lt;
    }

    public HueShiftEffect()
    {
        // Starts with a new Angle so Apply has one before any SetHueShift call.
        this.hueShift = new Angle();
    }
}
