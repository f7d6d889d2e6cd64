internal partial class PatternCollection : PaintBase, IPaintable
{
    public PatternCollection()
    {
    }

    public PatternCollection(IBrush A_0)
    {
        source = A_0;
    }

    /// <summary>
    /// The source is created as a DefaultBrush on first read, so this getter never returns null,
    /// even after a null has been set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public IBrush Source()
    {
        if (source == null)
        {
            source = new DefaultBrush();
        }
        return source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Source(IBrush A_0)
    {
        source = A_0;
    }

    public override ShaderBase CreateShader(PaintArgs A_0)
    {
        // The shader wraps exactly the style that CreateBrush builds from the source, bounds and
        // transform.
        LineStyles a = CreateBrush(A_0);
        return new ShaderWrapper(a);
    }

    public override void SetBrush(IBrush A_0)
    {
        Source().Assign(A_0);
    }

    public override PaintBase Clone()
    {
        // The copy gets its source from Source().Clone(), so a missing source is defaulted before
        // it is cloned.
        PatternCollection a = new PatternCollection();
        a.Source(Source().Clone());
        return (a);
    }

    public override LineStyles CreateBrush(PaintArgs A_0)
    {
        return Source().CreateStyle(A_0.GetBounds(), A_0.GetTransform());
    }
}
