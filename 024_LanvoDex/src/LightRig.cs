/// <summary>
/// Holds three Angle values, set and read through paired overloads. Each starts at Angle's default
/// until its setter is called, and nothing checks the values.
/// </summary>
internal class LightRig
{
    internal Angle FillStyle()
    {
        return this.fillStyle;
    }

    internal void FillStyle(Angle value)
    {
        this.fillStyle = value;
    }

    internal Angle LineStyle()
    {
        return this.lineStyle;
    }

    internal void LineStyle(Angle value)
    {
        this.lineStyle = value;
    }

    internal Angle EffectStyle()
    {
        return this.effectStyle;
    }

    internal void EffectStyle(Angle value)
    {
        this.effectStyle = value;
    }

    private Angle fillStyle;

    private Angle lineStyle;

    private Angle effectStyle;
}
