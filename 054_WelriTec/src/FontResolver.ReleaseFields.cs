// FontResolver page canvas half: the Graphics the DocumentPaginator rendering draws on, set by the constructor its callers use.
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver
{
    private Graphics canvas;
    private SizeF pageSize;
    private Dictionary<Font, FontMetrics> fontMetricsCache = new Dictionary<Font, FontMetrics>();

    // Measuring without a page: a 1x1 bitmap's graphics in points, as the other renderings of the class make it.
    internal FontResolver()
    {
        this.scratch = new Bitmap(1, 1);
        this.scratch.SetResolution(120f, 120f);
        this.canvas = Graphics.FromImage(this.scratch);
        this.canvas.PageUnit = GraphicsUnit.Point;
    }

    private Bitmap scratch;

    // The measuring canvas the renderer made and its scratch bitmap are let go with the renderer, as its twin renderer spr᪺
    // (src/__.cs ReleaseFields) lets go its graphics and buffer; left to the finalizer, the graphics could outlive its bitmap.
    // A canvas the caller handed in stays the caller's.
    public override void ReleaseFields()
    {
        base.ReleaseFields();
        if (this.scratch != null)
        {
            this.canvas.Dispose();
            this.canvas = null;
            this.scratch.Dispose();
            this.scratch = null;
        }
    }

    internal FontResolver(Graphics graphics, GraphicsUnit unit, SizeF size)
    {
        if (graphics == null)
            throw new ArgumentException("graphics");
        this.canvas = graphics;
        this.canvas.PageUnit = unit;
        this.pageSize = size;
    }

    internal Graphics GetCanvas()
    {
        return this.canvas;
    }

    internal bool HasCanvas()
    {
        return this.canvas != null;
    }

    // The canvas under the name the drawing and measuring pieces (FontResolver.DrawText, .DrawTextLine, .MeasureString ...) call it by.
    internal Graphics eml()
    {
        return this.canvas;
    }

    // Text measurement under the name the layout callers use: MeasureString7 of FontResolver.MeasureString.
    internal SizeF MeasureText(string text, Font font, StringFormat format)
    {
        return this.MeasureString7(text, font, format);
    }

    // Text measurement with a plain font, as FontResolver.27.2 of the PageLayouter rendering measures it (no text, no size).
    internal SizeF MeasureTextWithFont(string text, Font font, StringFormat format)
    {
        if (text == null || text.Length == 0)
            return SizeF.Empty;
        return this.MeasureText(text, font, format);
    }

    // Whether the page goes to the PostScript canvas instead of a Graphics: the PS-conversion switch of the paginator
    // (FontResolver.CreateFadedBitmap draws on the canvas exactly when GetUsePsConversion() is set).
    internal bool IsCanvasOutput()
    {
        return GetUsePsConversion();
    }

    // Two borders draw alike: same style, colour and width (BordersEquivalent/AreBordersEqual of the other renderings).
    internal bool elx(Border first, Border second)
    {
        return first.BorderType == second.BorderType && first.Color == second.Color && first.LineWidth == second.LineWidth;
    }

    // Draws one border line on the page (as FontResolver.RenderTextRange/.DrawParagraphBorder/.DrawPageBorders and the other renderings call it); a cleared border, and a border of no
    // style that has no width, draws nothing.
    internal void DrawBorderLine(Border border, PointF start, PointF end)
    {
        if (border.BorderType == BorderStyle.Cleared)
            return;
        if (border.BorderType == BorderStyle.None && (border.HasNoneStyle || border.LineWidth <= 0f))
            return;
        Pen pen = CreateBorderPen(border);
        this.eml().DrawLine(pen, start, end);
    }

    // The metrics GetFontMetrics (FontResolver.GetRangeMetrics) worked out for each font, kept for the resolver's life.
    internal Dictionary<Font, FontMetrics> GetFontMetricsCache()
    {
        return this.fontMetricsCache;
    }

    // Run fonts by name/size/style key (GetOrCacheFont, FontResolver.ResolveFontRun) and their metrics (GetRunFontMetrics, FontResolver.GetRangeMetrics).
    private Dictionary<string, ResolvedFont> fontCache = new Dictionary<string, ResolvedFont>();
    private Dictionary<ResolvedFont, FontMetrics> resolvedFontMetricsCache = new Dictionary<ResolvedFont, FontMetrics>();

    internal Dictionary<string, ResolvedFont> GetFontCache()
    {
        return this.fontCache;
    }

    internal Dictionary<ResolvedFont, FontMetrics> GetResolvedFontMetricsCache()
    {
        return this.resolvedFontMetricsCache;
    }

    // The run font of a text range / the font of a character format, under the name FontResolver.DrawRun calls them by.
    internal ResolvedFont GetResolvedFont(WelriTec.Fields.TextRange range)
    {
        return this.GetTextRangeFont(range);
    }

    internal ResolvedFont GetResolvedFont(CharacterFormat format)
    {
        return this.ResolveDefaultFont(format);
    }

    // The page being drawn: the paginator hands it over as it sets its own depth (FontResolver.ComputeWatermarkBounds reads GetDepth() parity
    // as the page number for mirrored margins).
    internal void SetPageNumber(int value)
    {
        SetDepth(value);
    }

    // The bookmark scopes the paginator handed over (SetBookmarkScopes), filled while drawing the page.
    internal List<Dictionary<string, BookmarkEntry2>> GetBookmarkEntries()
    {
        return GetBookmarkScopes();
    }
}
