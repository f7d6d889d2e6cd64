/*
 * Holds per-page rendering flags, a list of per-page rectangle maps keyed by text, and an optional
 * resource source. BuildPointTextMap inverts the rectangle maps into a lookup from top-left corner
 * to text, built lazily and then cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class PageTextState : IResourceSource, IDisposable
{
    private readonly IResourceSource source;
    private List<Dictionary<string, RectangleF>> pageRectangles;
    private Dictionary<PointF, string> pointTextMap;
    internal bool isPending;
    private bool isSuppressed;
    private bool isClipped;
    private bool isTransparent;

    public PageTextState()
      : this((IResourceSource) null)
    {
    }

    public void Dispose()
    {
      // Clears the collections but leaves them assigned, so a cached point map stays in place, now
      // empty, and is not rebuilt.
      if (this.pageRectangles != null)
        this.pageRectangles.Clear();
      if (this.pointTextMap != null)
        this.pointTextMap.Clear();
    }

    public PageTextState(IResourceSource source) => this.source = source;

    public bool IsSuppressed
    {
      get => this.isSuppressed;
      set => this.isSuppressed = value;
    }

    public bool IsClipped
    {
      get => this.isClipped;
      set => this.isClipped = value;
    }

    public bool IsTransparent
    {
      get => this.isTransparent;
      set => this.isTransparent = value;
    }

    public List<Dictionary<string, RectangleF>> PageRectangles
    {
      get => this.pageRectangles;
      set => this.pageRectangles = value;
    }

    public Dictionary<PointF, string> BuildPointTextMap()
    {
      // The map is built only once, so later changes to PageRectangles are not reflected; with no
      // rectangles set, the method returns null.
      if (this.pointTextMap == null && this.PageRectangles != null)
      {
        this.pointTextMap = new Dictionary<PointF, string>();
        for (int index = 0; index < this.PageRectangles.Count; ++index)
        {
          foreach (KeyValuePair<string, RectangleF> keyValuePair in this.PageRectangles[index])
          {
            RectangleF rectangleF = keyValuePair.Value;
            string key = keyValuePair.Key;
            PointF point = new PointF(rectangleF.X, rectangleF.Y);
            // When two rectangles share a corner, the first one seen (in page order, then
            // dictionary order) wins.
            if (!this.pointTextMap.ContainsKey(point))
              this.pointTextMap.Add(point, key);
          }
        }
      }
      return this.pointTextMap;
    }

    /// <summary>
    /// Without a source, the shared default resources are used.
    /// </summary>
    public IStore GetResources() => this.source == null ? (IStore) DefaultResources.Instance : this.source.GetResources();
}
