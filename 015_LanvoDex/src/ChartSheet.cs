/*
 * Groups four style parts, and each one is created empty on the first read of its property, so
 * callers never get null. Resolve hands a layout to the quaternary resolver and Convert hands it
 * to the secondary span node. Reading either property there builds that part if nothing was
 * assigned.
 */
using System;

internal class ChartSheet
{
    private FillStyle primary;
    private SpanNode secondary;
    private FontReference tertiary;
    private IndexedResolver quaternary;

    public FillStyle Primary
    {
        get
        {
            if (primary == null)
            {
                primary = new FillStyle();
            }
            return primary;
        }
        set
        {
            primary = value;
        }
    }

    public SpanNode Secondary
    {
        get
        {
            if (secondary == null)
            {
                secondary = new SpanNode();
            }
            return secondary;
        }
        set
        {
            secondary = value;
        }
    }

    public FontReference Tertiary
    {
        get
        {
            if (tertiary == null)
            {
                tertiary = new FontReference();
            }
            return tertiary;
        }
        set
        {
            tertiary = value;
        }
    }

    public IndexedResolver Quaternary
    {
        get
        {
            if (quaternary == null)
            {
                quaternary = new IndexedResolver();
            }
            return quaternary;
        }
        set
        {
            quaternary = value;
        }
    }

    /// <summary>
    /// If Quaternary has not been assigned, this resolves against a new default IndexedResolver,
    /// which the sheet then keeps.
    /// </summary>
    internal ActionValue Resolve(ChartElementLayout layout)
    {
        return Quaternary.ResolveTarget(layout);
    }

    internal EffectBase Convert(ChartElementLayout layout)
    {
        return Secondary.Build(layout);
    }
}
