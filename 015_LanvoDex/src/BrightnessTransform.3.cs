/*
 * Adjusts red, green and blue by the parameter value and keeps alpha; each channel goes through
 * MathUtil2.ToUnit, is blended, and comes back through MathUtil2.FromUnit.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using System;
using System.Drawing.Drawing2D;

internal class BrightnessTransform : ColorEffectBase
{
    public BrightnessTransform()
    {
    }

    public BrightnessTransform(ColorSpec parameter)
    {
        base.Parameter(parameter);
    }

    public override ArgbColor Transform(ArgbColor color)
    {
        Int32 red = this.AdjustComponent(color.Red);
        Int32 green = this.AdjustComponent(color.Green);
        Int32 blue = this.AdjustComponent(color.Blue);
        return new ArgbColor(color.Alpha, red, green, blue);
    }

    /// <summary>
    /// A positive parameter b computes value*b + (1-b), so b=0.25 turns 0.4 into 0.85; zero or
    /// negative b scales by 1+b, so b=-0.25 turns 0.4 into 0.3.
    /// </summary>
    private Int32 AdjustComponent(Int32 component)
    {
        Double value = MathUtil2.ToUnit(component);
        Double brightness = this.Parameter().Value();
        if (brightness > 0.0)
        {
            value = value * brightness + (1.0 - brightness);
        }
        else
        {
            value *= 1.0 + brightness;
        }
        return MathUtil2.FromUnit(value);
    }

    protected override ColorEffectBase CreateEmpty()
    {
        return new BrightnessTransform();
    }
}
