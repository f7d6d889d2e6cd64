/*
 * Caches per-page maps of named rectangles, and on first request derives from them a lookup from
 * each rectangle's top-left point to its name. The loaded, ready and dirty flags are plain state
 * that the caller sets and reads; nothing here changes them. Warning lookups go to the wrapped
 * source, or to a default sink when there is none. Dispose empties both collections but keeps the
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;


#pragma warning disable 1591


internal class PageCache : PageSourceBase, IDisposable
{
    private readonly PageSourceBase source;

    private List<Dictionary<string, RectangleF>> pageRects;

    private Dictionary<PointF, string> pointMap;

    private bool isLoaded;

    private bool isReady;

    private bool isDirty;

    /// <summary>
    /// Without a source, ResolveTarget falls back to the default warning sink.
    /// </summary>
    public PageCache()
        : this(null)
    {
    }

    public void Dispose()
    {
        if (pageRects != null)
        {
            pageRects.Clear();
        }

        if (pointMap != null)
        {
            pointMap.Clear();
        }
    }

    public PageCache(PageSourceBase source)
    {
        this.source = source;
    }

    public bool IsLoaded()
    {
        return isLoaded;
    }

    public void IsLoaded(bool value)
    {
        isLoaded = value;
    }

    public bool IsReady()
    {
        return isReady;
    }

    public void IsReady(bool value)
    {
        isReady = value;
    }

    public bool IsDirty()
    {
        return isDirty;
    }

    public void IsDirty(bool value)
    {
        isDirty = value;
    }

    public List<Dictionary<string, RectangleF>> PageRects()
    {
        return pageRects;
    }

    public void PageRects(List<Dictionary<string, RectangleF>> value)
    {
        pageRects = value;
    }

    public Dictionary<PointF, string> BuildPointMap()
    {
        // The map is built once, and only after PageRects has been set; before that, the method
        // returns null.
        if (pointMap == null && pageRects != null)
        {
            pointMap = new Dictionary<PointF, string>();
            for (int i = 0; i < PageRects().Count; i++)
            {
                foreach (KeyValuePair<string, RectangleF> item in PageRects()[i])
                {
                    string text = item.Key;
                    PointF point = new PointF(item.Value.X, item.Value.Y);
                    // When two rectangles share a corner, the first name seen wins, with pages
                    // scanned in order, so a later rectangle at the same point is dropped.
                    if (!pointMap.ContainsKey(point))
                    {
                        pointMap.Add(point, text);
                    }
                }
            }
        }

        return pointMap;
    }

    public IWarningSink ResolveTarget()
    {
        if (source == null)
        {
            return DefaultWarningSink.Instance;
        }

        return source.ResolveTarget();
    }

    /// <summary>
    /// The explicit member forwards to the public method, so both call routes give the same sink.
    /// </summary>
    IWarningSink PageSourceBase.ResolveTarget()
    {
        return this.ResolveTarget();
    }
}
