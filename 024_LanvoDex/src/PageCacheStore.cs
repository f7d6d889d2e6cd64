/*
 * Exposes a font-like view of a cache store: name, path and summary come from the
 * CachedDocumentInfo returned by Hinting(), status comes from the base Weight(), and metrics come
 * from a CollectionCountView built over this instance. Page and glyph lookups throw
 * ProcessingFailureException. Style is worked out from that same info's keywords and width.
 */
using System;
using LanvoDex;
using LanvoDex.General.Paper.Font.Common;

internal class PageCacheStore : FontDataStream, IFont
{
    // Fields
    private CollectionCountView countView;

    // Methods
    internal PageCacheStore(StoreOptions options) : base(options)
    {
        // The view is created once here, so GetMetrics hands back the same object on every call.
        this.countView = new CollectionCountView(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override PageHandle2 GetCurrentPage()
    {
        // This store never yields a page handle, and ReleasePage has nothing to release.
        throw new ProcessingFailureException(LanvoDex.Actions.PdfNamedAction.b("", 12));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void ReleasePage(PageHandle2 page)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override CacheStatus GetStatus()
    {
        return base.Weight();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetPageName()
    {
        // Name, path and summary each cast Hinting() to CachedDocumentInfo, so they throw
        // InvalidCastException if it returns another type.
        return ((CachedDocumentInfo)this.Hinting()).GetSubject();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetPagePath()
    {
        return ((CachedDocumentInfo)this.Hinting()).GetCaption();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string GetPageSummary()
    {
        return ((CachedDocumentInfo)this.Hinting()).GetKeywords();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual FontStyle Style()
    {
        return this.DetectStyle();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override IMetricsSource GetMetrics()
    {
        return this.countView;
    }

    public override Glyph FindPageByName(string name)
    {
        throw new ProcessingFailureException(LanvoDex.Actions.PdfNamedAction.b("", 4));
    }

    public override Glyph FindPageByKey(Identity key)
    {
        throw new ProcessingFailureException(LanvoDex.Actions.PdfNamedAction.b("", 13));
    }

    public override Identity[] GetPageKeys()
    {
        throw new ProcessingFailureException(LanvoDex.Actions.PdfNamedAction.b("", 7));
    }

    private FontStyle DetectStyle()
    {
        FontStyle style = default(FontStyle);
        string keywords = ((CachedDocumentInfo)this.Hinting()).GetKeywords();
        double width = ((CachedDocumentInfo)this.Hinting()).GetWidth();
        // With null keywords both checks are skipped, so even a nonzero width gives Regular.
        if (keywords != null)
        {
            string lowered = keywords.ToLower();
            if (lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18)) != -1)
            {
                style |= FontStyle.Bold;
            }
            // With non-null keywords, a nonzero width alone sets Italic, so width 12.0 with
            // keywords "abc" yields Italic.
            if (width != 0.0 || lowered.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18)) != -1)
            {
                style |= FontStyle.Italic;
            }
        }
        // No flag set falls back to Regular rather than the empty default.
        if (style == default(FontStyle))
        {
            style = FontStyle.Regular;
        }
        return style;
    }
}
