/*
 * Per-pixel color effects: red scaled by a parameter, gray from a weighted channel sum, and one
 * with no color logic; clones return fresh default instances.
 */
using LanvoDex;
using LanvoDex.Graphics;
using System.Data;
using System.Windows.Forms;

internal class BrightnessFilter : ColorFilter
{
    override public ArgbColor Apply(ArgbColor color)
    {
        // Only red changes; e.g. red 100 with value 1.5 gives 150 before Clamp.
        return new ArgbColor(color.Alpha(), ColorMath.Clamp(color.Red() * GetParameter().GetValue()), color.Green(), color.Blue());
    }
    override protected ColorFilter Clone()
    {
        return new BrightnessFilter();
    }

} 

internal class PassThroughEffect : ImageEffect
{
    override public EffectMetadata Duplicate()
    {
        return new PassThroughEffect();
    }

} 

internal class GrayscaleFilter : ImageEffect
{
    override public ArgbColor Apply(ArgbColor color)
    {
        // Weights sum to 1, so gray stays within the input range; the int cast truncates.
        double num = 0.299 * color.Red() + 0.587 * color.Green() + 0.114 * color.Blue();
        return new ArgbColor( color.Alpha()
                             ,(int)num
                             ,(int)num
                             ,(int)num);
    }

    override public EffectMetadata Duplicate()
    {
        return new GrayscaleFilter();
    }

} 
