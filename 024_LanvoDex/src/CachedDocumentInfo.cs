/*
 * Holds text and layout values that callers set, and derives page-dependent values on first read
 * from the FontDataStream's current page. Bounds, metrics and timeout each use a check, then a
 * lock, then a second check, so the value is built only once. When the stream is a PageCacheStore,
 * fixed defaults are used and the page is never read. Lam and Lak are read once from GetFontInfo
 * and kept. ResolveValue looks up a glyph width only when the base class has no nonzero default.
 * Each setter overwrites the value directly, so a value set before the first read replaces the
 * derived one.
 */
using LanvoDex;

internal class CachedDocumentInfo : SettingsBase, IMeasurementSource
{
    private FontDataStream provider;
    private uint timeout;
    private Rectangle2 bounds;
    private GlyphTransform metrics;
    private object syncRoot;
    private object cacheLock;
    private string caption;
    private string subject;
    private string keywords;
    private double width;
    private double height;
    private double margin;
    private double scale;
    private double offset;
    private double cachedLam;
    private double cachedLak;
    private double factor;
    private double ratio;

    public CachedDocumentInfo(FontDataStream dataStream)
    {
        syncRoot = new object();
        cacheLock = new object();
        // double.MinValue marks "not yet read". If GetFontInfo itself returns double.MinValue, the
        // value is fetched again on every call.
        cachedLam = double.MinValue;
        cachedLak = double.MinValue;
        provider = dataStream;
    }

    public string GetCaption()
    {
        return caption;
    }

    public void SetCaption(string value)
    {
        caption = value;
    }

    public string GetSubject()
    {
        return subject;
    }

    public void SetSubject(string value)
    {
        subject = value;
    }

    public string GetKeywords()
    {
        return keywords;
    }

    public void SetKeywords(string value)
    {
        keywords = value;
    }

    public double GetWidth()
    {
        return width;
    }

    public void SetWidth(double value)
    {
        width = value;
    }

    public double GetHeight()
    {
        return height;
    }

    public void SetHeight(double value)
    {
        height = value;
    }

    public double GetMargin()
    {
        return margin;
    }

    public void SetMargin(double value)
    {
        margin = value;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public double GetOffset()
    {
        return offset;
    }

    public void SetOffset(double value)
    {
        offset = value;
    }

    public override double GetLam()
    {
        // No lock is taken here, unlike bounds and metrics, so two threads may both call
        // GetFontInfo on first use.
        if (cachedLam == double.MinValue)
        {
            cachedLam = GetFontInfo().lam;
        }
        return cachedLam;
    }

    public override double GetLak()
    {
        if (cachedLak == double.MinValue)
        {
            cachedLak = GetFontInfo().lak;
        }
        return cachedLak;
    }

    public double GetFactor()
    {
        return factor;
    }

    public void SetFactor(double value)
    {
        factor = value;
    }

    public double GetRatio()
    {
        return ratio;
    }

    public void SetRatio(double value)
    {
        ratio = value;
    }

    public override Rectangle2 GetBounds()
    {
        // The outer check skips the lock once bounds is set. The inner check stops a thread that
        // waited on the lock from building bounds a second time.
        if (bounds == null)
        {
            lock (syncRoot)
            {
                if (bounds == null)
                {
                    if (provider is PageCacheStore)
                    {
                        bounds = new Rectangle2();
                    }
                    else
                    {
                        // The four box values are passed to the Rectangle2 constructor in index
                        // order 0 to 3, and each one comes from a separate GetCurrentPage call.
                        bounds = new Rectangle2(provider.GetCurrentPage().GetBoxInfo().GetBox()[0], provider.GetCurrentPage().GetBoxInfo().GetBox()[1], provider.GetCurrentPage().GetBoxInfo().GetBox()[2], provider.GetCurrentPage().GetBoxInfo().GetBox()[3]);
                    }
                }
            }
        }
        return bounds;
    }

    public override void SetBounds(Rectangle2 value)
    {
        bounds = value;
    }

    public override GlyphTransform GetMetrics()
    {
        if (metrics == null)
        {
            // This uses cacheLock rather than syncRoot, so building metrics does not wait on
            // bounds or timeout.
            lock (cacheLock)
            {
                if (metrics == null)
                {
                    if (provider is PageCacheStore)
                    {
                        metrics = new GlyphTransform();
                    }
                    else
                    {
                        metrics = new GlyphTransform(provider.GetCurrentPage().GetTransformInfo().GetMatrix());
                    }
                }
            }
        }
        return metrics;
    }

    public override void SetMetrics(GlyphTransform value)
    {
        metrics = value;
    }

    public override uint GetTimeout()
    {
        // Zero means "not computed", so SetTimeout(0) makes the next read derive the value again.
        if (timeout == 0u)
        {
            lock (syncRoot)
            {
                if (timeout == 0u)
                {
                    if (provider is PageCacheStore)
                    {
                        timeout = 1000u;
                    }
                    else
                    {
                        // The value is the reciprocal of matrix element 0, truncated by the uint
                        // cast. For example, 0.001 gives 1000, and 0.003 gives 333.33, which
                        // becomes 333.
                        timeout = (uint)(1.0 / provider.GetCurrentPage().GetTransformInfo().GetMatrix()[0]);
                    }
                }
            }
        }
        return timeout;
    }

    public override void SetTimeout(uint value)
    {
        timeout = value;
    }

    public override int GetIdentityHash(Identity other)
    {
        FontResourceKeys keys = other as FontResourceKeys;
        // For a FontResourceKeys, the hash comes from its key, so two instances with equal keys
        // hash alike. Any other Identity uses its own hash.
        if (Identity.IsNotEqualTo(keys, null))
        {
            return keys.GetKey().GetHashCode();
        }
        return other.GetHashCode();
    }

    public override double ResolveValue(Identity other)
    {
        // A nonzero base default always wins. From here on, value is 0.0, which is what a
        // PageCacheStore or a missing glyph returns.
        double value = base.GetDefaultValue(other);
        if (value != 0.0)
        {
            return value;
        }
        if (provider is PageCacheStore)
        {
            return value;
        }
        Glyph glyph = provider.GetGlyph(other);
        if (glyph == null)
        {
            return value;
        }
        return glyph.GetWidth();
    }
}
