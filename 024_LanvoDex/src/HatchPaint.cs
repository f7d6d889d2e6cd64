internal partial class HatchPaint : PaintBase, IPaintable
{
    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Drawing2D.HatchStyle HatchStyle()
    {
        return hatchStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void HatchStyle(System.Drawing.Drawing2D.HatchStyle A_0)
    {
        hatchStyle = A_0;
    }

    /// <summary>
    /// Both brush getters create a DefaultBrush on first read, so they never return null, even
    /// after a null has been set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IBrush ForeBrush()
    {
        if (foreBrush == null)
        {
            foreBrush = new DefaultBrush();
        }
        return foreBrush;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ForeBrush(IBrush A_0)
    {
        foreBrush = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IBrush BackBrush()
    {
        if (backBrush == null)
        {
            backBrush = new DefaultBrush();
        }
        return backBrush;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void BackBrush(IBrush A_0)
    {
        backBrush = A_0;
    }

    /// <summary>
    /// Builds the back style first and the fore style second, both from the same bounds and
    /// transform. It then combines them with the hatch style into one shader.
    /// </summary>
    public override ShaderBase CreateShader(PaintArgs A_0)
    {
        LineStyles a = CreateBackStyle(A_0);
        LineStyles b = CreateForeStyle(A_0);
        CompositeShader c = new CompositeShader(HatchStyle(), a, b);
        return (c);
    }

    private LineStyles CreateBackStyle(PaintArgs A_0)
    {
        return BackBrush().CreateStyle(A_0.GetBounds(), A_0.GetTransform());
    }

    private LineStyles CreateForeStyle(PaintArgs A_0)
    {
        return ForeBrush().CreateStyle(A_0.GetBounds(), A_0.GetTransform());
    }

    /// <summary>
    /// The one brush is assigned into both the back and the fore brush, and either getter first
    /// creates a default if that brush is missing.
    /// </summary>
    public override void SetBrush(IBrush A_0)
    {
        BackBrush().Assign(A_0);
        ForeBrush().Assign(A_0);
    }

    public override PaintBase Clone()
    {
        // The copy keeps the hatch style and gets the result of each brush's Clone() rather than
        // the same brush objects.
        HatchPaint a = new HatchPaint();
        a.HatchStyle(HatchStyle());
        a.ForeBrush(ForeBrush().Clone());
        a.BackBrush(BackBrush().Clone());
        return (a);
    }

    public override LineStyles CreateBrush(PaintArgs A_0)
    {
        // Only the back brush's style is returned here, and the fore brush plays no part.
        LineStyles a = CreateBackStyle(A_0);
        return (a);
    }
}
