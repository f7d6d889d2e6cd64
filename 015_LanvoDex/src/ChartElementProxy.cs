/*
 * Forwards the name, title, font style, text, tooltip and style getters to the host in lay, which
 * NewFrameworkView stores, so those getters need that call first. ReCreate and ReLayout redraw the
 * canvas for the style key that GetStyleKey resolves from the draw context's element, and
 * NewLayout draws everything. All three clear, draw and then flush.
 */
using LanvoDex.General.Paper.Font.Common;

internal partial class ChartElementProxy : IChartHost, IChartElement, IChartDrawable, IChartPart, IChartLayout
{
    #region 属性

    #region 实现接口属性

    public override string GetName()
    {
        return lay.GetName();
    }

    public override string GetTitle()
    {
        return lay.GetTitle();
    }

    public override FontStyle GetFontStyle()
    {
        return lay.GetFontStyle();
    }

    public override string GetText()
    {
        return lay.GetText();
    }

    public override ChartToolTip GetToolTip()
    {
        return lay.GetToolTip();
    }

    public override ChartStyleSheet GetStyle()
    {
        return lay.GetStyle();
    }

    #endregion

    public ChartDetailView unimportant_view
    {
        get { return smartNodeBase; }
    }
    public virtual IChartView LayoutView
    {
        get { return GetFrameworkView(); }
    }
   

    /// <summary>
    /// 呈现对象
    /// </summary>
    internal ChartCanvas paint_Canvas
    {
        get { return paintCanvas; }
    }

    #endregion

    #region 基础方法
    public override PdfDocumentContext LinkMouseEvent(GlyphRun sender)
    {
        // When the detail view reports no related events for the sender, the base is never
        // consulted and the result is null.
        if (unimportant_view.HaveRelatedEvents(sender))
        {
            return base.LinkMouseEvent(sender);
        }
        return null;
    }
    protected void NewFrameworkView(IChartHost framework)
    {
        // Stores the host that every forwarding getter reads, and sets useLayoutView.
        lay = framework;
        useLayoutView = true;
    }
    public void NewLayout(object data)
    {
        try
        {
            paintCanvas.Clear();
            paintCanvas.DrawAll();
        }
        finally
        {
            // Flush sits in finally so the canvas is flushed even if Clear or a draw call throws;
            // ReCreate and ReLayout follow the same pattern.
            paintCanvas.Flush();
        }
    }

    public void ReCreate(object data, DrawContext context)
    {
        try
        {
            paintCanvas.Clear();
            paintCanvas.Draw(GetStyleKey(context.Element));
        }
        finally
        {
            paintCanvas.Flush();
        }
    }
    public void ReLayout(object customData, DrawContext context)
    {
        try
        {
            paintCanvas.Clear();
            paintCanvas.Redraw(GetStyleKey(context.Element));
        }
        finally
        {
            paintCanvas.Flush();
        }
    }
    void IChartDrawable.ReLayout(object customData, DrawContext context)
    {
        this.ReLayout(customData, context);
    }
    internal string GetStyleKey(GlyphRun element)
    {
        // A series is looked up in the style sheet by its style code cast to a char, and a style
        // entry gives its own key. Any other element falls back to the default entry's key.
        ChartSeries series = element as ChartSeries;
        if (series != null)
        {
            ChartStyleEntry entry = GetStyle().Find((char)series.GetStyleCode()) as ChartStyleEntry;
            if (entry != null)
            {
                return entry.GetKey();
            }
            // A series code with no matching entry yields null rather than the default key, so
            // Draw or Redraw then receives null.
            return null;
        }
        ChartStyleEntry styleEntry = element as ChartStyleEntry;
        if (styleEntry != null)
        {
            return styleEntry.GetKey();
        }
        return ChartStyleEntry.Default.GetKey();
    }
    #endregion
}
