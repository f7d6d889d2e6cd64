/*
 * Lazily builds and caches per-element geometry for a laid-out run of glyphs taken from a text
 * buffer: placement boxes, transformed crop paths, a combined visible path and polygon outlines,
 * all scaled by one render factor. Each element index addresses parallel arrays sized from the
 * shape's count. Each cache slot is filled on first request and reused afterwards. SetPoint,
 * SetMatrix and SetVisible clear the slots for the index they change and reset the shared combined
 * path and bounding rectangles, so geometry read after a change is rebuilt. Outlines and content
 * bounds come from build_polyShapes, which processes every visible element in one pass.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

/// <summary>
/// Element indexes passed to the accessors must lie in 0..Count()-1; GetPoint and SetPoint also
/// accept Count(), which addresses the trailing point.
/// </summary>
internal class PathLayoutCache : IGeometryProvider
{
    PathShape shape;
    FontInfo fontInfo;

    /// <summary>
    /// Multiplier from unscaled layout units to render units; build_polyShapes divides it back out
    /// to rebuild unscaled rectangles.
    /// </summary>
    float scalingRenderSize;

    /// <summary>
    /// Per-element caches that stay null until first computed and are nulled again by the setters
    /// for that index.
    /// </summary>
    GraphicsPath[] cropPathsTransformed;
    GraphicsPath[] cropPaths;

    /// <summary>
    /// Marks elements that contribute to CombinedPath and build_polyShapes; every entry starts
    /// true.
    /// </summary>
    bool[] cropPathsVisible;
    PlacedElement[] bitmaps;

    /// <summary>
    /// Union of the visible crop paths; CombinedPath builds it only while this field is null.
    /// </summary>
    GraphicsPath _visibleSelector;
    RectangleF _visibleSelectorBounds;
    /// <summary>
    /// Union bounds of the rebuilt outlines; when this is empty, ContentBounds runs
    /// build_polyShapes again.
    /// </summary>
    RectangleF _unCroppedImageableBoundsTransf;
    /// <summary>
    /// Rectangle that AlignUpperLeftVisibleSelector caches for the attributes held in
    /// lastAttributes.
    /// </summary>
    RectangleF _restrictedImageableBoundsTransf;

    /// <summary>
    /// Advance and ascent from a fresh metrics object; their sum is the second PlacedElement value,
    /// and the advance sets the top offset of each outline rectangle.
    /// </summary>
    float _m_unScaledWidth;
    float _m_unScaledHeight;

    ElementAttributes lastAttributes;

    private static readonly bool TO_SCREEN_COORDS
        = false;

    TextBuffer mapper;

    /// <summary>
    /// Optional per-element offsets; an index is read only when the array is long enough to hold
    /// it, and the array starts empty.
    /// </summary>
    System.Drawing.PointF[] newPoints = new System.Drawing.PointF[0];
    /// <summary>
    /// Holds one more entry than there are elements, so a trailing point can live at index Count().
    /// </summary>
    System.Drawing.PointF[] pagePoints;
    /// <summary>
    /// A null entry counts as identity, so the geometry methods then apply only the render scale.
    /// </summary>
    Matrix[] transforms;
    GraphicsPath[] outlines;

    public PathLayoutCache(PathShape pageForRendering, FontInfo visitor, float scalingRenderSizeLocal, TextBuffer mapperarg)
    {
        shape = pageForRendering;
        fontInfo = visitor;

        scalingRenderSize = scalingRenderSizeLocal;
        mapper = mapperarg;

        GlyphMetrics2 metrics = new GlyphMetrics2();
        _m_unScaledWidth = metrics.GetAdvance();
        _m_unScaledHeight = metrics.GetAscent();

        _visibleSelector = null;

        // Every per-element array takes its length from this count, so indexes are only valid
        // against the count at construction.
        int pageCount = pageForRendering.Count();

        pagePoints = new System.Drawing.PointF[pageCount + 1];
        transforms = new Matrix[pageCount];

        cropPathsTransformed = new GraphicsPath[pageCount];
        cropPaths = new GraphicsPath[pageCount];
        outlines = new GraphicsPath[pageCount];
        cropPathsVisible = new bool[pageCount];

        bitmaps = new PlacedElement[pageCount];

        _visibleSelectorBounds = new RectangleF();
        _unCroppedImageableBoundsTransf = new RectangleF();
        _restrictedImageableBoundsTransf = new RectangleF();

        // Elements start visible, so the first CombinedPath and build_polyShapes include all of
        // them.
        for (int i = 0; i < pageCount; i++)
        {
            cropPathsVisible[i] = true;
        }

        newPoints = new System.Drawing.PointF[0];
    }

    #region "getters and setters"
    public virtual IValueGrid getVisitor()
    {
        return fontInfo;
    }

    public virtual RenderOptions2 Segments()
    {
        return shape.Options();
    }

    public virtual int GetSegmentLength(int pageNumber)
    {
        return shape.SegmentCode(pageNumber);
    }

    public virtual int[] GetPageIndex(int pageNumberFrom, int pageNumberTo, int[] imageIndexes)
    {
        return shape.GetPageIndex(pageNumberFrom, pageNumberTo, imageIndexes);
    }

    public virtual int Count()
    {
        return shape.Count();
    }

    /// <summary>
    /// On first request, reads the glyph at the buffer's start offset plus the index and returns
    /// the buffer to its start position. It then lays out the glyph and stores a PlacedElement.
    /// That element's first value is the gap to the next offset times the render scale, or zero
    /// when no offsets exist.
    /// </summary>
    public virtual PlacedElement GetBox(int imageIndex)
    {
        if (bitmaps[imageIndex] != null)
        {
            return bitmaps[imageIndex];
        }

        PointF offset = default(PointF);
        if (newPoints.Length - 1 >= imageIndex)
        {
            offset = newPoints[imageIndex];
        }

        char glyph = mapper.CharAt(mapper.StartOffset() + imageIndex);
        mapper.SetPosition(mapper.StartOffset());
        FontInfo.LayoutGlyph(fontInfo, glyph, shape, imageIndex, offset);

        System.Drawing.RectangleF boundsUnscaled = new RectangleF();
        RectangleF bounds = new RectangleF((float)(boundsUnscaled.X * scalingRenderSize), (float)(boundsUnscaled.Y * scalingRenderSize), (float)(boundsUnscaled.Width * scalingRenderSize), (float)(boundsUnscaled.Height * scalingRenderSize));

        float page_ttt = 0;
        if (newPoints.Length - 1 >= imageIndex)
        {
            page_ttt = (float)(newPoints[imageIndex + 1].X - newPoints[imageIndex].X);
        }

        bitmaps[imageIndex] = new PlacedElement(true, page_ttt * scalingRenderSize, _m_unScaledWidth + _m_unScaledHeight, bounds, PlacedElement.Rotation0);

        return bitmaps[imageIndex];
    }

    /// <summary>
    /// Cached per index until that element's point, matrix or visibility changes. The element's
    /// matrix is cloned before scaling, so the stored matrix keeps its value.
    /// </summary>
    public virtual GraphicsPath GetCropPathTransformed(int imageIndex)
    {
        if (cropPathsTransformed[imageIndex] != null)
        {
            return cropPathsTransformed[imageIndex];
        }

        PointF offset = default(PointF);
        if (newPoints.Length - 1 >= imageIndex)
        {
            offset = newPoints[imageIndex];
        }

        char glyph = mapper.CharAt(mapper.StartOffset() + imageIndex);
        mapper.SetPosition(mapper.StartOffset());
        FontInfo.LayoutGlyph(fontInfo, glyph, shape, imageIndex, offset);

        GraphicsPath retPath = new GraphicsPath();

        Matrix transform = new Matrix();
        Matrix pageTransform = GetMatrix(imageIndex);
        if (pageTransform != null)
        {
            transform = pageTransform.Clone();
        }

        // Matrix.Scale prepends by default, so points are scaled first and then mapped through the
        // element's matrix.
        transform.Scale(scalingRenderSize, scalingRenderSize);

        retPath.Transform(transform);

        cropPathsTransformed[imageIndex] = retPath;

        return cropPathsTransformed[imageIndex];
    }

    /// <summary>
    /// Returns the fixed TO_SCREEN_COORDS flag, which is false.
    /// </summary>
    internal static bool IsDisabled()
    {
        return TO_SCREEN_COORDS;
    }

    /// <summary>
    /// May trigger a full build_polyShapes. A hidden element without an outline gives an empty
    /// rectangle.
    /// </summary>
    public virtual RectangleF GetBounds2(int imageIndex)
    {
        return this.EnsureOutline(imageIndex).GetBounds();
    }

    public virtual PointF GetPoint(int imageIndex)
    {
        return pagePoints[imageIndex];
    }

    /// <summary>
    /// Packs points as interleaved x,y pairs starting at pageIndex. For example, pageIndex 2 and
    /// count 2 fill temp[0..3] with p2.X, p2.Y, p3.X, p3.Y.
    /// </summary>
    public virtual float[] FillPointCoords(int pageIndex, int count, float[] temp)
    {
        if (temp == null)
        {
            // Only a null array is sized here; a supplied array must already hold at least count*2
            // values.
            temp = new float[count * 2];
        }
        for (int i = pageIndex; i < pageIndex + count; i++)
        {
            PointF point = GetPoint(i);
            temp[(i - pageIndex) * 2] = (float)point.X;
            temp[(i - pageIndex) * 2 + 1] = (float)point.Y;
        }
        return temp;
    }

    /// <summary>
    /// Returns null when no matrix has been set for the index.
    /// </summary>
    public virtual Matrix GetMatrix(int imageIndex)
    {
        return transforms[imageIndex];
    }

    /// <summary>
    /// When the slot is empty, looks up and lays out the glyph the same way GetBox does, then
    /// returns whatever the slot holds.
    /// </summary>
    public virtual GraphicsPath GetPath(int imageIndex)
    {
        if (cropPaths[imageIndex] == null)
        {
            PointF offset = default(PointF);
            if (newPoints.Length - 1 >= imageIndex)
            {
                offset = newPoints[imageIndex];
            }

            char glyph = mapper.CharAt(mapper.StartOffset() + imageIndex);
            mapper.SetPosition(mapper.StartOffset());
            FontInfo.LayoutGlyph(fontInfo, glyph, shape, imageIndex, offset);

            Matrix transform = new Matrix();
            Matrix pageTransform = GetMatrix(imageIndex);
            if (pageTransform != null)
            {
                transform = pageTransform.Clone();
            }

            transform.Scale(scalingRenderSize, scalingRenderSize);

            if (cropPaths[imageIndex] != null)
            {
                cropPaths[imageIndex].Transform(transform);
            }
        }
        return cropPaths[imageIndex];
    }

    /// <summary>
    /// Appends each visible element's transformed crop path in index order as a separate figure
    /// (connect false). The result is reused until a setter replaces it.
    /// </summary>
    public virtual GraphicsPath CombinedPath()
    {
        if (_visibleSelector != null)
        {
            return _visibleSelector;
        }

        _visibleSelector = new GraphicsPath();
        for (int i = 0; i < Count(); i++)
        {
            if (!cropPathsVisible[i])
            {
                continue;
            }

            GraphicsPath cropPath = GetCropPathTransformed(i);
            _visibleSelector.AddPath(cropPath, false);
        }
        return _visibleSelector;
    }

    /// <summary>
    /// The translation is applied to the same path object that CombinedPath caches and returns.
    /// </summary>
    public virtual GraphicsPath GetTranslatedPath(float offsetX, float offsetY)
    {
        GraphicsPath path = CombinedPath();
        Matrix translation = new Matrix();
        translation.Translate(offsetX, offsetY);
        path.Transform(translation);
        return path;
    }

    public virtual RectangleF TotalBounds()
    {
        if (_visibleSelectorBounds.IsEmpty)
        {
            GraphicsPath emptyPath = new GraphicsPath();
            _visibleSelectorBounds = emptyPath.GetBounds();
        }

        return _visibleSelectorBounds;
    }

    /// <summary>
    /// Writes the point and drops the shared caches. Per-element slots are cleared only for indexes
    /// below Count(), because index Count() is the trailing point and owns no element slot.
    /// </summary>
    public virtual void SetPoint(int imageIndex, PointF point)
    {
        pagePoints[imageIndex].X = (float)point.X;
        pagePoints[imageIndex].Y = (float)point.Y;

        _visibleSelector = new GraphicsPath();
        _visibleSelectorBounds = new RectangleF();
        _unCroppedImageableBoundsTransf = new RectangleF();
        _restrictedImageableBoundsTransf = new RectangleF();

        if (imageIndex != Count())
        {
            cropPaths[imageIndex] = null;
            outlines[imageIndex] = null;
            cropPathsTransformed[imageIndex] = null;
            bitmaps[imageIndex] = null;
        }
    }

    /// <summary>
    /// Stores the matrix by reference and invalidates everything derived from it: the combined
    /// path, its bounds, this element's paths, outline and box, and both cached rectangles.
    /// </summary>
    public virtual void SetMatrix(int imageIndex, Matrix transform)
    {
        transforms[imageIndex] = transform;

        _visibleSelector = new GraphicsPath();
        _visibleSelectorBounds = new RectangleF();
        cropPaths[imageIndex] = null;
        outlines[imageIndex] = null;
        cropPathsTransformed[imageIndex] = null;
        bitmaps[imageIndex] = null;
        _unCroppedImageableBoundsTransf = new RectangleF();
        _restrictedImageableBoundsTransf = new RectangleF();
    }

    /// <summary>
    /// Returns early when the flag is unchanged, so repeated calls keep the existing caches.
    /// </summary>
    public virtual void SetVisible(int imageIndex, bool visible)
    {
        if (visible == cropPathsVisible[imageIndex])
        {
            return;
        }

        cropPathsVisible[imageIndex] = visible;

        _visibleSelector = new GraphicsPath();
        _visibleSelectorBounds = new RectangleF();
        cropPaths[imageIndex] = null;
        outlines[imageIndex] = null;
        cropPathsTransformed[imageIndex] = null;
        bitmaps[imageIndex] = null;
        _unCroppedImageableBoundsTransf = new RectangleF();
        _restrictedImageableBoundsTransf = new RectangleF();
    }

    /// <summary>
    /// Recomputed whenever the cached rectangle is empty, which is also the case after any setter
    /// runs.
    /// </summary>
    public virtual RectangleF ContentBounds()
    {
        if (_unCroppedImageableBoundsTransf.IsEmpty)
        {
            this.build_polyShapes();
        }

        return _unCroppedImageableBoundsTransf;
    }

    public virtual bool IsVisibleCrop(int imageIndex)
    {
        return cropPathsVisible[imageIndex];
    }

    #endregion

    #region Other rendering code - polygons

    /// <summary>
    /// Builds one transformed rectangle per visible element and records whether it stays
    /// axis-aligned. It unions all rectangles, then widens aligned rectangles to fill a single row
    /// or column. Finally it copies the results into outlines.
    /// </summary>
    private void build_polyShapes()
    {
        GraphicsPath[] pagePathsTransformed = new GraphicsPath[Count()];
        bool[] pathModified = new bool[Count()];

        float tempWidth = -1;
        float tempHeight = -1;

        for (int i = 0; i < Count(); i++)
        {
            if (cropPathsVisible[i] != true)
            {
                continue;
            }

            Matrix pageTransform = GetMatrix(i);
            PlacedElement bounds = GetBox(i);

            float posX = 0;
            // The rectangle starts at x 0 and is shifted up by the advance in unscaled units; its
            // size is the box's two values divided back by the render scale.
            float posY = -_m_unScaledWidth / scalingRenderSize;
            float width = bounds.PrimaryCoord / scalingRenderSize;
            float height = bounds.SecondaryCoord / scalingRenderSize;
            RectangleF pageSurface = new RectangleF(posX, posY, width, height);

            // An element with no area gets no path. It copies the previous element's flag, or true
            // for the first element, and the widening passes skip it because its path is null.
            if (pageSurface.Width <= 0f && pageSurface.Height <= 0f)
            {
                if (i > 0)
                {
                    pathModified[i] = pathModified[i - 1];
                }
                else
                {
                    pathModified[i] = true;
                }
                continue;
            }

            PointF upperLeftPoint = new PointF(pageSurface.X, pageSurface.Y);
            PointF upperRightPoint = new PointF(pageSurface.Width, pageSurface.Y);
            PointF lowerLeftPoint = new PointF(pageSurface.X, pageSurface.Height);

            Matrix transform = new Matrix();
            if (pageTransform != null)
            {
                transform = pageTransform.Clone();
            }

            transform.Scale(scalingRenderSize, scalingRenderSize);

            GraphicsPath unscaledPath = new GraphicsPath();
            unscaledPath.AddRectangle(pageSurface);
            unscaledPath.Transform(transform);
            pagePathsTransformed[i] = unscaledPath;

            // Three corners are transformed to test whether the element's edges stay parallel to
            // the axes.
            PointF[] sourceTransformedPoints = new PointF[] { upperLeftPoint, upperRightPoint, lowerLeftPoint };
            transform.TransformPoints(sourceTransformedPoints);

            float widthX = sourceTransformedPoints[0].X - sourceTransformedPoints[1].X;
            float heightX = sourceTransformedPoints[0].X - sourceTransformedPoints[2].X;
            float widthY = sourceTransformedPoints[0].Y - sourceTransformedPoints[1].Y;
            float heightY = sourceTransformedPoints[0].Y - sourceTransformedPoints[2].Y;

            // A false flag means axis-aligned. Either the top edge has no X change and the left
            // edge has no Y change, as in a quarter turn, or the reverse, as with no rotation.
            // Only these elements are widened later.
            if ((System.Math.Abs(widthX) < 0.001 && System.Math.Abs(heightY) < 0.001)
             || (System.Math.Abs(heightX) < 0.001 && System.Math.Abs(widthY) < 0.001))
            {
                pathModified[i] = false;
            }
            else
            {
                pathModified[i] = true;
            }

            // Tracks the largest single width and height, which are used to judge whether the
            // elements form one line or one column.
            RectangleF pathBounds = pagePathsTransformed[i].GetBounds();
            if (pathBounds.Width > tempWidth)
            {
                tempWidth = pathBounds.Width;
            }
            if (pathBounds.Height > tempHeight)
            {
                tempHeight = pathBounds.Height;
            }
        }

        GraphicsPath modifiedPath = new GraphicsPath();

        for (int i = 0; i < Count(); i++)
        {
            if (pagePathsTransformed[i] == null)
            {
                continue;
            }

            modifiedPath.AddPath(pagePathsTransformed[i], false);
        }

        _unCroppedImageableBoundsTransf = modifiedPath.GetBounds();

        // The elements count as one line when their union height is under 1.5 times the tallest
        // element. For example, tallest 12 and union 14 gives 14 < 18, so the row branch runs.
        if (_unCroppedImageableBoundsTransf.Height < tempHeight * 1.5)
        {
            // single line: widen each outline so neighbours with nearly even spacing touch
            for (int i = 0; i < Count(); i++)
            {
                if (pathModified[i] || pagePathsTransformed[i] == null)
                {
                    continue;
                }

                RectangleF transformedPath = pagePathsTransformed[i].GetBounds();
                float left = transformedPath.X;
                float width = transformedPath.Width;

                if (i < Count() - 1 && pagePathsTransformed[i + 1] != null)
                {
                    RectangleF nextPath = pagePathsTransformed[i + 1].GetBounds();
                    if (nextPath.X > left)
                    {
                        float distance = nextPath.X - left;
                        // Width moves halfway toward the gap only when the next element starts
                        // within 15% of this width. For example, width 10 with the next start 11
                        // away gives 10.5, while a start 12 away (past 11.5) leaves 10.
                        if (distance < width * 1.15 && distance > width * 0.85)
                        {
                            width += (distance - width) * 0.5f;
                        }
                    }
                }

                // The added rectangle spans the full union height, so each outline covers the
                // whole row, not just its glyph.
                pagePathsTransformed[i].AddRectangle(new RectangleF((float)left, (float)_unCroppedImageableBoundsTransf.Y,
                    (float)width, (float)_unCroppedImageableBoundsTransf.Height));
            }
        }
        else if (_unCroppedImageableBoundsTransf.Width < tempWidth * 1.5)
        {
            // single column: stretch each outline so neighbours with nearly even spacing touch
            for (int i = 0; i < Count(); i++)
            {
                if (pathModified[i] || pagePathsTransformed[i] == null)
                {
                    continue;
                }

                // Mirrors the row case on the Y axis: heights grow toward the next element's top,
                // and the added rectangles span the full union width.
                RectangleF transformedPath = pagePathsTransformed[i].GetBounds();
                float top = transformedPath.Y;
                float height = transformedPath.Height;

                if (i < Count() - 1 && pagePathsTransformed[i + 1] != null)
                {
                    RectangleF nextPath = pagePathsTransformed[i + 1].GetBounds();
                    if (nextPath.Y > top)
                    {
                        float distance = nextPath.Y - top;
                        if (distance < height * 1.15 && distance > height * 0.85)
                        {
                            height += (distance - height) * 0.5f;
                        }
                    }
                }

                pagePathsTransformed[i].AddRectangle(new RectangleF((float)_unCroppedImageableBoundsTransf.X, (float)top,
                    (float)_unCroppedImageableBoundsTransf.Width, (float)height));
            }
        }

        // Every slot is overwritten, so outlines for hidden or zero-area elements become null.
        System.Array.Copy(pagePathsTransformed, 0, outlines, 0, Count());
    }

    /// <summary>
    /// Reads an attribute of the buffer's first character. Bounds of the combined path are taken
    /// only for hidden attributes that carry an href. Attributes equal to the last recorded ones
    /// return the cached rectangle without recomputing.
    /// </summary>
    public virtual RectangleF AlignUpperLeftVisibleSelector(TextBuffer align)
    {
        align.FirstChar();
        ElementAttributes attributes = (ElementAttributes)align.GetAttribute(PdfNamedAction.b("", 5));

        if (ElementAttributes.AreEqual(attributes, lastAttributes))
        {
            return _restrictedImageableBoundsTransf;
        }

        if (attributes == null)
        {
            return default(RectangleF);
        }

        // Attributes that are not hidden yield an empty rectangle and are not recorded.
        if (!attributes.isHidden)
        {
            return default(RectangleF);
        }

        // Recorded before the href check, so a later call with equal attributes returns the cached
        // rectangle even when no href set it.
        lastAttributes = new ElementAttributes(attributes);

        if (attributes.href != null)
        {
            _restrictedImageableBoundsTransf = _visibleSelector.GetBounds();
        }

        if (_restrictedImageableBoundsTransf.IsEmpty)
        {
            return default(RectangleF);
        }

        return _restrictedImageableBoundsTransf;
    }

    /// <summary>
    /// Runs build_polyShapes when this visible element has no outline yet. A hidden or
    /// still-missing outline yields a new empty path instead of null.
    /// </summary>
    public virtual GraphicsPath EnsureOutline(int imageIndex)
    {
        if (outlines[imageIndex] == null && cropPathsVisible[imageIndex])
        {
            build_polyShapes();
        }

        if (outlines[imageIndex] == null)
        {
            return new GraphicsPath();
        }

        return outlines[imageIndex];
    }

    #endregion
}
