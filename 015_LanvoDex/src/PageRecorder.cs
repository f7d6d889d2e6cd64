/*
 * Keeps, for each page, a map from text to its rectangle, and from those maps builds on demand a
 * reverse index from each rectangle's top-left corner to its text. Three boolean flags are stored
 * as plain properties, and requests for a warning reporter go to the parent renderer or, without
 * one, to the default options. Dispose only empties the two collections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

partial class PageRecorder : IVisitable, IDisposable
{
    public PageRecorder(): this(null)
    {
    }
    /// <summary>
    /// The parent may be null, which is what the parameterless constructor passes.
    /// </summary>
    public PageRecorder(IVisitable currentRenderer)
    {
        this.parentRenderer = currentRenderer;
        
    }
    private readonly IVisitable parentRenderer;


    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> pageRects;//地址信息

    private System.Collections.Generic.Dictionary<System.Drawing.PointF, string> pointLabels;//地址信息

    internal bool isExported = false;
    private bool throughText = false;
    private bool throughStroke = false;
    private bool throughFill = false;

    /// <summary>
    /// The collections are emptied but kept, so a later read of PointLabels returns the emptied
    /// index instead of rebuilding it.
    /// </summary>
    public void Dispose()
    {
        if (null != pageRects)
        {
            pageRects.Clear();
        }

        if(null != pointLabels)
        {
            pointLabels.Clear();
        }
    }

    public bool IsCollecting
    {
        get { return throughText; }
        set { throughText = value; }
    }

    public bool IsFrozen
    {
        get { return throughStroke; }
        set { throughStroke = value; }
    }

    public bool IsHidden
    {
        get { return throughFill; }
        set { throughFill = value; }
    }

    /// <summary>
    /// 获取或设置每页的文字地址
    /// </summary>
    public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> PageRects
    {
        get { return pageRects; }
        set { pageRects = value; }
    }

    /// <summary>
    /// 查询文字地址
    /// </summary>
    public System.Collections.Generic.Dictionary<System.Drawing.PointF, string> PointLabels
    {
        get
        {
            // The index is built at most once, and only when page rectangles exist; otherwise null
            // is returned and the next read tries again. Replacing PageRects after a build does
            // not refresh it.
            if (pointLabels == null)
            {
                if (pageRects != null)
                {
                    pointLabels = new Dictionary<PointF, string>();
                    for (int j = 0;j<PageRects.Count;j++)
                    {
                        foreach (KeyValuePair<string, RectangleF> temp in PageRects[j])
                        {
                            RectangleF value = temp.Value;
                            string key = temp.Key;
                            PointF temPointF = new PointF(value.X, value.Y);
                            // The first text found at a corner wins, scanning pages in order: if
                            // page 0 has "A" at (10,20) and page 1 has "B" at (10,20), the point
                            // maps to "A".
                            if (!pointLabels.ContainsKey(temPointF))
                            {
                                pointLabels.Add(temPointF, key);
                            }
                        }
                    }
                }
                return pointLabels;
            }
            return pointLabels;
        }
    }

    public IWarningReporter GetWarningReporter()
    {
        return null == parentRenderer ? DefaultOptions.WarningReporter : parentRenderer.GetWarningReporter();
    }
}
