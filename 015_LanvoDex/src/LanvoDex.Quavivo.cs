/*
 * Wraps an inner CompactFont, set through SetInner, and forwards names, style, alias, primary
 * handle and options to it. Glyph creation is limited to keys the GlyphSubset contains, so
 * inherited MeasureWidth skips glyphs outside the subset. Usage listener callbacks keep the
 * UsageTracker in step, each bracketing its change with BeginUpdate and EndUpdate in try/finally.
 * KeyName turns keys into the glyph names the tracker stores.
 */
using System;

internal partial class SubsetFont : CompactFont, IUsageResetListener, IUsageRemoveListener, IUsageAddListener, ISubsetFont
{
    public override string FamilyName()
    {
        return this.inner.FamilyName();
    }

    public override string FontName()
    {
        return this.inner.FontName();
    }

    public override LanvoDex.General.Paper.Font.Common.FontStyle Style()
    {
        return this.inner.Style();
    }

    public override string Alias()
    {
        return this.inner.Alias();
    }

    public override FontHandle Primary()
    {
        return this.inner.Primary();
    }

    public override FontOptions Options()
    {
        return this.inner.Options();
    }

    public GlyphSubset Subset()
    {
        return this.subset;
    }

    internal UsageTracker Usage()
    {
        return this.usage;
    }

    public virtual IFont Inner()
    {
        return this.LoadInner();
    }

    /// <summary>
    /// Keys outside the subset return null instead of building a run.
    /// </summary>
    public override GlyphRun CreateGlyphRun(FontKey key)
    {
        if (this.Subset().Contains(key))
        {
            return base.CreateGlyphRun(key);
        }
        return null;
    }

    protected void SetInner(CompactFont font)
    {
        this.inner = font;
        this.innerLoaded = true;
    }

    public void OnCleared(object sender)
    {
        try
        {
            this.usage.BeginUpdate();
            this.usage.Clear();
        }
        finally
        {
            // EndUpdate sits in finally, so an exception in Clear still closes the update.
            this.usage.EndUpdate();
        }
    }

    public void OnAdded(object sender, FontKeyEventArgs e)
    {
        try
        {
            this.usage.BeginUpdate();
            this.usage.Add(this.KeyName(e.Key));
        }
        finally
        {
            this.usage.EndUpdate();
        }
    }

    public void OnRemoved(object sender, FontKeyEventArgs e)
    {
        try
        {
            this.usage.BeginUpdate();
            this.usage.Remove(this.KeyName(e.Key));
        }
        finally
        {
            this.usage.EndUpdate();
        }
    }

    void IUsageRemoveListener.OnRemoved(object sender, FontKeyEventArgs e)
    {
        this.OnRemoved(sender, e);
    }

    /// <summary>
    /// For an index key, the index is converted to a char and looked up in the inner options. The
    /// result is its name, or null when the lookup yields no FontRequest. A key of neither type,
    /// including null, maps to FontRequest.Default's name.
    /// </summary>
    internal string KeyName(FontKey key)
    {
        GlyphIndexKey indexKey = key as GlyphIndexKey;
        if (GlyphIndexKey.IsNotEqual(indexKey, null))
        {
            FontRequest mapped = this.Options().Lookup((char)indexKey.GetIndex()) as FontRequest;
            if (FontKey.IsNotEqual(mapped, null))
            {
                return mapped.GetName();
            }
            return null;
        }
        FontRequest request = key as FontRequest;
        if (!FontKey.IsNotEqual(request, null))
        {
            return FontRequest.Default.GetName();
        }
        return request.GetName();
    }
}
