/*
 * Collects drawing content into a tree rooted at a ShapeGroup2, while tracking a clip Frame and a
 * Destination state. Clip calls turn a rectangle, a stored path or a stored Region into a Region.
 * That Region is transformed with a matrix converted from the current Destination and then
 * combined into the Frame. AddShape nests each element under one group given a value from the
 * Frame and another given a value from the Destination. The SaveState variants push the current
 * Frame and Destination with an index, and RestoreState and PopState reinstate a match.
 * GetTransform finishes the root by fitting the resource bounds to the page.
 */
using spr༦;
using spr༵;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CanvasTarget
{
    // Fields
    private readonly ImageResources resources;
    /// <summary>
    /// Holds captured Frame and Destination pairs keyed by the caller's index; see CaptureState.
    /// </summary>
    private readonly ObjectStack stateStack = new ObjectStack();
    internal readonly SizeF PageSize;
    private Frame frame;
    private Destination destination;
    private ShapeGroup2 root;

    // Methods
    public CanvasTarget(ImageResources resources, SizeF pageSize)
    {
        this.resources = resources;
        this.PageSize = pageSize;
        this.destination = new Destination();
        // The frame starts from the resource bounds with no clip region until the first clip call.
        this.frame = new Frame(resources.ᜀ().GetBounds());
        // Passing ColorValue2.ថ here means a new target starts with an empty root and no
        // background path.
        this.ResetContent(ColorValue2.ថ);
    }

    public SizeF Bounds()
    {
        return this.PageSize;
    }

    public Destination State()
    {
        return this.destination;
    }

    public ShapeGroup2 GetTransform()
    {
        RectangleF bounds = this.resources.ᜀ().GetBounds();
        // Scale factors fit the resource bounds to the page: bounds of 100 by 50 on a 200 by 150
        // page give x = 2 and y = 3.
        float x = this.PageSize.Width / bounds.Width;
        float y = this.PageSize.Height / bounds.Height;
        this.root.ᜀ(new TransformMatrix3(x, 0f, 0f, y, 0f, 0f));
        // The negated bounds origin is applied with Prepend, so it takes effect before the scale;
        // bounds starting at (10, 20) are offset by (-10, -20) first.
        this.root.ᜀ().ᜀ(-bounds.X, -bounds.Y, MatrixOrder.Prepend);
        this.root.ᜀ(PdfPath2.ᜂ(bounds));
        return this.root;
    }

    public void ApplyOption(ColorValue2 background)
    {
        this.ResetContent(background);
    }

    private void ResetContent(ColorValue2 background)
    {
        // A new root drops every shape added so far, which is why ApplyOption also discards
        // earlier content.
        this.root = new ShapeGroup2();
        if (background == ColorValue2.ថ)
        {
            return;
        }
        Bounds3 pageBounds = this.resources.ᜀ();
        RectangleF rect = pageBounds.GetBounds();
        // Any other colour gets a path over the resource bounds, filled with that colour and given
        // to the new root before any shape.
        PdfPath2 path = PdfPath2.ᜂ(rect);
        path.ᜀ(new ColorFill(background));
        this.root.ᜁ(path);
    }

    public void Reset()
    {
        // Only the clip is cleared; the Destination state is left as it is.
        this.frame.Clear();
    }

    public void ClipToRect(RectangleF rect, CombineMode mode)
    {
        this.CombineClip(new Region(rect), mode);
    }

    public void ClipToShape(int index, CombineMode mode)
    {
        // A stored object of another type makes the cast throw InvalidCastException, and a null
        // entry skips the clip entirely.
        PdfPath2 shape = (PdfPath2) this.resources.ᜃ().ᜀ(index);
        if (shape != null)
        {
            GraphicsPathBuilder builder = new GraphicsPathBuilder();
            shape.ᜀ(builder);
            GraphicsPath path = builder.Path();
            float num = this.destination.ᜃ().ᜐ();
            float num2 = this.destination.ᜃ().snt();
            float num3 = this.destination.ᜃ().snu();
            float num4 = this.destination.ᜃ().ᜌ();
            Matrix matrix = new Matrix();
            PointF center = new PointF(this.PageSize.Width / 2f, this.PageSize.Height / 2f);
            // Exact float comparisons decide the rotation. Only 0, 1, -1, 0 selects 90 degrees and
            // only 0, -1, 1, 0 selects 270, both about the page centre. Anything else, even
            // 0.9999, leaves the identity matrix.
            if (num == 0f && num2 == 1f && num3 == -1f && num4 == 0f)
            {
                matrix.RotateAt(90f, center);
            }
            else if (num == 0f && num2 == -1f && num3 == 1f && num4 == 0f)
            {
                matrix.RotateAt(270f, center);
            }
            path.Transform(matrix);
            this.CombineClip(new Region(builder.Path()), mode);
            path.Dispose();
            matrix.Dispose();
        }
    }

    public void ClipToStoredRegion(int index, CombineMode mode)
    {
        Region region = (Region) this.resources.ᜃ().ᜀ(index);
        if (region != null)
        {
            // The stored Region is cloned because CombineClip transforms it in place and
            // Frame.Combine with Replace keeps the object itself.
            this.CombineClip(region.Clone(), mode);
        }
    }

    private void CombineClip(Region region, CombineMode mode)
    {
        region.Transform(MatrixConverter.ᜁ(this.State().ᜂ()));
        this.frame.Combine(region, mode);
    }

    public void TranslateClip(SizeF offset)
    {
        // The offset goes through the current state as a point; a (0, 0) result is ignored by
        // Frame.Translate, as is a frame with no region.
        PointF point = this.State().ᜂ().ᜀ(new PointF(offset.Width, offset.Height));
        this.frame.Translate(new SizeF(point.X, point.Y));
    }

    public void AddShape(ContentElement element)
    {
        // A null element adds nothing, not even the empty groups.
        if (element == null)
        {
            return;
        }
        // The outer group takes a value from the Frame and the inner one a value from the
        // Destination, and the element goes inside the inner group.
        ShapeGroup2 clipGroup = new ShapeGroup2();
        clipGroup.ᜀ(this.frame.ᜅ());
        ShapeGroup2 innerGroup = new ShapeGroup2();
        innerGroup.ᜀ(this.destination.ᜂ().ᜎ());
        innerGroup.ᜁ(element);
        clipGroup.ᜁ(innerGroup);
        this.root.ᜁ(clipGroup);
    }

    public void AddTransform(ShapeGroup2 group)
    {
        if (group == null)
        {
            return;
        }
        // Unlike AddShape, the group goes into the root without any clip or state wrapping.
        this.root.ᜁ(group);
    }

    public void SaveState(int index)
    {
        ElementRef state = this.CaptureState(index);
        this.stateStack.Push(state);
    }

    public void RestoreState(int index)
    {
        // If no entry matches the index, the frame and destination stay as they are.
        ElementRef state = this.stateStack.Find(index);
        if (state != null)
        {
            this.ApplyState(state);
        }
    }

    public void SaveStateAt(int index)
    {
        ElementRef state = this.CaptureState(index);
        this.stateStack.Push(state);
    }

    public void SaveStateWithBounds(RectangleF sourceRect, RectangleF targetRect, int index)
    {
        ElementRef state = this.CaptureState(index);
        this.stateStack.Push(state);
    }

    public void PopState(int index)
    {
        ElementRef state = this.stateStack.Find(index);
        if (state != null)
        {
            this.ApplyState(state);
        }
    }

    private ElementRef CaptureState(int index)
    {
        // Pairs the current Frame and Destination with the caller's index for later lookup through
        // Find.
        return new ElementRef(this.frame, this.destination, index);
    }

    private void ApplyState(ElementRef state)
    {
        // Both fields are replaced, so later clips and shapes use the restored Frame and
        // Destination.
        this.frame = state.Source();
        this.destination = state.Target();
    }
}
