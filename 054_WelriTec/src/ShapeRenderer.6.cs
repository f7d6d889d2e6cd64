/*
 * Turns a shape tree into a tree of GroupElement drawing elements. RenderNode climbs from the
 * requested shape to its top-level ancestor and hands that to RenderShape. RenderShape sends group
 * shapes to RenderGroup, which recurses into each child with a combined transform. Other shapes go
 * to RenderSingleShape, which builds a LayoutContext, walks the path segments against one shared
 * point array, and splits the result into fills, an image and strokes. Every rendered shape is
 * stored through RegisterEntry with an ImageWriter and later read back with ExportEntry. Because
 * the context and rootWriter fields hold per-call state, one instance renders one tree at a time,
 * and the segment handlers must run in segment order since they share the point index and the
 * current point.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using PathType = WelriTec.Fields.Shape.PathType;

internal class ShapeRenderer : ShapeLayoutBase
{
    /// <summary>
    /// Replaced for every non-group shape in InitializeContext. All segment, fill, stroke and
    /// border helpers read it, so they are only valid after InitializeContext has run for the shape
    /// being drawn.
    /// </summary>
    private LayoutContext context;
    private readonly TextBoxLayout textBoxLayout;
    /// <summary>
    /// Set by RenderNode. When the traversal reaches the requested shape, RenderShape swaps this
    /// writer in, so the size, clip and registered entry land on the caller's writer instead of on
    /// a fresh one.
    /// </summary>
    private LayoutWriter rootWriter;
    /// <summary>
    /// Read only in RenderText, where it selects AlternateTextRenderer over TextRenderer.
    /// </summary>
    private readonly bool useAlternateTextRenderer;

    /// <summary>
    /// The host is handed straight to TextBoxLayout. The static Render passes null, which
    /// InitializeContext checks through IsHostAvailable before auto-fitting text boxes.
    /// </summary>
    internal ShapeRenderer(TextBoxHost host, IEntryContext entryContext, Hashtable cache, bool useAlternateTextRenderer) : base(entryContext, cache)
    {
        this.textBoxLayout = new TextBoxLayout(host);
        this.useAlternateTextRenderer = useAlternateTextRenderer;
    }

    /// <summary>
    /// Uses the document's CanvasCache as the entry cache, no text box host and the default text
    /// renderer. It goes through RenderRoot, so the entry stays registered afterwards.
    /// </summary>
    internal static GroupElement Render(LayoutWriter writer, IEntryContext entryContext)
    {
        ShapeObject2 shape = writer.GetShape();
        WelriTec.Document document = shape.Document;
        ShapeRenderer renderer = new ShapeRenderer(null, entryContext, document.CanvasCache, false);
        return renderer.RenderRoot(writer);
    }

    internal GroupElement RenderRoot(LayoutWriter writer)
    {
        return this.RenderNode(writer, true);
    }

    /// <summary>
    /// A hidden shape yields an empty group and registers nothing. An entry already registered for
    /// the writer is returned as is. Otherwise the whole top-level tree is rendered so that a
    /// nested shape picks up its ancestors' transforms, and the entry for the requested writer is
    /// then read back. With keepEntry false, the entry of the top-level ancestor is removed after
    /// the result is taken.
    /// </summary>
    internal GroupElement RenderNode(LayoutWriter writer, bool keepEntry)
    {
        ShapeObject2 shape = writer.GetShape();
        this.rootWriter = writer;
        if (shape.IsHidden())
        {
            return new GroupElement();
        }
        GroupElement existing = ExportEntry(writer, false);
        if (existing != null)
        {
            return existing;
        }
        // Each ParentObject on the way up is cast to ShapeObject2, so every non-top-level shape
        // must have such a parent or the cast throws.
        while (!shape.IsTopLevel())
        {
            shape = (ShapeObject2)shape.ParentObject;
        }
        // A new writer is made only for an ancestor. When the requested shape is itself top-level,
        // its own writer is used directly.
        this.RenderShape(shape != writer.GetShape() ? new LayoutWriter(shape) : writer, ViewTransform.CreateDefault(), false);
        // The render above registered an entry for every shape it visited, including the requested
        // one, which is why this lookup finds it.
        GroupElement result = ExportEntry(writer, false);
        if (!keepEntry)
        {
            UnregisterEntry(shape);
        }
        return result;
    }

    private GroupElement RenderShape(LayoutWriter writer, ViewTransform transform, bool clip)
    {
        // Shapes are compared by reference, so only the exact shape object held by rootWriter gets
        // the caller's writer.
        if (writer.GetShape() == this.rootWriter.GetShape())
        {
            writer = this.rootWriter;
        }
        GroupElement result;
        if (writer.GetShape().GetShapeType() == WelriTec.Fields.Shape.ShapeType.Group)
        {
            result = this.RenderGroup(writer, transform, clip);
        }
        else
        {
            result = this.RenderSingleShape(writer, transform, clip);
        }
        return result;
    }

    /// <summary>
    /// The size comes from the writer, or from the group itself when the writer's size is empty.
    /// Children are placed by the group's sized matrix with the parent's source matrix appended, so
    /// child coordinates pass through the group first and then the parent. Scale is the size over
    /// the coordinate extent times the rotated parent scale; for example, width 200, coordinate
    /// width 1000 and a rotated scale of 1 give scaleX 0.2. Rotation adds up down the tree.
    /// </summary>
    private GroupElement RenderGroup(LayoutWriter writer, ViewTransform transform, bool clip)
    {
        GroupShape group = (GroupShape)writer.GetShape();
        SizeF size = writer.GetSize().IsEmpty ? group.GetSize() : writer.GetSize();
        Transform2 childTransform = ShapeLayout.CreateSizedMatrix(group, size, false);
        childTransform.Multiply(transform.Source(), MatrixOrder.Append);
        SizeF scaledSize = ShapeLayout.GetRotatedSize(group, transform.ScaleX(), transform.ScaleY());
        float scaleX = (float)(size.Width / group.GetCoordWidth()) * scaledSize.Width;
        float scaleY = (float)(size.Height / group.GetCoordHeight()) * scaledSize.Height;
        float rotation = (float)(group.GetRotation() + transform.Rotation());
        bool clipChildren = writer.IsClipped();
        PolygonSet clipPolygons = new PolygonSet();
        GroupElement result = new GroupElement();
        // Non-null only when this writer is clipped and the group has wrap points.
        PointF[] clipPoints = GetClipPoints(group, size, clipChildren, rotation);

        foreach (ShapeObject2 child in group.GetChildren())
        {
            // A child with flow 0 inherits a non-zero group flow. The child object itself is
            // changed, so the inherited value persists after rendering.
            if ((int)group.GetLayoutFlow() != 0 && (int)child.GetLayoutFlow() == 0)
            {
                child.SetLayoutFlow(group.GetLayoutFlow());
            }
            LayoutWriter childWriter = new LayoutWriter(child);
            // A child is asked to clip only when the group has no wrap polygon of its own and
            // clipping was requested either by the parent call or by this writer.
            GroupElement rendered = this.RenderShape(childWriter, new ViewTransform(childTransform, scaleX, scaleY, rotation), clipPoints == null && (clip || clipChildren));
            // Reads the entry the recursive call just registered. Its transform places the child's
            // clip polygon in group space.
            GroupElement exported = ExportEntry(childWriter, false);
            Polygon childClip = childWriter.GetClipPolygon();
            if (childClip != null)
            {
                childClip.SetTransform(exported.GetTransform());
                clipPolygons.Add(childClip);
            }
            result.Add(rendered);
        }

        ImageWriter imageWriter = new ImageWriter(result);
        imageWriter.Attach(writer);
        Polygon clipPolygon;
        // A group wrap polygon takes precedence. Otherwise the clip is whatever
        // PolygonClipper.ExtractFirstPolygon returns from the children's polygons, which may be an
        // empty set.
        if (clipPoints != null)
        {
            clipPolygon = new Polygon(clipPoints);
        }
        else
        {
            clipPolygon = PolygonClipper.ExtractFirstPolygon(clipPolygons);
        }
        imageWriter.SetClip(clipPolygon);
        RegisterEntry(writer.GetShape(), imageWriter);
        return result;
    }

    /// <summary>
    /// Returns null when clipping is off or the group has no wrap points. Points are divided by
    /// 21600 on each axis and multiplied by the size, then rotated about the centre. For example,
    /// with size 200x100 the point (10800, 21600) becomes (100, 100) before rotation. The array
    /// from GetWrapPoints is transformed in place.
    /// </summary>
    private static PointF[] GetClipPoints(GroupShape group, SizeF size, bool clip, float rotation)
    {
        PointF[] points = clip ? group.GetWrapPoints() : null;
        if (points == null)
        {
            return points;
        }
        Transform2 matrix = new Transform2();
        matrix.Scale(size.Width / 21600f, size.Height / 21600f);
        matrix.RotateAt(rotation, new PointF(size.Width / 2f, size.Height / 2f), MatrixOrder.Append);
        matrix.TransformPoints(points);
        return points;
    }

    /// <summary>
    /// Border shapes (BorderHelper.IsBorderShape) get frame lines or page borders plus a fill
    /// rectangle. Other shapes are built from their path segments. A shape with no segments
    /// registers and returns an empty group, which skips text and content. The result group is
    /// translated to the reference point of the parent layout when the owner is a group shape, and
    /// to its own layout's reference point otherwise. Text, wireframe and the split content follow
    /// in that order before registration.
    /// </summary>
    private GroupElement RenderSingleShape(LayoutWriter writer, ViewTransform transform, bool clip)
    {
        DefaultDocumentItem shape = (DefaultDocumentItem)writer.GetShape();
        PrepareEffects(shape);
        this.InitializeContext(writer, shape, transform);
        if (BorderHelper.IsBorderShape(shape))
        {
            if (shape.HasLineFrame())
            {
                this.DrawFrameLines();
            }
            else
            {
                this.DrawPageBorders(writer);
            }
            this.DrawFillRectangle(shape);
        }
        else
        {
            if (this.context.GetSegments() == null)
            {
                ImageWriter emptyWriter = new ImageWriter(new GroupElement());
                emptyWriter.Attach(writer);
                RegisterEntry(writer.GetShape(), emptyWriter);
                return emptyWriter.GetRoot();
            }
            // Each segment handler consumes entries of context.GetPoints() starting at this index
            // and returns the advanced index. Reordering or skipping segments would misalign every
            // later segment's points.
            int pointIndex = 0;
            for (int i = 0; i < this.context.GetSegments().Length; i++)
            {
                PathSegment segment = this.context.GetSegments()[i];
                this.ProcessSegment(segment, ref pointIndex);
            }
        }

        GroupElement group = new GroupElement();
        if (shape.Owner is GroupShape)
        {
            // A pure translation matrix: identity scale and no rotation.
            group.SetTransform(new Transform2(1f, 0f, 0f, 1f, this.context.GetParentLayout().ReferencePoint().X, this.context.GetParentLayout().ReferencePoint().Y));
        }
        else
        {
            group.SetTransform(new Transform2(1f, 0f, 0f, 1f, this.context.GetLayout().ReferencePoint().X, this.context.GetLayout().ReferencePoint().Y));
        }
        // With the alternate renderer, RenderText returns a different group that replaces the one
        // just given a transform.
        if (this.context.GetShape().GetTextBox().HasText())
        {
            group = this.RenderText(group);
        }
        if (shape.HasThreeD())
        {
            this.ApplyWireframe(shape);
        }
        ImageWriter imageWriter = new ImageWriter(group);
        this.AppendShapeContent(writer, transform, imageWriter, clip);
        imageWriter.Attach(writer);
        RegisterEntry(writer.GetShape(), imageWriter);
        return group;
    }

    /// <summary>
    /// For a relative size with a positive width percent, the width is that percent of the
    /// available width; for example, 50 percent of 400 gives 200. The height is always the shape's
    /// absolute height. The context is built after the size is set so its layout sees it. An
    /// auto-fit text box without a host is measured and the context rebuilt, because the measured
    /// size changes the layout.
    /// </summary>
    private void InitializeContext(LayoutWriter writer, DefaultDocumentItem shape, ViewTransform transform)
    {
        if (shape.GetRelativeSize().IsRelative())
        {
            SizeF size;
            if (shape.GetRelativeSize().GetWidthPercent() > 0d)
            {
                size = new SizeF((float)(shape.GetRelativeSize().GetWidthPercent() * 0.01f) * writer.GetAvailableWidth(), (float)shape.GetHeight());
            }
            else
            {
                size = new SizeF((float)shape.GetWidth(), (float)shape.GetHeight());
            }
            writer.SetSize(size);
        }
        this.context = new LayoutContext(writer, transform, layoutContext);
        if (shape.IsTextBox() && shape.IsAutoFit() && !this.textBoxLayout.IsHostAvailable())
        {
            writer.SetSize(this.textBoxLayout.MeasureTextBox(this.context));
            this.context = new LayoutContext(writer, transform, layoutContext);
        }
    }

    /// <summary>
    /// The default path stores the TextRenderer output as the context's elements, which
    /// AppendShapeContent later splits into fills and strokes. The alternate path returns its own
    /// group in place of the one passed in.
    /// </summary>
    private GroupElement RenderText(GroupElement group)
    {
        GroupElement textElements = null;
        if (this.useAlternateTextRenderer)
        {
            group = AlternateTextRenderer.Render(this.context);
        }
        else
        {
            textElements = TextRenderer.Render(this.context);
        }
        this.context.SetElements(textElements);
        return group;
    }

    /// <summary>
    /// Only the wireframe render mode changes anything. The builder's output replaces the context's
    /// elements entirely.
    /// </summary>
    private void ApplyWireframe(DefaultDocumentItem shape)
    {
        if (shape.GetRenderMode() == WelriTec.Fields.Shape.ThreeDRenderMode.Wireframe)
        {
            WireframeBuilder builder = new WireframeBuilder(this.context);
            this.context.SetElements(builder.Build(this.context.GetElements(), shape.GetThreeDFormat()));
        }
    }

    private static void PrepareEffects(DefaultDocumentItem shape)
    {
        // Runs before InitializeContext, so effect data exists when the context and layout are
        // built.
        shape.EnsureEffects();
        if (shape.HasThreeD())
        {
            shape.GetRenderMode();
        }
    }

    /// <summary>
    /// Splitting happens only when the context has elements. Shapes with a relative size get a
    /// nested group carrying the horizontal alignment. Fills are added first, then the image, then
    /// strokes, so strokes draw on top. The clip is the shape's wrap polygon if any; otherwise the
    /// groupWriter's polygon, which exists only when clipping was requested; otherwise none. Text
    /// box arrangement and the group anchor run even when there are no elements.
    /// </summary>
    private void AppendShapeContent(LayoutWriter writer, ViewTransform transform, ImageWriter imageWriter, bool clip)
    {
        GroupElement target = imageWriter.GetRoot();
        DefaultDocumentItem shape = (DefaultDocumentItem)writer.GetShape();
        if (this.context.GetElements() != null)
        {
            FillStrokeSplitter splitter = new FillStrokeSplitter();
            int count = this.context.GetElements().GetCount();
            if (shape.GetRelativeSize().IsRelative())
            {
                GroupElement aligned = new GroupElement();
                target.Add(aligned);
                target = aligned;
                WelriTec.ShapeHorizontalAlignment alignment = shape.GetRelativeSize().GetAlignment();
                AlignHorizontally(alignment, writer.GetSize().Width, writer.GetAvailableWidth(), aligned);
            }
            PointF[] wrapPoints = this.GetTransformedWrapPoints(shape);
            ShapeGroupWriter groupWriter;
            // A ShapeGroupWriter is only made when clipping is wanted and no wrap polygon already
            // defines the clip, so it can collect fills, image and strokes for the clip outline.
            if (wrapPoints == null && (clip || writer.IsClipped()))
            {
                groupWriter = new ShapeGroupWriter(layoutContext);
            }
            else
            {
                groupWriter = null;
            }
            this.AddFills(target, count, splitter, groupWriter);
            this.AddImage(target, shape, transform, groupWriter);
            this.AddStrokes(target, count, splitter, groupWriter);
            imageWriter.SetClip(wrapPoints != null ? new Polygon(wrapPoints, true) : groupWriter != null ? groupWriter.GetClipPolygon() : null);
        }
        this.textBoxLayout.ArrangeShape(this.context, target);
        if (shape.ParentObject != null
            && shape.ParentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup
            && StringUtil.HasValue(shape.GetGroupTransform()))
        {
            target.Add(new ShapeAnchor(shape.GetAnchor(), shape.GetGroupTransform()));
        }
    }

    /// <summary>
    /// Returns null when the shape has no wrap points. Otherwise the array is mapped in place into
    /// layout coordinates.
    /// </summary>
    private PointF[] GetTransformedWrapPoints(ShapeObject2 shape)
    {
        PointF[] points = null;
        if (shape.GetWrapPoints() != null)
        {
            points = shape.GetWrapPoints();
            this.context.GetLayout().TransformPoints(points, false);
        }
        return points;
    }

    /// <summary>
    /// Only Center and Right move anything, while any other alignment keeps an untranslated matrix.
    /// With available width 400 and width 200, Center shifts by 100 and Right by 200. A shape wider
    /// than the available width gets a negative shift.
    /// </summary>
    private static void AlignHorizontally(WelriTec.ShapeHorizontalAlignment alignment, float width, float availableWidth, GroupElement target)
    {
        if (target.GetTransform() == null)
        {
            target.SetTransform(new Transform2());
        }
        switch (alignment)
        {
            case WelriTec.ShapeHorizontalAlignment.Center:
                target.GetTransform().Translate((availableWidth - width) * 0.5f, 0f, MatrixOrder.Append);
                break;
            case WelriTec.ShapeHorizontalAlignment.Right:
                target.GetTransform().Translate(availableWidth - width, 0f, MatrixOrder.Append);
                break;
        }
    }

    /// <summary>
    /// Nodes without a brush are skipped. Each brushed node is added as the copy returned by
    /// splitter.Extract with these flags, while the stroke pass uses the opposite pair, and that
    /// same copy goes to the groupWriter when there is one.
    /// </summary>
    private void AddFills(GroupElement target, int count, FillStrokeSplitter splitter, ShapeGroupWriter groupWriter)
    {
        for (int i = 0; i < count; i++)
        {
            ChildNode node = (ChildNode)this.context.GetElements().GetItem(i);
            if (node.GetBrush() == null)
            {
                continue;
            }
            // A bounded brush on a rotated shape gets bounds recomputed from the node's geometry,
            // except when fill rotation is locked or the shape is flipped on either axis.
            if (node.GetBrush() is BoundedBrush
                && this.context.GetShape().GetRotation() != 0d
                && !this.context.GetShape().IsFillRotationLocked()
                && !this.context.GetShape().IsFlipHorizontal()
                && !this.context.GetShape().IsFlipVertical())
            {
                RectangleConverter converter = new RectangleConverter();
                ((BoundedBrush)node.GetBrush()).SetBounds(converter.GetBounds(node));
            }
            ChildNode fill = splitter.Extract(node, false, true);
            target.Add(fill);
            if (groupWriter != null)
            {
                groupWriter.AddFill(fill);
            }
        }
    }

    /// <summary>
    /// Does nothing for shapes without an image. The picture sits in its own group carrying the
    /// shape matrix for this transform, at the origin and sized to the context's image bounds. Its
    /// bytes and bounds are also handed to the groupWriter for clipping.
    /// </summary>
    private void AddImage(GroupElement target, DefaultDocumentItem shape, ViewTransform transform, ShapeGroupWriter groupWriter)
    {
        if (!shape.HasImage())
        {
            return;
        }
        GroupElement imageGroup = new GroupElement();
        imageGroup.SetTransform(ShapeLayout.CreateShapeMatrix(shape, transform));
        ShapeImageData imageData = shape.GetImageData();
        byte[] imageBytes;
        if (UseRawImageData(shape))
        {
            imageBytes = GetRawImageBytes(shape);
        }
        else
        {
            imageBytes = BorderHelper.GetImageBytes(imageData);
        }
        // A chroma key is attached only when the image data carries a color.
        PictureElement picture = new PictureElement(PointF.Empty, this.context.GetImageBounds(), imageBytes, imageData.GetFormat(), CreateChromaKey(imageData));
        ApplyImageEffects(shape, picture);
        imageGroup.Add(picture);
        target.Add(imageGroup);
        if (groupWriter != null)
        {
            groupWriter.AddImage(imageBytes, picture.GetBounds());
        }
    }

    private static bool UseRawImageData(DefaultDocumentItem shape)
    {
        return false;
    }

    /// <summary>
    /// Returns null when the shape has no image blob.
    /// </summary>
    private static byte[] GetRawImageBytes(DefaultDocumentItem shape)
    {
        if (shape.GetImageBlob() == null)
        {
            return null;
        }
        return shape.GetImageBlob().GetBytes();
    }

    /// <summary>
    /// An effects array is always set. It is zero-length when the recolor value is Color.Empty, and
    /// holds one RecolorEffect otherwise.
    /// </summary>
    private static void ApplyImageEffects(DefaultDocumentItem shape, PictureElement picture)
    {
        ArrayList effects = new ArrayList();
        if (shape.GetRecolor() != Color.Empty)
        {
            effects.Add(new RecolorEffect(Color3.FromColor(shape.GetRecolor())));
        }
        ImageEffect[] effectArray = new ImageEffect[effects.Count];
        effects.CopyTo(effectArray);
        picture.SetEffects(effectArray);
    }

    private static ChromaKey CreateChromaKey(ShapeImageData imageData)
    {
        if (!imageData.HasColor())
        {
            return null;
        }
        return new ChromaKey(Color3.FromColor(imageData.ReadColor()), 10);
    }

    /// <summary>
    /// Nodes without a pen are skipped. The groupWriter receives the whole node before it is split.
    /// The two line-end paths from the arrow options are each added only when non-empty, and come
    /// before the stroke parts, so the stroke is drawn over them. Each part from
    /// CompoundLineSplitter is added as its own stroke copy.
    /// </summary>
    private void AddStrokes(GroupElement target, int count, FillStrokeSplitter splitter, ShapeGroupWriter groupWriter)
    {
        for (int i = 0; i < count; i++)
        {
            ChildNode node = (ChildNode)this.context.GetElements().GetItem(i);
            if (node.GetPen() == null)
            {
                continue;
            }
            if (groupWriter != null)
            {
                groupWriter.AddStroke(node);
            }
            ChildNode[] lineEnds = LineEndRenderer.GetLineEndPaths(node, this.context.GetShape().GetLineFormat().GetArrowOptions());
            if (lineEnds != null)
            {
                if (lineEnds[0].GetCount() > 0)
                {
                    target.Add(lineEnds[0]);
                }
                if (lineEnds[1].GetCount() > 0)
                {
                    target.Add(lineEnds[1]);
                }
            }
            ChildNode[] parts = CompoundLineSplitter.Split(node);
            for (int j = 0; j < parts.Length; j++)
            {
                target.Add(splitter.Extract(parts[j], true, false));
            }
        }
    }

    /// <summary>
    /// Without a fill brush nothing is drawn. The four corners of the extent are mapped into layout
    /// coordinates and closed into one path. The node has no pen, so AddStrokes skips it, and it is
    /// appended to the elements already built by the border drawing.
    /// </summary>
    private void DrawFillRectangle(DefaultDocumentItem shape)
    {
        if (this.context.GetFillBrush() == null)
        {
            return;
        }
        PointF[] corners = new PointF[4];
        corners[0] = PointF.Empty;
        corners[1] = new PointF(shape.GetExtent().Width, 0f);
        corners[2] = new PointF(shape.GetExtent().Width, shape.GetExtent().Height);
        corners[3] = new PointF(0f, shape.GetExtent().Height);
        this.context.GetLayout().TransformPoints(corners, false);
        ChildNode node = new ChildNode((Pen2)null);
        node.SetBrush(this.context.GetFillBrush());
        node.Add(PathElement.FromPoints(corners, true));
        this.context.GetElements().Add(node);
    }

    /// <summary>
    /// The line width is divided by the layout's fit scale to get shape units; for example, width 2
    /// with scale.X 4 gives 0.5 horizontally. The eight points from GetFrameLinePoints are drawn as
    /// four consecutive pairs: top, right, bottom and left.
    /// </summary>
    private void DrawFrameLines()
    {
        double lineWidth = this.context.GetShape().GetLineWidth();
        PointF scale = this.context.GetLayout().GetFitPoint();
        float top = (float)(lineWidth / scale.Y);
        float bottom = (float)(lineWidth / scale.Y);
        float left = (float)(lineWidth / scale.X);
        float right = (float)(lineWidth / scale.X);
        PointF[] points = GetFrameLinePoints(this.context.GetShape().GetExtent(), top, right, bottom, left);
        this.context.GetLayout().TransformPoints(points, false);
        LineDrawer.DrawLine(this.context, points[0], points[1]);
        LineDrawer.DrawLine(this.context, points[2], points[3]);
        LineDrawer.DrawLine(this.context, points[4], points[5]);
        LineDrawer.DrawLine(this.context, points[6], points[7]);
    }

    /// <summary>
    /// Each side is pushed outward by its border width over the fit scale, except that a suppressed
    /// side gets zero and ends at the extent edge. The two mapped corners define the rectangle that
    /// ShapeBorderLayout draws. BuildFromShape then writes its output into the context's elements.
    /// </summary>
    private void DrawPageBorders(LayoutWriter writer)
    {
        BorderCollection borders = this.context.GetShape().GetImageData().GetCachedLink();
        AttributeValue top = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Top);
        AttributeValue left = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Left);
        AttributeValue right = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Right);
        AttributeValue bottom = borders.GetBorder(WelriTec.Fields.Shape.BorderType.Bottom);
        PointF scale = this.context.GetLayout().GetFitPoint();
        float topOffset = writer.IsTopSuppressed() ? 0f : top.GetWidth() / scale.Y;
        float bottomOffset = writer.IsBottomSuppressed() ? 0f : bottom.GetWidth() / scale.Y;
        float leftOffset = writer.IsLeftSuppressed() ? 0f : left.GetWidth() / scale.X;
        float rightOffset = writer.IsRightSuppressed() ? 0f : right.GetWidth() / scale.X;
        PointF[] corners = new PointF[2];
        corners[0] = new PointF(-leftOffset, -topOffset);
        corners[1] = new PointF(this.context.GetShape().GetExtent().Width + rightOffset, this.context.GetShape().GetExtent().Height + bottomOffset);
        this.context.GetLayout().TransformPoints(corners, false);
        RectangleF bounds = new RectangleF(corners[0], new SizeF(corners[1].X - corners[0].X, corners[1].Y - corners[0].Y));
        ShapeBorderLayout borderLayout = new ShapeBorderLayout(WelriTec.Fields.Shape.Ps.BorderGridType.Page);
        borderLayout.CommitPending();
        borderLayout.DrawRectangleBorders(bounds, left, right, top, bottom);
        borderLayout.BuildFromShape(this.context.GetElements());
    }

    /// <summary>
    /// The lines sit half a width outside the extent so their inner edge touches it. The top line
    /// (points 0-1) and bottom line (4-5) run from -left to width+right to cover the corners, while
    /// the right line (2-3) and left line (6-7) span only 0 to height. With width 100 and side
    /// widths 2, the top line runs from -2 to 102 at y -1.
    /// </summary>
    private static PointF[] GetFrameLinePoints(Size size, float top, float right, float bottom, float left)
    {
        float halfTop = top * 0.5f;
        float halfLeft = left * 0.5f;
        float halfRight = right * 0.5f;
        float halfBottom = bottom * 0.5f;
        PointF[] points = new PointF[8];
        points[0] = new PointF(-left, -halfTop);
        points[1] = new PointF(size.Width + right, -halfTop);
        points[2] = new PointF(size.Width + halfRight, 0f);
        points[3] = new PointF(size.Width + halfRight, size.Height);
        points[4] = new PointF(-left, size.Height + halfBottom);
        points[5] = new PointF(size.Width + right, size.Height + halfBottom);
        points[6] = new PointF(-halfLeft, 0f);
        points[7] = new PointF(-halfLeft, size.Height);
        return points;
    }

    /// <summary>
    /// The listed no-op types consume no points. FillColor consumes one point without using it and
    /// restores the context fill brush, while NoFill and NoLine clear the brush or pen of the
    /// current node. MoveTo begins a path and takes one point as the current point. The "To" arc
    /// and ellipse variants clear the current element so a following LineTo starts a fresh
    /// polyline, and link from the current point when a path is open. The standalone variants begin
    /// a new path instead. Any other value throws ArgumentOutOfRangeException.
    /// </summary>
    private void ProcessSegment(PathSegment segment, ref int pointIndex)
    {
        switch (segment.GetPathType())
        {
            case PathType.Unknown:
            case PathType.EscapeBase:
            case PathType.QuadraticBezier:
            case PathType.EscapeAutoLine:
            case PathType.EscapeAutoCurve:
            case PathType.EscapeCornerLine:
            case PathType.EscapeCornerCurve:
            case PathType.EscapeSmoothLine:
            case PathType.EscapeSmoothCurve:
            case PathType.EscapeSymmetricLine:
            case PathType.EscapeSymmetricCurve:
            case PathType.EscapeFreeForm:
            case PathType.LineColor:
                break;
            case PathType.LineTo:
                pointIndex = this.AddLines(segment, pointIndex);
                break;
            case PathType.CurveTo:
                pointIndex = this.AddCurves(segment, pointIndex, false);
                break;
            case PathType.MoveTo:
                this.context.BeginPath();
                this.context.SetCurrentPoint(this.context.GetPoints()[pointIndex]);
                this.context.SetPathStarted(true);
                pointIndex = pointIndex + 1;
                break;
            case PathType.Close:
                this.ClosePath();
                break;
            case PathType.End:
                this.context.EndPath();
                break;
            case PathType.AngleEllipseTo:
                this.context.SetCurrentElement(null);
                pointIndex = this.AddAngleEllipses(segment, pointIndex, this.context.IsPathStarted());
                break;
            case PathType.AngleEllipse:
                this.context.BeginPath();
                pointIndex = this.AddAngleEllipses(segment, pointIndex, false);
                break;
            case PathType.ArcTo:
                this.context.SetCurrentElement(null);
                pointIndex = this.AddArcs(segment, pointIndex, false, this.context.IsPathStarted());
                break;
            case PathType.Arc:
                this.context.BeginPath();
                pointIndex = this.AddArcs(segment, pointIndex, false, false);
                break;
            case PathType.ClockwiseArcTo:
                this.context.SetCurrentElement(null);
                pointIndex = this.AddArcs(segment, pointIndex, true, this.context.IsPathStarted());
                break;
            case PathType.ClockwiseArc:
                this.context.BeginPath();
                pointIndex = this.AddArcs(segment, pointIndex, true, false);
                break;
            case PathType.EllipticalQuadrantX:
                this.context.SetCurrentElement(null);
                pointIndex = this.AddQuadrants(segment, pointIndex, true);
                break;
            case PathType.EllipticalQuadrantY:
                this.context.SetCurrentElement(null);
                pointIndex = this.AddQuadrants(segment, pointIndex, false);
                break;
            case PathType.NoFill:
                this.context.GetCurrentNode().SetBrush(null);
                break;
            case PathType.NoLine:
                this.context.GetCurrentNode().SetPen(null);
                break;
            case PathType.FillColor:
                pointIndex = pointIndex + 1;
                this.context.GetCurrentNode().SetBrush(this.context.GetFillBrush());
                break;
            default:
                throw new ArgumentOutOfRangeException("");
        }
    }

    /// <summary>
    /// Each quadrant swaps direction, so a count of 3 with horizontalFirst true gives horizontal,
    /// vertical, horizontal. Clearing the started flag keeps a later LineTo from prepending the
    /// current point.
    /// </summary>
    private int AddQuadrants(PathSegment segment, int pointIndex, bool horizontalFirst)
    {
        for (int i = 0; i < segment.GetCount(); i++)
        {
            this.AddArcSegments(this.CreateQuadrantArcs(ref pointIndex, horizontalFirst));
            horizontalFirst = !horizontalFirst;
        }
        this.context.SetPathStarted(false);
        return pointIndex;
    }

    /// <summary>
    /// Draws a quarter ellipse from the current point to the next point, with radii equal to the
    /// coordinate deltas and the box placed so both points lie on it. For example, start (0,0) and
    /// end (10,5) with horizontalFirst give box (-10,0) of size 20x10 and centre (0,5). Start angle
    /// 270 is (0,0) with y pointing down, and a sweep of 90 reaches (10,5). Equal X or Y values
    /// fall into the last branch.
    /// </summary>
    private ArcData[] CreateQuadrantArcs(ref int pointIndex, bool horizontalFirst)
    {
        PointF start = this.context.GetCurrentPoint();
        PointF end = this.context.GetPoints()[pointIndex];
        this.context.SetCurrentPoint(this.context.GetPoints()[pointIndex]);
        pointIndex = pointIndex + 1;
        float radiusX = Math.Abs(end.X - start.X);
        float radiusY = Math.Abs(end.Y - start.Y);
        PointF location = horizontalFirst
            ? new PointF(start.X - radiusX, end.Y - radiusY)
            : new PointF(end.X - radiusX, start.Y - radiusY);
        SizeF size = new SizeF(radiusX * 2f, radiusY * 2f);
        float startAngle;
        float sweepAngle;
        if (start.X < end.X && start.Y < end.Y)
        {
            if (horizontalFirst)
            {
                startAngle = 270f;
                sweepAngle = 90f;
            }
            else
            {
                startAngle = 180f;
                sweepAngle = -90f;
            }
        }
        else if (start.X < end.X && start.Y > end.Y)
        {
            if (horizontalFirst)
            {
                startAngle = 90f;
                sweepAngle = -90f;
            }
            else
            {
                startAngle = 180f;
                sweepAngle = 90f;
            }
        }
        else if (start.X > end.X && start.Y > end.Y)
        {
            if (horizontalFirst)
            {
                startAngle = 90f;
                sweepAngle = 90f;
            }
            else
            {
                startAngle = 0f;
                sweepAngle = -90f;
            }
        }
        else
        {
            if (horizontalFirst)
            {
                startAngle = 270f;
                sweepAngle = -90f;
            }
            else
            {
                startAngle = 0f;
                sweepAngle = 90f;
            }
        }
        EllipseShape ellipse = new EllipseShape();
        ellipse.SetLocation(location);
        ellipse.SetSize(size);
        ellipse.SetStartAngle((double)startAngle);
        ellipse.SetSweepAngle((double)sweepAngle);
        return this.CreateArcs(ellipse);
    }

    /// <summary>
    /// Consecutive LineTo segments extend the same PointPath while it is the current element. A new
    /// path starts with the current point when a path is open. Each point is mapped into layout
    /// coordinates as it is added, while the stored current point stays in shape coordinates.
    /// </summary>
    private int AddLines(PathSegment segment, int pointIndex)
    {
        PointF[] point = new PointF[] { PointF.Empty };
        PointPath path = this.context.GetCurrentElement() as PointPath;
        if (path == null)
        {
            path = new PointPath();
            this.context.GetCurrentPath().Add(path);
            this.context.SetCurrentElement(path);
            if (this.context.IsPathStarted())
            {
                point[0] = this.context.GetCurrentPoint();
                this.context.GetLayout().TransformPoints(point, false);
                path.GetPoints().Add(point[0]);
            }
        }
        int count = segment.GetCount();
        for (int i = 0; i < count; i++)
        {
            this.context.SetCurrentPoint(this.context.GetPoints()[pointIndex]);
            point[0] = this.context.GetCurrentPoint();
            this.context.GetLayout().TransformPoints(point, false);
            path.GetPoints().Add(point[0]);
            pointIndex++;
        }
        return pointIndex;
    }

    /// <summary>
    /// Each arc uses four points: two opposite corners of the bounding box, then the start and end
    /// reference points. A count of 8 therefore draws 2 arcs, and any remainder is ignored. Only
    /// the first arc may be linked to the current point.
    /// </summary>
    private int AddArcs(PathSegment segment, int pointIndex, bool clockwise, bool connect)
    {
        int arcCount = segment.GetCount() / 4;
        for (int i = 0; i < arcCount; i++)
        {
            ArcData[] arcs = this.CreateArc(ref pointIndex, clockwise);
            if (connect)
            {
                this.ConnectToArc(arcs);
                connect = false;
            }
            this.AddArcSegments(arcs);
        }
        this.context.SetPathStarted(false);
        return pointIndex;
    }

    /// <summary>
    /// A link is added only when the current path is still empty and the arc does not already start
    /// at the current point. It is a straight PointPath from the mapped current point to the arc's
    /// start.
    /// </summary>
    private void ConnectToArc(ArcData[] arcs)
    {
        if (this.context.GetCurrentPath().GetCount() != 0)
        {
            return;
        }
        PointF arcStart = arcs[0].GetStart();
        if (arcStart.X == this.context.GetCurrentPoint().X && arcStart.Y == this.context.GetCurrentPoint().Y)
        {
            return;
        }
        PointF[] point = new PointF[] { this.context.GetCurrentPoint() };
        this.context.GetLayout().TransformPoints(point, false);
        PointPath line = new PointPath();
        line.GetPoints().Add(point[0]);
        line.GetPoints().Add(arcStart);
        this.context.GetCurrentPath().Add(line);
    }

    private void AddArcSegments(ArcData[] arcs)
    {
        for (int i = 0; i < arcs.Length; i++)
        {
            ArcSegment arcSegment = new ArcSegment();
            arcSegment.SetArc(arcs[i]);
            this.context.GetCurrentPath().Add(arcSegment);
        }
    }

    /// <summary>
    /// Each ellipse uses three points, so the count is divided by 3 and any remainder is ignored.
    /// </summary>
    private int AddAngleEllipses(PathSegment segment, int pointIndex, bool connect)
    {
        int ellipseCount = segment.GetCount() / 3;
        for (int i = 0; i < ellipseCount; i++)
        {
            ArcData[] arcs = this.CreateAngleEllipse(ref pointIndex);
            if (connect)
            {
                this.ConnectToArc(arcs);
                connect = false;
            }
            this.AddArcSegments(arcs);
        }
        this.context.SetPathStarted(false);
        return pointIndex;
    }

    /// <summary>
    /// The three points hold the centre, the radii and the two angles, each angle divided by 65536
    /// and measured the opposite way. For example, angles (5898240, 2949120) give start 360 - 90 =
    /// 270 and sweep -45.
    /// </summary>
    private ArcData[] CreateAngleEllipse(ref int pointIndex)
    {
        PointF center = this.context.GetPoints()[pointIndex];
        pointIndex = pointIndex + 1;
        PointF radius = this.context.GetPoints()[pointIndex];
        pointIndex = pointIndex + 1;
        PointF angles = this.context.GetPoints()[pointIndex];
        pointIndex = pointIndex + 1;
        EllipseShape ellipse = new EllipseShape();
        ellipse.SetStartAngle((double)(360f - angles.X / 65536f));
        ellipse.SetSweepAngle((double)(-angles.Y / 65536f));
        ellipse.SetSize(new SizeF(radius.X * 2f, radius.Y * 2f));
        ellipse.SetLocation(new PointF(center.X - radius.X, center.Y - radius.Y));
        return this.CreateArcs(ellipse);
    }

    /// <summary>
    /// Each curve takes three points from the array plus the current point as its first control.
    /// With relative set, those three are offsets from that point. The current point becomes the
    /// untransformed end before all four points are mapped. Clearing the current element makes a
    /// following LineTo start a new polyline.
    /// </summary>
    private int AddCurves(PathSegment segment, int pointIndex, bool relative)
    {
        for (int i = 0; i < segment.GetCount(); i++)
        {
            PointF[] points = new PointF[4];
            Array.Copy(this.context.GetPoints(), pointIndex, points, 1, 3);
            PointF origin = this.context.GetCurrentPoint();
            points[0] = origin;
            if (relative)
            {
                for (int j = 1; j < 4; j++)
                {
                    points[j] = new PointF(points[j].X + origin.X, points[j].Y + origin.Y);
                }
            }
            pointIndex += 3;
            this.context.SetCurrentPoint(points[3]);
            this.context.GetLayout().TransformPoints(points, false);
            this.context.GetCurrentPath().Add(new ArcSegment(points));
        }
        this.context.SetCurrentElement(null);
        return pointIndex;
    }

    private void ClosePath()
    {
        this.context.GetCurrentPath().SetClosed(true);
    }

    /// <summary>
    /// The box is normalised from the first two points, whichever corner comes first. Each angle is
    /// the acos of the normalised vector, reflected to 360 minus that angle when Y is negative,
    /// giving 0 to 360 with y pointing down. For example, vector (0,-5) gives 90, reflected to 270.
    /// A reference point exactly at the centre has zero length and gives a NaN angle.
    /// </summary>
    private ArcData[] CreateArc(ref int pointIndex, bool clockwise)
    {
        PointF[] points = new PointF[4];
        Array.Copy(this.context.GetPoints(), pointIndex, points, 0, 4);
        pointIndex = pointIndex + 4;
        PointF first = points[0];
        PointF second = points[1];
        float left = first.X;
        float top = first.Y;
        float right = second.X;
        float bottom = second.Y;
        if (first.X > second.X)
        {
            left = second.X;
            right = first.X;
        }
        if (first.Y > second.Y)
        {
            top = second.Y;
            bottom = first.Y;
        }
        float halfWidth = (right - left) * 0.5f;
        float halfHeight = (bottom - top) * 0.5f;
        float centerX = left + halfWidth;
        float centerY = top + halfHeight;
        PointF startVector = new PointF(points[2].X - centerX, points[2].Y - centerY);
        PointF endVector = new PointF(points[3].X - centerX, points[3].Y - centerY);

        double startAngle = AngleMath.ToDegrees(Math.Acos(startVector.X / Math.Sqrt((double)startVector.X * startVector.X + (double)startVector.Y * startVector.Y)));
        if (startVector.Y < 0f)
        {
            startAngle = 360d - startAngle;
        }
        double endAngle = AngleMath.ToDegrees(Math.Acos(endVector.X / Math.Sqrt((double)endVector.X * endVector.X + (double)endVector.Y * endVector.Y)));
        if (endVector.Y < 0f)
        {
            endAngle = 360d - endAngle;
        }

        // A clockwise sweep is positive: start 270 and end 0 give 360 - 270 + 0 = 90, and equal
        // angles give a full 360. A counter-clockwise sweep is negative: start 0 and end 90 give
        // 90 - 360 - 0 = -270, and equal angles give 0.
        double sweepAngle;
        if (clockwise)
        {
            sweepAngle = endAngle > startAngle ? endAngle - startAngle : 360d - startAngle + endAngle;
        }
        else
        {
            sweepAngle = endAngle > startAngle ? endAngle - 360d - startAngle : endAngle - startAngle;
        }

        EllipseShape ellipse = new EllipseShape();
        ellipse.SetStartAngle(startAngle);
        ellipse.SetSweepAngle(sweepAngle);
        ellipse.SetSize(new SizeF(right - left, bottom - top));
        ellipse.SetLocation(new PointF(left, top));
        return this.CreateArcs(ellipse);
    }

    /// <summary>
    /// The four points of every arc from the ellipse are flattened into one array so a single
    /// TransformPoints call maps them all into layout coordinates. New ArcData values are then
    /// rebuilt in the same order, overwriting the entries of the array GetArcs returned.
    /// </summary>
    private ArcData[] CreateArcs(EllipseShape ellipse)
    {
        ArcData[] arcs = ellipse.GetArcs();
        PointF[] points = new PointF[arcs.Length * 4];
        int index = 0;
        for (int i = 0; i < arcs.Length; i++)
        {
            points[index++] = arcs[i].GetStart();
            points[index++] = arcs[i].GetControl1();
            points[index++] = arcs[i].GetControl2();
            points[index++] = arcs[i].GetEnd();
        }
        this.context.GetLayout().TransformPoints(points, false);
        index = 0;
        for (int i = 0; i < arcs.Length; i++)
        {
            ArcData arc = default(ArcData);
            arc.SetStart(points[index++]);
            arc.SetControl1(points[index++]);
            arc.SetControl2(points[index++]);
            arc.SetEnd(points[index++]);
            arcs[i] = arc;
        }
        return arcs;
    }
}
