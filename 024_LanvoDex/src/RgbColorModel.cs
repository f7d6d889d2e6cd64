/*
 * Holds a color as three channel values and turns them into an 8-bit ARGB color by scaling each
 * value by 255 and rounding. A new model starts with all channels at 0, which is black. Clone
 * carries the three channels plus the base state into a fresh instance.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
internal partial class RgbColorModel : ColorModelBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public ColorChannel Red()
    {
        
        return this.red;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRed(ColorChannel A_0)
    {
        
        this.red = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorChannel Green()
    {
        
        return this.green;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetGreen(ColorChannel A_0)
    {
        
        this.green = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorChannel Blue()
    {
        
        return this.blue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBlue(ColorChannel A_0)
    {
        
        this.blue = A_0;
    }

    protected override ArgbColor ToColor(RenderContext A_0)
    {
        
        // A channel value of 1.0 gives 255, and 0.2 gives Round(51.0) = 51. The three-argument
        // constructor below takes no alpha.
        int num = MathHelper.Round(this.Red().Value() * 255.0);
        int num2 = MathHelper.Round(this.Green().Value() * 255.0);
        int num3 = MathHelper.Round(this.Blue().Value() * 255.0);
        return new ArgbColor(num, num2, num3);
    }

    public override ColorSource Clone()
    {
        
        RgbColorModel clone = new RgbColorModel();
        clone.SetRed(this.Red());
        clone.SetGreen(this.Green());
        clone.SetBlue(this.Blue());
        // Without this step the copy would lose whatever the base class stores beyond the three
        // channels.
        base.CopyBaseTo(clone);
        return clone;
    }

    public RgbColorModel()
    {
        
        this.blue = new ColorChannel(0.0);
        this.green = new ColorChannel(0.0);
        this.red = new ColorChannel(0.0);
    }
}
