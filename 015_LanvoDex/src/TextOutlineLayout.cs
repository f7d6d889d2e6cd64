/*
 * Keeps per-glyph geometry for a run of text and builds it only when first asked for: outlines,
 * item boxes, positions, transforms, visibility and padded "cached" paths. Each glyph slot has its
 * own cache arrays. SetPosition, SetTransform and SetVisible clear one slot's caches and reset the
 * shared combined values (outline, bounds, extent, styled bounds). Outline joins the visible glyph
 * paths. Extent and GetCachedPath run BuildCachedPaths, which checks whether each glyph stays on
 * the axes under its transform and whether the run forms a single row or column, and then pads
 * each glyph's path with a rectangle that spans the whole run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Every per-glyph array has one slot per segment in source, and each accessor takes a zero-based
/// glyph index into those arrays.
/// </summary>
internal class TextOutlineLayout : IPathProvider {
    private SegmentPathCache source;

    private TextLayout layout;

    /// <summary>
    /// Holds the transformed and scaled outline for each glyph, filled by GetPath2 and cleared by
    /// the setters.
    /// </summary>
    private GraphicsPath[] glyphPaths;

    private GraphicsPath[] scaledPaths;

    /// <summary>
    /// Only glyphs flagged true here go into Outline and BuildCachedPaths.
    /// </summary>
    private bool[] visible;

    private Placement[] itemBoxes;

    /// <summary>
    /// Holds the joined outline built by Outline; it is built only while this field is null.
    /// </summary>
    private GraphicsPath outline;

    /// <summary>
    /// An empty rectangle means the value has not been computed yet, and each setter puts it back
    /// to empty.
    /// </summary>
    private RectangleF bounds;

    /// <summary>
    /// Combined bounds of the padded per-glyph paths, set by BuildCachedPaths.
    /// </summary>
    private RectangleF extent;

    private RectangleF styledBounds;

    private float scale;

    private float advance;

    private float bearing;

    private DocumentInfo2 lastInfo;

    private static readonly bool legacyMode;

    private TextCursor cursor;

    /// <summary>
    /// Per-glyph offsets, read only when the index is inside the array; it starts out empty, so
    /// every lookup falls back to a zero offset.
    /// </summary>
    private PointF[] offsets;

    private PointF[] points;

    private Matrix[] transforms;

    /// <summary>
    /// Padded per-glyph paths copied in at the end of BuildCachedPaths; hidden glyphs keep null
    /// here.
    /// </summary>
    private GraphicsPath[] cachedPaths;

    public TextOutlineLayout(SegmentPathCache source, TextLayout layout, float scale, TextCursor cursor) {
        this.source = source;
        this.layout = layout;
        this.scale = scale;
        this.cursor = cursor;
        CharMetrics metrics = new CharMetrics();
        advance = metrics.ReadAdvance();
        bearing = metrics.ReadBearing();
        outline = null;
        int count = source.Count();
        // Holds one more point than there are glyphs, so a position can be stored just past the
        // last glyph; SetPosition accepts index == Count() for that slot.
        points = new PointF[count + 1];
        transforms = new Matrix[count];
        glyphPaths = new GraphicsPath[count];
        scaledPaths = new GraphicsPath[count];
        cachedPaths = new GraphicsPath[count];
        visible = new bool[count];
        itemBoxes = new Placement[count];
        bounds = default(RectangleF);
        extent = default(RectangleF);
        styledBounds = default(RectangleF);
        // All glyphs start visible, so the first Outline call takes in every glyph.
        for (int i = 0; i < count; i++) {
            visible[i] = true;
        }
        offsets = new PointF[0];
    }

    public virtual IFloatProvider Layout() {
        return layout;
    }

    public virtual LocaleSettings Source() {
        return source.Context();
    }

    public virtual int GetGlyphIndex(int index) {
        return source.GetSegmentValue(index);
    }

    public virtual int[] GetGlyphIndices(int start, int length, int[] buffer) {
        return source.GetGlyphIndices(start, length, buffer);
    }

    /// <summary>
    /// Builds the Placement once per glyph and caches it until a setter clears the slot. Its width
    /// is the X gap between this glyph's offset and the next one, times scale; for example offsets
    /// 10 and 16 with scale 2 give 12. The vertical value is advance plus bearing.
    /// </summary>
    public virtual Placement GetItemBox(int index) {
        PointF offset = default(PointF);
        RectangleF box = default(RectangleF);
        float width = default(float);
        if (itemBoxes[index] == null) {
            if (offsets.Length - 1 >= index) {
                offset = offsets[index];
            }
            // Reads the character at the cursor's start plus index, then moves the cursor back to
            // its start so later reads begin from the same place.
            char c = cursor.CharAt(cursor.StartOffset() + index);
            cursor.SetPosition(cursor.StartOffset());
            TextLayout.BuildGlyphPath(layout, c, source, index, offset);
            RectangleF rectangleF = default(RectangleF);
            box = new RectangleF(rectangleF.X * scale, rectangleF.Y * scale, rectangleF.Width * scale, rectangleF.Height * scale);
            width = 0f;
            if (offsets.Length - 1 >= index) {
                width = (float)(offsets[index + 1].X - offsets[index].X);
            }
            itemBoxes[index] = new Placement(true, width * scale, advance + bearing, box, Placement.AlignStart);
        }
        return itemBoxes[index];
    }

    /// <summary>
    /// Builds the glyph outline, maps it through the glyph's transform together with the uniform
    /// scale, and caches the result until a setter clears that index.
    /// </summary>
    public virtual GraphicsPath GetPath2(int index) {
        PointF offset = default(PointF);
        if (glyphPaths[index] == null) {
            if (offsets.Length - 1 >= index) {
                offset = offsets[index];
            }
            char c = cursor.CharAt(cursor.StartOffset() + index);
            cursor.SetPosition(cursor.StartOffset());
            TextLayout.BuildGlyphPath(layout, c, source, index, offset);
            GraphicsPath path = new GraphicsPath();
            Matrix matrix = new Matrix();
            Matrix transform = GetTransform(index);
            if (transform != null) {
                matrix = transform;
            }
            // Matrix.Scale prepends by default, so points are scaled first and then mapped by the
            // glyph transform.
            matrix.Scale(scale, scale);
            path.Transform(matrix);
            glyphPaths[index] = path;
        }
        return glyphPaths[index];
    }

    static TextOutlineLayout() {
        legacyMode = false;
    }

    /// <summary>
    /// The flag is set to false in the static constructor, and nothing in this class changes it.
    /// </summary>
    internal static bool IsLegacyMode() {
        return legacyMode;
    }

    /// <summary>
    /// Goes through GetCachedPath, so asking for one glyph's bounds can make BuildCachedPaths run
    /// for all glyphs.
    /// </summary>
    public virtual RectangleF GetBounds3(int index) {
        return GetCachedPath(index).GetBounds();
    }

    public virtual PointF GetPoint(int index) {
        return points[index];
    }

    /// <summary>
    /// Writes positions as interleaved x,y pairs starting at buffer index 0. For start 3 and count
    /// 2 it fills buffer[0..3] with x3, y3, x4, y4. A buffer passed in by the caller must hold at
    /// least 2 * count floats.
    /// </summary>
    public virtual float[] FillPositions(int start, int count, float[] buffer) {
        if (buffer == null) {
            buffer = new float[count * 2];
        }
        for (int i = start; i < start + count; i++) {
            PointF pointF = GetPoint(i);
            buffer[(i - start) * 2] = pointF.X;
            buffer[(i - start) * 2 + 1] = pointF.Y;
        }
        return buffer;
    }

    public virtual Matrix GetTransform(int index) {
        return transforms[index];
    }

    /// <summary>
    /// Follows the same steps as GetPath2 but reads and writes scaledPaths, and it transforms an
    /// entry only when one is already stored; it returns whatever that slot holds.
    /// </summary>
    public virtual GraphicsPath GetPath(int index) {
        PointF offset = default(PointF);
        if (scaledPaths[index] == null) {
            if (offsets.Length - 1 >= index) {
                offset = offsets[index];
            }
            char c = cursor.CharAt(cursor.StartOffset() + index);
            cursor.SetPosition(cursor.StartOffset());
            TextLayout.BuildGlyphPath(layout, c, source, index, offset);
            Matrix matrix = new Matrix();
            Matrix transform = GetTransform(index);
            if (transform != null) {
                matrix = transform;
            }
            matrix.Scale(scale, scale);
            if (scaledPaths[index] != null) {
                scaledPaths[index].Transform(matrix);
            }
        }
        return scaledPaths[index];
    }

    public virtual int Count() {
        return source.Count();
    }

    /// <summary>
    /// connect: false keeps each glyph as its own figure, so no line joins the end of one glyph to
    /// the start of the next.
    /// </summary>
    public virtual GraphicsPath Outline() {
        if (outline == null) {
            outline = new GraphicsPath();
            int count = Count();
            for (int i = 0; i < count; i++) {
                if (visible[i]) {
                    GraphicsPath path = GetPath2(i);
                    outline.AddPath(path, connect: false);
                }
            }
        }
        return outline;
    }

    /// <summary>
    /// GraphicsPath.Transform changes the path in place, so this moves the cached outline itself
    /// and the moves add up: two calls with dx 5 shift it by 10.
    /// </summary>
    public virtual GraphicsPath GetTranslatedOutline(float dx, float dy) {
        GraphicsPath path = Outline();
        Matrix matrix = new Matrix();
        matrix.Translate(dx, dy);
        path.Transform(matrix);
        return path;
    }

    /// <summary>
    /// An empty rectangle is the sign that bounds still need computing.
    /// </summary>
    public virtual RectangleF Bounds() {
        if (bounds.IsEmpty) {
            GraphicsPath path = new GraphicsPath();
            bounds = path.GetBounds();
        }
        return bounds;
    }

    public virtual void SetPosition(int index, PointF point) {
        points[index].X = point.X;
        points[index].Y = point.Y;
        outline = new GraphicsPath();
        bounds = default(RectangleF);
        extent = default(RectangleF);
        styledBounds = default(RectangleF);
        // The extra trailing point has no glyph caches, so only real glyph indices clear their
        // slots.
        if (index != Count()) {
            scaledPaths[index] = null;
            cachedPaths[index] = null;
            glyphPaths[index] = null;
            itemBoxes[index] = null;
        }
    }

    /// <summary>
    /// Only this glyph's caches are cleared, along with the combined values that depend on every
    /// glyph.
    /// </summary>
    public virtual void SetTransform(int index, Matrix transform) {
        transforms[index] = transform;
        outline = new GraphicsPath();
        bounds = default(RectangleF);
        scaledPaths[index] = null;
        cachedPaths[index] = null;
        glyphPaths[index] = null;
        itemBoxes[index] = null;
        extent = default(RectangleF);
        styledBounds = default(RectangleF);
    }

    public virtual void SetVisible(int index, bool value) {
        // Setting the same value again does nothing, so no caches are lost.
        if (value != visible[index]) {
            visible[index] = value;
            outline = new GraphicsPath();
            bounds = default(RectangleF);
            scaledPaths[index] = null;
            cachedPaths[index] = null;
            glyphPaths[index] = null;
            itemBoxes[index] = null;
            extent = default(RectangleF);
            styledBounds = default(RectangleF);
        }
    }

    /// <summary>
    /// Pass one gets the placement box of each visible glyph, maps three of its corners through
    /// transform and scale, and marks the glyph to skip unless the box stays on the axes. It also
    /// tracks the largest glyph width and height. Pass two widens each unskipped path to span the
    /// whole run.
    /// </summary>
    private void BuildCachedPaths() {
        GraphicsPath[] paths = new GraphicsPath[Count()];
        bool[] skip = new bool[Count()];
        float maxWidth = -1f;
        float maxHeight = -1f;
        for (int i = 0; i < Count(); i++) {
            if (!visible[i]) {
                paths[i] = null;
                continue;
            }
            Matrix transform = GetTransform(i);
            Placement placement = GetItemBox(i);
            // The placement values are stored already scaled, so they are divided by scale here
            // because the matrix below scales again.
            RectangleF box = new RectangleF(0f, -advance / scale, placement.HorizontalPosition / scale, placement.VerticalPosition / scale);
            // A glyph with no area takes the skip flag of the glyph before it; the first glyph is
            // skipped.
            if (box.Width <= 0f && box.Height <= 0f) {
                if (i <= 0) {
                    skip[i] = true;
                } else {
                    skip[i] = skip[i - 1];
                }
                continue;
            }
            PointF origin = new PointF(box.X, box.Y);
            PointF right = new PointF(box.Width, box.Y);
            PointF bottom = new PointF(box.X, box.Height);
            Matrix matrix = new Matrix();
            if (transform != null) {
                matrix = transform;
            }
            matrix.Scale(scale, scale);
            paths[i].Transform(matrix);
            PointF origin2 = default(PointF);
            PointF right2 = default(PointF);
            PointF bottom2 = default(PointF);
            matrix.TransformPoints(new PointF[2] {
                origin,
                origin2
            });
            matrix.TransformPoints(new PointF[2] {
                right,
                right2
            });
            matrix.TransformPoints(new PointF[2] {
                bottom,
                bottom2
            });
            float dxRight = origin2.X - right2.X;
            float dxBottom = origin2.X - bottom2.X;
            float dyRight = origin2.Y - right2.Y;
            float dyBottom = origin2.Y - bottom2.Y;
            // Within a 0.001 tolerance, the box is either aligned with the axes or turned by a
            // quarter turn. Only then is the glyph padded.
            if ((Math.Abs(dxRight) < 0.001 && Math.Abs(dyBottom) < 0.001) || (Math.Abs(dxBottom) < 0.001 && Math.Abs(dyRight) < 0.001)) {
                skip[i] = false;
            } else {
                skip[i] = true;
            }
            RectangleF itemBounds = paths[i].GetBounds();
            if (itemBounds.Width > maxWidth) {
                maxWidth = itemBounds.Width;
            }
            if (itemBounds.Height > maxHeight) {
                maxHeight = itemBounds.Height;
            }
        }
        GraphicsPath combined = new GraphicsPath();
        for (int i = 0; i < Count(); i++) {
            if (paths[i] != null) {
                combined.AddPath(paths[i], connect: false);
            }
        }
        extent = combined.GetBounds();
        // A run less than 1.5 times as tall as its tallest glyph counts as one horizontal row. For
        // example, a tallest glyph of 10 and a run height of 12 (under 15) pad each glyph to the
        // full row height.
        if (extent.Height < maxHeight * 1.5) {
            for (int i = 0; i < Count(); i++) {
                if (skip[i] || paths[i] == null) {
                    continue;
                }
                RectangleF current = paths[i].GetBounds();
                float left = current.X;
                float width = current.Width;
                if (i < Count() - 1 && paths[i + 1] != null) {
                    RectangleF next = paths[i + 1].GetBounds();
                    if (next.X > left) {
                        float gap = next.X - left;
                        // If the next glyph starts within 15% of this glyph's width, the rectangle
                        // is widened by half the difference. For width 10 and gap 11 that gives
                        // 10.5.
                        if (gap < width * 1.15 && gap > width * 0.85) {
                            float half = (gap - width) * 0.5f;
                            width += half;
                        }
                    }
                }
                paths[i].AddRectangle(new RectangleF(left, extent.Y, width, extent.Height));
            }
        } else if (extent.Width < maxWidth * 1.5) {
            for (int i = 0; i < Count(); i++) {
                if (skip[i] || paths[i] == null) {
                    continue;
                }
                RectangleF current = paths[i].GetBounds();
                float top = current.Y;
                float height = current.Height;
                if (i < Count() - 1 && paths[i + 1] != null) {
                    RectangleF next = paths[i + 1].GetBounds();
                    if (next.Y > top) {
                        float gap = next.Y - top;
                        if (gap < height * 1.15 && gap > height * 0.85) {
                            float half = (gap - height) * 0.5f;
                            height += half;
                        }
                    }
                }
                paths[i].AddRectangle(new RectangleF(extent.X, top, extent.Width, height));
            }
        }
        Array.Copy(paths, 0, cachedPaths, 0, Count());
    }

    /// <summary>
    /// Runs the full BuildCachedPaths pass the first time, and again after any setter has reset the
    /// extent.
    /// </summary>
    public virtual RectangleF Extent() {
        if (extent.IsEmpty) {
            BuildCachedPaths();
        }
        return extent;
    }

    public virtual bool IsVisible(int index) {
        return visible[index];
    }

    /// <summary>
    /// The result depends on the property read at the first character. An equivalent property
    /// returns the cached bounds. A null or inactive property returns an empty rectangle without
    /// changing the cache.
    /// </summary>
    public virtual RectangleF GetStyledBounds(TextCursor textCursor) {
        textCursor.FirstChar();
        DocumentInfo2 item = (DocumentInfo2)textCursor.GetProperty(LanvoDex.Actions.PdfNamedAction.b("", 17));
        if (DocumentInfo2.AreEquivalent(item, lastInfo)) {
            return styledBounds;
        }
        if (item == null) {
            return default(RectangleF);
        }
        if (!item.IsActive) {
            return default(RectangleF);
        }
        // The copy is stored before the bounds are worked out, so a later equivalent property
        // returns whatever this call leaves in styledBounds.
        lastInfo = new DocumentInfo2(item);
        if (item.Email != null) {
            styledBounds = outline.GetBounds();
        }
        if (styledBounds.IsEmpty) {
            return default(RectangleF);
        }
        // A zero-width or zero-height result is dropped to empty, so it is never cached as real
        // bounds.
        if (styledBounds.Width == 0f || styledBounds.Height == 0f) {
            styledBounds = default(RectangleF);
        }
        return styledBounds;
    }

    /// <summary>
    /// Only a visible glyph with no cached path triggers a rebuild. A hidden glyph, or one that is
    /// still null, gets a new empty path, so callers never receive null.
    /// </summary>
    public virtual GraphicsPath GetCachedPath(int index) {
        if (cachedPaths[index] == null && visible[index]) {
            BuildCachedPaths();
        }
        if (cachedPaths[index] == null) {
            return new GraphicsPath();
        }
        return cachedPaths[index];
    }
}
