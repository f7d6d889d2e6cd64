/*
 * Turns a stream of GDI-style drawing calls into a tree of elements under one root bkk group. ᜋ
 * returns that group scaled from the source frame to the target size, and ᜌ returns it with no
 * transform. Most calls build a standalone sprᲨ, take pen, brush, fill mode and transform from the
 * wo returned by ᜐ().ᜁ(), and append it through AddElement, so call order is drawing order.
 * Between ᜁ (begin) and ᜅ (end) of a path bracket, line and polygon calls add points to
 * currentFigure, ᜀ(bool) moves each finished figure into currentPath, and ᜂ, ᜆ, ᜄ or the region
 * call consume that path. trackCurrentPosition, read once from settings, picks the ast builder
 * variant and makes new figures start at the current position.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Text;

internal class sprᷛ : ew
{
    readonly SizeF targetSize;
    readonly bkp sourceFrame;
    /// <summary>
    /// True between ᜁ and ᜅ. While set, line and poly calls add to currentFigure instead of
    /// emitting standalone shapes. FlushPath nulls currentPath but leaves this flag set.
    /// </summary>
    private bool pathOpen;
    private bkk rootGroup;
    /// <summary>
    /// Figure under construction. Null means the next adding call creates one through EnsureFigure.
    /// </summary>
    private spr᧓ currentFigure;
    /// <summary>
    /// Collects finished figures. It becomes null once handed to AddElement or to the context's
    /// region call, and after that the fill and stroke calls return early.
    /// </summary>
    private sprᲨ currentPath;
    bool trackCurrentPosition;

    internal sprᷛ(bkp source, SizeF size, bool baseFlag, sprᨇ settings)
        : base(source, baseFlag)
    {
        this.sourceFrame = source;
        this.targetSize = size;
        this.trackCurrentPosition = settings.ᜅ();
        // Builds the root group at once, so ᜋ and ᜌ have a group even if no drawing call ever
        // arrives.
        this.ResetContent();
    }

    internal PointF ᜎ()
    {
        return ᜐ().ᜂ();
    }

    internal void ᜁ(PointF point)
    {
        ᜐ().ᜁ(point);
    }

    internal bkk ᜋ()
    {
        // Example: a target of 200x100 over a frame 400 wide and 50 high at (10,20) gives scales
        // 0.5 and 2. The prepended translation by (-10,-20) moves the frame corner to (0,0) before
        // scaling.
        float scaleX = this.targetSize.Width / this.sourceFrame.ᜎ().Width;
        float scaleY = this.targetSize.Height / this.sourceFrame.ᜎ().Height;
        this.rootGroup.ᜀ(new bpx(scaleX, 0f, 0f, scaleY, 0f, 0f));
        this.rootGroup.ᜀ().ᜀ(-(this.sourceFrame.ᜎ().X), -(this.sourceFrame.ᜎ().Y), MatrixOrder.Prepend);
        return this.rootGroup;
    }

    internal bkk ᜌ()
    {
        this.rootGroup.ᜀ((bpx)null);
        return this.rootGroup;
    }

    public void ᜍ()
    {
        this.ResetContent();
    }

    void ResetContent()
    {
        this.rootGroup = new bkk();
        // Each fresh root group is given a rectangle path built from the source frame bounds.
        this.rootGroup.ᜀ(sprᲨ.ᜂ(this.sourceFrame.ᜎ()));
    }

    internal override void ᜀ(PointF origin, string text, SizeF[] advances, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        wo context = ᜐ().ᜁ();
        // With UpdateCP set in the context's alignment, the passed origin is ignored further down.
        bool updateCurrentPosition = (context.kjc() & GdiTextAlign.UpdateCP) != 0;
        text = ReplaceControlCharacters(text);
        if (advances == null)
        {
            // Without caller advances, each character is measured through the context.
            advances = this.MeasureCharacters(text);
        }
        SizeF textSize = this.SumSizes(advances);
        SizeF boxSize = this.GetTextBoxSize(textSize);
        if (updateCurrentPosition)
        {
            // Text starts at the current position. The position then moves on by sprḬ.ᜀ of the
            // summed text size, and this happens before the transform is derived.
            origin = ᜐ().ᜂ();
            ᜐ().ᜁ(sprḬ.ᜀ(origin, textSize));
        }
        bpx transform = context.ᜀ(origin, boxSize, graphicsMode, scaleX, scaleY);
        // The background is added before the text, so it comes earlier in the root group.
        this.DrawTextBackground(boxSize, transform);
        this.AddTextElement(text, advances, transform, graphicsMode, scaleX, scaleY);
    }

    string ReplaceControlCharacters(string text)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (int current in new zc(text))
        {
            // Codes 0–31 and 128–159 pass through as plain chars. Every other code is replaced by
            // sprᝫ.ᜂ; for example, 9 stays a tab and 65 is mapped.
            stringBuilder.Append(this.IsControlCharacter(current) ? Convert.ToChar(current).ToString() : sprᝫ.ᜂ(current));
        }
        return stringBuilder.ToString();
    }

    bool IsControlCharacter(int code)
    {
        return (code >= 0 && code <= 31) || (code >= 128 && code <= 159);
    }

    SizeF[] MeasureCharacters(string text)
    {
        ArrayList arrayList = new ArrayList();
        foreach (int current in new zc(text))
        {
            SizeF sizeF = ᜐ().ᜁ().ᜀ(sprᝫ.ᜂ(current));
            // Height is stored as zero, so SumSizes yields the total width with zero height. For
            // widths 5 and 7 that is (12,0), and GetTextBoxSize then supplies the height.
            arrayList.Add(new SizeF(sizeF.Width, 0f));
        }
        return (SizeF[])arrayList.ToArray(typeof(SizeF));
    }

    SizeF SumSizes(SizeF[] sizes)
    {
        SizeF result = new SizeF(0f, 0f);
        for (int i = 0; i < sizes.Length; i++)
        {
            result += sizes[i];
        }
        return result;
    }

    SizeF GetTextBoxSize(SizeF size)
    {
        // Height comes only from the font term kja().ᜇ(); for example, (12,0) becomes (12, ᜇ()).
        return new SizeF(size.Width, size.Height + ᜐ().ᜁ().kja().ᜇ());
    }

    void AddTextElement(string text, SizeF[] advances, bpx transform, GdiGraphicsMode graphicsMode, float scaleX, float scaleY)
    {
        wo context = ᜐ().ᜁ();
        bkk group = new bkk();
        group.ᜀ(transform);
        et textElement = new et(context.kja(), context.kjb(), atv.ទ, default(PointF), text, 0f);
        group.ᜁ(textElement);
        this.AddElement(group);
    }

    void DrawTextBackground(SizeF size, bpx transform)
    {
        // No background is drawn when ᜟ().ᜁ() is zero.
        if (ᜐ().ᜁ().ᜟ().ᜁ() == 0)
        {
            return;
        }
        sprᲨ background = this.CreateTextBackground(default(PointF), size);
        background.ᜀ(new att(ᜐ().ᜁ().ᜟ()));
        background.ᜀ(transform.ᜎ());
        this.AddElement(background);
    }

    sprᲨ CreateTextBackground(PointF origin, SizeF size)
    {
        // The rectangle starts kja().ᜃ() above the origin. Callers pass (0,0), so its top is at
        // -ᜃ() and it spans the full box size in the text transform's space.
        return sprᲨ.ᜂ(new RectangleF(new PointF(origin.X, origin.Y - ᜐ().ᜁ().kja().ᜃ()), size));
    }

    internal override void ᜀ(PointF point, atv color)
    {
        sprᲨ path = sprᲨ.ᜁ(point, point);
        path.ᜀ(new aob(color));
        this.DrawShape(path, false, false);
    }

    internal override void ᜀ(PointF point)
    {
        if (!this.pathOpen)
        {
            // Outside a path bracket, the segment from the current position is emitted at once,
            // stroked only.
            sprᲨ line = sprᲨ.ᜁ(ᜐ().ᜂ(), point);
            this.DrawShape(line, true, false);
            return;
        }
        EnsureFigure();
        PointF[] points = new PointF[]
        {
            ᜐ().ᜂ(),
            point
        };
        if (!this.trackCurrentPosition)
        {
            this.currentFigure.ᜃ(points);
            return;
        }
        // In tracking mode the figure is passed by ref, so spr᧓.ᜁ may replace it.
        spr᧓.ᜁ(ref this.currentFigure, points);
    }

    internal override void ᜂ(RectangleF bounds)
    {
        sprᲨ path = sprᲨ.ᜂ(bounds);
        // Stroke and fill.
        this.DrawShape(path, true, true);
    }

    internal override void ᜁ(RectangleF bounds)
    {
        sprᲨ path = sprᲨ.ᜂ(bounds);
        // Fill only.
        this.DrawShape(path, false, true);
    }

    internal override void ᜀ(RectangleF bounds)
    {
        sprᲨ path = sprᲨ.ᜂ(bounds);
        // Fill only, using the context's ᜟ() brush instead of kiy(), provided kiy() is not null.
        this.DrawShape(path, false, true, true);
    }

    internal override void ᜀ(sprᬂ region, aob pen, xm brush)
    {
        sprᲨ path = new sprᲨ();
        for (int i = 0; i < region.ᜁ().Count; i++)
        {
            // Each rectangle of the region becomes its own figure. The caller's pen and brush are
            // used as given, bypassing the pen copy in the other DrawShape overload.
            path.ᜁ(spr᧓.ᜀ((RectangleF)region.ᜁ()[i]));
        }
        this.DrawShape(path, pen, brush);
    }

    internal override void ᜂ(PointF[] points)
    {
        // An empty array adds nothing.
        if (points.Length <= 0)
        {
            return;
        }
        if (!this.pathOpen)
        {
            sprᲨ path;
            if (this.trackCurrentPosition)
            {
                path = ast.ᜀ(points, false);
            }
            else
            {
                path = ast.ᜁ(points, false);
            }
            this.DrawShape(path, true, false);
            return;
        }
        EnsureFigure();
        if (!this.trackCurrentPosition)
        {
            this.currentFigure.ᜃ(points);
            return;
        }
        spr᧓.ᜁ(ref this.currentFigure, points);
    }

    internal override void ᜀ(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        if (!this.pathOpen)
        {
            sprᲨ path;
            if (this.trackCurrentPosition)
            {
                path = ast.ᜀ(points);
            }
            else
            {
                path = ast.ᜁ(points);
            }
            this.DrawShape(path, true, false);
            return;
        }
        if (!this.trackCurrentPosition)
        {
            EnsureFigure();
            this.currentFigure.ᜂ(points);
            return;
        }
        // Setting the current position to the first point before EnsureFigure makes a newly
        // created tracking figure begin at that point.
        ᜁ(points[0]);
        EnsureFigure();
        spr᧓.ᜀ(ref this.currentFigure, points);
    }

    internal override void ᜀ(PointF[][] polylines)
    {
        if (!this.pathOpen)
        {
            sprᲨ path;
            if (this.trackCurrentPosition)
            {
                path = ast.ᜀ(polylines, false);
            }
            else
            {
                path = ast.ᜁ(polylines, false);
            }
            this.DrawShape(path, true, false);
            return;
        }
        if (!this.trackCurrentPosition)
        {
            // Each polyline becomes its own figure, ended unclosed before the next one starts.
            for (int j = 0; j < polylines.Length; j++)
            {
                PointF[] array = polylines[j];
                EnsureFigure();
                this.currentFigure.ᜃ(array);
                this.ᜀ(false);
            }
            return;
        }
        // In tracking mode all polylines are appended to a single figure.
        EnsureFigure();
        for (int i = 0; i < polylines.Length; i++)
        {
            spr᧓.ᜁ(ref this.currentFigure, polylines[i]);
        }
    }

    internal override void ᜁ(PointF[] points)
    {
        if (points.Length <= 0)
        {
            return;
        }
        // Only non-tracking mode adds polygons to the open path as closed figures. In tracking
        // mode a polygon is emitted standalone even inside a bracket.
        if (this.pathOpen && !this.trackCurrentPosition)
        {
            EnsureFigure();
            this.currentFigure.ᜃ(points);
            this.ᜀ(true);
            return;
        }
        sprᲨ path;
        if (this.trackCurrentPosition)
        {
            path = ast.ᜀ(points, true);
        }
        else
        {
            path = ast.ᜁ(points, true);
        }
        if (this.trackCurrentPosition)
        {
            // The first figure of the new path becomes currentFigure. The cast throws
            // InvalidCastException unless ast.ᜀ returned an sprἝ.
            this.currentFigure = (spr᧓)((sprἝ)path).ᜀ(0);
        }
        this.DrawShape(path, true, true);
    }

    internal override void ᜁ(PointF[][] polygons)
    {
        if (polygons.Length <= 0)
        {
            return;
        }
        // Each polygon is added and closed as a separate figure.
        if (this.pathOpen && !this.trackCurrentPosition)
        {
            for (int i = 0; i < polygons.Length; i++)
            {
                PointF[] array = polygons[i];
                EnsureFigure();
                this.currentFigure.ᜃ(array);
                this.ᜀ(true);
            }
            return;
        }
        sprᲨ path;
        if (this.trackCurrentPosition)
        {
            path = ast.ᜀ(polygons, true);
        }
        else
        {
            path = ast.ᜁ(polygons, true);
        }
        this.DrawShape(path, true, true);
    }

    internal override void ᜂ(RectangleF bounds, PointF startPoint, PointF endPoint)
    {
        // Empty bounds draw nothing. The two later overloads taking bounds have no such check.
        if (bounds.IsEmpty)
        {
            return;
        }
        sprᲨ path;
        if (this.trackCurrentPosition)
        {
            path = ast.ᜅ(bounds, startPoint, endPoint);
        }
        else
        {
            path = ast.ᜆ(bounds, startPoint, endPoint);
        }
        this.DrawShape(path, true, false);
    }

    internal override void ᜃ(RectangleF bounds)
    {
        if (bounds.IsEmpty)
        {
            return;
        }
        sprᲨ path;
        if (this.trackCurrentPosition)
        {
            path = ast.ᜀ(bounds);
        }
        else
        {
            path = ast.ᜁ(bounds);
        }
        this.DrawShape(path, true, true);
    }

    internal override void ᜁ(RectangleF bounds, PointF startPoint, PointF endPoint)
    {
        if (bounds.IsEmpty)
        {
            return;
        }
        sprᲨ path;
        if (this.trackCurrentPosition)
        {
            path = ast.ᜂ(bounds, startPoint, endPoint);
        }
        else
        {
            path = ast.ᜃ(bounds, startPoint, endPoint);
        }
        this.DrawShape(path, true, true);
    }

    internal override void ᜀ(RectangleF bounds, PointF startPoint, PointF endPoint)
    {
        sprᲨ path;
        if (!this.trackCurrentPosition)
        {
            path = ast.ᜁ(bounds, startPoint, endPoint);
        }
        else
        {
            path = ast.ᜀ(bounds, startPoint, endPoint);
        }
        this.DrawShape(path, true, true);
    }

    internal override void ᜀ(RectangleF bounds, SizeF corner)
    {
        sprᲨ path;
        if (!this.trackCurrentPosition)
        {
            path = ast.ᜁ(bounds, corner);
        }
        else
        {
            path = ast.ᜀ(bounds, corner);
        }
        this.DrawShape(path, true, true);
    }

    internal override void ᜀ(RectangleF source, RectangleF destination, byte[] imageData)
    {
        bkk group = new bkk();
        PointF location = new PointF(destination.Left, destination.Top);
        SizeF size = new SizeF(destination.Width, destination.Height);
        sprὐ image = new sprὐ(location, size, imageData);
        group.ᜁ(image);
        // The image group uses the context transform instead of going through DrawShape, so no
        // pen, brush or fill mode is attached.
        group.ᜀ(ᜐ().ᜁ().ᜌ().ᜉ().ᜎ());
        this.AddElement(group);
    }

    internal override void ᜀ(RectangleF source, RectangleF destination, bpx transform, byte[] imageData)
    {
        bkk group = new bkk();
        PointF location = new PointF(destination.Left, destination.Top);
        SizeF size = new SizeF(destination.Width, destination.Height);
        sprὐ image = new sprὐ(location, size, imageData);
        group.ᜁ(image);
        group.ᜀ(ᜐ().ᜁ().ᜌ().ᜉ().ᜎ());
        // The caller's transform is prepended to the context transform already on the group.
        group.ᜀ().ᜀ(transform, MatrixOrder.Prepend);
        this.AddElement(group);
    }

    void DrawShape(sprᲨ path, bool stroke, bool fill)
    {
        this.DrawShape(path, stroke, fill, false);
    }

    void DrawShape(sprᲨ path, bool stroke, bool fill, bool useBackground)
    {
        wo context = ᜐ().ᜁ();
        aob pen;
        if (stroke)
        {
            // The context pen is copied through the static ᜀ, so later changes to the copy do not
            // reach the context object.
            pen = sprᷛ.ᜀ(context.kix());
        }
        else
        {
            pen = null;
        }
        xm brush;
        if (fill)
        {
            brush = context.kiy();
        }
        else
        {
            brush = null;
        }
        // The substitution happens only when filling was requested, so a stroke-only call never
        // gains a background fill.
        if (useBackground && brush != null)
        {
            brush = new att(context.ᜟ());
        }
        this.DrawShape(path, pen, brush);
    }

    /// <summary>
    /// Copies a pen field by field. Null input gives null.
    /// </summary>
    public static aob ᜀ(aob pen)
    {
        if (pen == null)
        {
            return null;
        }
        aob result = null;
        try
        {
            if (pen.ᜐ != 0)
            {
                // A nonzero ᜐ makes the copy start from ᜌ(); otherwise it starts from ᜎ().
                result = new aob(pen.ᜌ(), pen.ᜀ());
            }
            else
            {
                result = new aob(pen.ᜎ(), pen.ᜀ());
            }
            if (pen.ᜌ() != null)
            {
                result.ᜀ(pen.ᜌ());
            }
            result.ᜀ(pen.ᜁ());
            result.ᜁ(pen.ᜃ());
            result.ᜀ(pen.ᜇ());
            result.ᜁ(pen.ᜂ());
            if (pen.ᜍ() != 0)
            {
                // ᜋ() is copied only when ᜍ() is nonzero, and before ᜍ() itself is set.
                result.ᜁ(pen.ᜋ());
            }
            result.ᜀ(pen.ᜍ());
            result.ᜀ(pen.ᜄ());
            result.ᜀ(pen.ᜅ());
            result.ᜐ = pen.ᜐ;
        }
        catch
        {
        }
        // Any exception is swallowed. The result is null if construction failed, or a partly
        // filled copy if a later setter threw; DrawShape treats null as no stroke.
        return result;
    }

    void DrawShape(sprᲨ path, aob pen, xm brush)
    {
        // With neither pen nor brush, the path is dropped and nothing is added.
        if (pen == null && brush == null)
        {
            return;
        }
        path.ᜀ(pen);
        path.ᜀ(brush);
        wo context = ᜐ().ᜁ();
        path.ᜀ(spr⃜.ᜀ(context.ᜅ()));
        path.ᜀ(context.ᜌ().ᜉ().ᜎ());
        this.AddElement(path);
    }

    internal override void ᜀ(GdiFillMode fillMode)
    {
        // The context's fill mode is applied only while a bracket is open; otherwise the call has
        // no effect.
        if (this.pathOpen)
        {
            this.currentPath.ᜀ(spr⃜.ᜀ(ᜐ().ᜁ().ᜅ()));
        }
    }

    void EnsureFigure()
    {
        if (this.currentFigure == null)
        {
            // In tracking mode a new figure starts at the current position; otherwise it starts
            // empty.
            if (this.trackCurrentPosition)
            {
                this.currentFigure = new spr᧓(this.ᜎ());
                return;
            }
            this.currentFigure = new spr᧓();
        }
    }

    internal override void ᜃ()
    {
        this.ᜀ(true);
    }

    internal override void ᜁ()
    {
        // Begin path: any unfinished figure from before is discarded, not added.
        this.pathOpen = true;
        this.currentPath = new sprᲨ();
        this.currentFigure = null;
    }

    internal override void ᜅ()
    {
        // The figure is ended first and the transform applied while pathOpen is still true,
        // because ApplyPathTransform returns early once the flag is false.
        this.ᜀ(false);
        this.ApplyPathTransform();
        this.pathOpen = false;
    }

    internal override void ᜀ()
    {
        this.ApplyPathTransform();
    }

    void ApplyPathTransform()
    {
        if (!this.pathOpen)
        {
            return;
        }
        if (bpx.ᜁ(this.currentPath.ᜁ(), null))
        {
            this.currentPath.ᜀ(ᜐ().ᜁ().ᜌ().ᜉ().ᜎ());
        }
    }

    public override void ᜀ(bool closeFigure)
    {
        // With no figure there is nothing to move into the path.
        if (this.currentFigure == null)
        {
            return;
        }
        this.currentFigure.ᜀ(closeFigure);
        if (this.currentPath == null && this.trackCurrentPosition)
        {
            // A replacement path is created only in tracking mode.
            this.currentPath = new sprᲨ();
        }
        this.currentPath.ᜁ(this.currentFigure);
        this.currentFigure = null;
    }

    internal override void ᜂ()
    {
        xm brush = ᜐ().ᜁ().kiy();
        if (this.currentPath == null || brush == null)
        {
            return;
        }
        // Fill closes the figure before attaching the context brush.
        this.ᜀ(true);
        this.currentPath.ᜀ(brush);
        this.FlushPath();
    }

    internal override void ᜆ()
    {
        aob pen = ᜐ().ᜁ().kix();
        if (this.currentPath == null || pen == null)
        {
            return;
        }
        // Stroke leaves the figure unclosed.
        this.ᜀ(false);
        this.currentPath.ᜀ(pen);
        this.FlushPath();
    }

    internal override void ᜄ()
    {
        xm brush = ᜐ().ᜁ().kiy();
        aob pen = ᜐ().ᜁ().kix();
        if (this.currentPath == null)
        {
            return;
        }
        // Either kiy() or kix() may be null here, but at least one is set.
        if (brush == null && pen == null)
        {
            return;
        }
        this.ᜀ(false);
        this.currentPath.ᜀ(brush);
        this.currentPath.ᜀ(pen);
        this.FlushPath();
    }

    void FlushPath()
    {
        this.AddElement(this.currentPath);
        // Nulling the path makes later fill, stroke or region calls return early until ᜁ starts a
        // new one.
        this.currentPath = null;
    }

    internal override void ᜀ(GdiRegionMode regionMode)
    {
        if (this.currentPath == null)
        {
            return;
        }
        bool flag = true;
        // The figure is closed, and the whole path goes to the context's region call instead of
        // being drawn.
        this.ᜀ(flag);
        ᜐ().ᜁ().ᜀ(this.currentPath, regionMode);
        this.currentPath = null;
    }

    void AddElement(sprᮠ element)
    {
        bkk group = new bkk();
        // Each element gets its own group carrying the context's ᜆ() value, then is appended to
        // the root in call order.
        group.ᜀ(ᜐ().ᜁ().ᜆ());
        group.ᜁ(element);
        this.rootGroup.ᜁ(group);
    }
}
