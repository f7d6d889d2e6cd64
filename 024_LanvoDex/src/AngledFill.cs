/*
 * AngledFill is a ColorNode that keeps a FillPaint and two Measures and turns them into one solid
 * Color when asked for a brush. The three fields start as a fresh FillPaint and zero Measures.
 * Clone and CreateBrush only read them through the accessors.
 */
using System;

internal class AngledFill : ColorNode
{
    private FillPaint paint;
    private Measure start;
    private Measure end;

    [System.Runtime.CompilerServices.SpecialName]
    public Measure GetEnd()
    {
        return this.end;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEnd(Measure value)
    {
        this.end = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Measure GetStart()
    {
        return this.start;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetStart(Measure value)
    {
        this.start = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public FillPaint GetPaint()
    {
        return this.paint;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPaint(FillPaint value)
    {
        this.paint = value;
    }
    public override Brush Clone()
    {
        // The copy gets the same Measure and FillPaint objects, because the setters only assign
        // references. CopyTo is then called with the copy.
        AngledFill copy = new AngledFill();
        copy.SetEnd(this.GetEnd());
        copy.SetStart(this.GetStart());
        copy.SetPaint(this.GetPaint());
        this.CopyTo((ColorNode)copy);
        return copy;
    }
    protected override Color CreateBrush(RenderContext context)
    {
        // The paint angle in degrees is scaled to the 0–1 range before it goes to HslColor, so an
        // angle of 180 gives 0.5. The end and start values follow in that order.
        return new HslColor(this.GetPaint().GetAngle() / 360.0, this.GetEnd().GetValue(), this.GetStart().GetValue()).ToColor();
    }
    public AngledFill()
    {
        this.paint = new FillPaint();
        this.start = new Measure(0.0);
        this.end = new Measure(0.0);
    }
}
