/*
 * Wraps stored page content as a form XObject that can be placed and transformed as one layout
 * element. Render fetches bytes from the canvas by the context's content key and wraps them in a
 * FormXObject. It then attaches resources, and Setup sizes and lays it out from the content's own
 * metadata. Finally it appends an optional centering transform and then a flip transform. Canvas,
 * clip, layout and resource handler are created lazily on first access, so callers never see null
 * from these properties.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PdfPageTemplateElement : LayoutElement
{
    public ContentCanvas Canvas
    {
        get
        {
            if (canvas == null)
            {
                canvas = new ContentCanvas();
            }
            return canvas;
        }
        set
        {
            canvas = value;
        }
    }

    public uint Resolution
    {
        get
        {
            return resolution;
        }
        set
        {
            resolution = value;
        }
    }

    public bool UseCenterTransform
    {
        get
        {
            return useCenterTransform;
        }
        set
        {
            useCenterTransform = value;
        }
    }

    public BoundsClip BoundsClip
    {
        get
        {
            if (boundsClip == null)
            {
                boundsClip = new BoundsClip();
            }
            return boundsClip;
        }
        set
        {
            boundsClip = value;
        }
    }

    public LayoutHandler Layout
    {
        get
        {
            if (layout == null)
            {
                layout = new DefaultLayoutHandler();
            }
            return layout;
        }
        set
        {
            layout = value;
        }
    }

    internal ResourceHandler ResourceHandler
    {
        get
        {
            if (resourceHandler == null)
            {
                resourceHandler = new DefaultResourceHandler();
            }
            return resourceHandler;
        }
        set
        {
            resourceHandler = value;
        }
    }

    public override RenderResult Render(RenderContext context)
    {
        // Null content ends rendering early with an empty bounds result instead of an XObject.
        byte[] content = Canvas.GetContent(context.ContentKey);
        if (content == null)
        {
            return new BoundsResult(LayoutBounds.Empty);
        }

        FormXObject xObject = new FormXObject(content);
        // Resources are attached before Setup, so the layout handler works on an XObject that
        // already carries them.
        ResourceHandler.Apply(xObject, context, Canvas.Resources);
        Setup(xObject, context, content);
        ApplyCenterTransform(xObject, context);
        ApplyFlip(xObject, context);
        return xObject;
    }

    public override void ApplyState(ElementState state)
    {
    }

    /// <summary>
    /// Only members already created are deep-cloned; reading the fields rather than the properties
    /// avoids creating defaults just to copy them.
    /// </summary>
    public override LayoutElement Clone()
    {
        PdfPageTemplateElement clone = new PdfPageTemplateElement();
        clone.Resolution = Resolution;
        clone.UseCenterTransform = UseCenterTransform;
        if (boundsClip != null)
        {
            clone.BoundsClip = boundsClip.Clone();
        }
        if (layout != null)
        {
            clone.Layout = layout.Clone();
        }
        if (canvas != null)
        {
            clone.Canvas = canvas.Clone();
        }
        return clone;
    }

    public override LayoutBounds Measure(RenderContext context)
    {
        return LayoutBounds.Default;
    }

    /// <summary>
    /// For width 100 and height 50, a clip result of (-10, 0, 200, 50) is cut back to (0, 0, 100,
    /// 50), so the bounds never leave the content area.
    /// </summary>
    internal RectangleF CreateBounds(float width, float height)
    {
        RectangleF area = new RectangleF(0f, 0f, width, height);
        RectangleF bounds = BoundsClip.Apply(area);
        bounds = RectangleF.Intersect(bounds, area);
        return bounds;
    }

    private void Setup(FormXObject xObject, RenderContext context, byte[] content)
    {
        ContentInfo info = ContentInfoReader.Read(content);
        // The resolution override has to happen before the width and height are read for the
        // bounds.
        info = ApplyResolution(info);
        xObject.SetBounds(CreateBounds((float)info.Width, (float)info.Height));
        Layout.Apply(xObject, context, info);
    }

    private ContentInfo ApplyResolution(ContentInfo info)
    {
        // Zero keeps the resolution read from the content; any other value, such as 300, replaces
        // both of the last two values while the edges stay as read.
        if (Resolution == 0u)
        {
            return info;
        }

        return ContentInfo.Create(info.Left, info.Top, info.Right, info.Bottom, (double)Resolution, (double)Resolution);
    }

    private void ApplyCenterTransform(FormXObject xObject, RenderContext context)
    {
        if (!UseCenterTransform)
        {
            return;
        }

        RectangleF bounds = context.Bounds;
        PointF center = new PointF(bounds.Width / 2f, context.Bounds.Height / 2f);
        TransformMatrix matrix = MatrixHelper.Create(context, center);
        // Both transforms are appended, so the centering matrix comes before the flip in the
        // combined transform.
        xObject.Transform.Multiply(matrix, MatrixOrder.Append);
    }

    private void ApplyFlip(FormXObject xObject, RenderContext context)
    {
        // A negative scale mirrors the content, and the offset shifts it back. With width 200 and
        // ScaleX -1, x maps to 200 - x, so 0..200 still covers 0..200.
        float offsetX = context.ScaleX < 0d ? context.Bounds.Width : 0f;
        float offsetY = context.ScaleY < 0d ? context.Bounds.Height : 0f;
        TransformMatrix matrix = new TransformMatrix((float)context.ScaleX, 0f, 0f, (float)context.ScaleY, offsetX, offsetY);
        xObject.Transform.Multiply(matrix, MatrixOrder.Append);
    }

    public PdfPageTemplateElement()
    {
        // The clip is created eagerly here, so Clone always finds one to copy.
        boundsClip = new BoundsClip();
    }
}
