/*
 * Base for painting visitors that turns the current element into a ShapeDrawing and then
 * transforms the items of a shape group. RealSize may shrink the drawing when the parent element
 * is scaled below 1 and IsZoomOut is true. ConfirmImageScale later undoes that shrink with the
 * inverse scale. Call DoDrawColor before ApplyImageRender, because RealSize sets the
 * departsBackgroundExtent flag that ConfirmImageScale reads.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Common;

internal abstract class PaintVisitorBase : VisitorBase, RenderContext4
{
    #region Fields

    private Outline2 outline;
    private IVisitor visitor;
    private RenderOptions options;
    private Element2 element;
    /// <summary>
    /// Set to true by RealSize when either parent scale is below 1; nothing shown resets it, so it
    /// stays set for later ApplyImageRender calls.
    /// </summary>
    private bool departsBackgroundExtent;
    private ConverterA converter;
    private Scene3DSettings scene3D;
    private DmlBWMode monoMode;

    #endregion Fields

    #region Properties

    public ConverterA Converter
    {
        get { return converter; }
        set { converter = value; }
    }

    public Scene3DSettings Scene3D
    {
        get { return scene3D; }
        set { scene3D = value; }
    }

    /// <summary>
    /// Outline, Visitor, Options and GetElement create a default on first read, so assigning null
    /// just yields a fresh default next time.
    /// </summary>
    public Outline2 Outline
    {
        get
        {
            if (outline == null)
            {
                outline = new Outline2();
            }
            return outline;
        }
        set { outline = value; }
    }

    public DmlBWMode MonoMode
    {
        get { return monoMode; }
        set { monoMode = value; }
    }

    public IVisitor Visitor
    {
        get
        {
            if (visitor == null)
            {
                visitor = new ResolverFactory();
            }
            return visitor;
        }
        set { visitor = value; }
    }

    public RenderOptions Options
    {
        get
        {
            if (options == null)
            {
                options = new RenderOptions();
            }
            return options;
        }
        set { options = value; }
    }

    #endregion Properties

    public override Element2 GetElement()
    {
        if (element == null)
        {
            element = new Element2();
        }
        return element;
    }

    public void SetElement(Element2 value)
    {
        element = value;
    }

    protected ShapeDrawing DoDrawColor(FontMetrics2 metrics)
    {
        Context context = new Context(this, metrics.GetFamily(), Options);
        context.SetBounds(GetElement().Bounds);
        context.SetAscent(metrics.GetAscent());
        context.SetDescent(metrics.GetDescent());
        context.SetLineSpacing(metrics.GetLineSpacing());
        SizeF imageSize = RealSize();
        // Width and height come from RealSize, and the line style comes from the lazily created
        // Outline.
        ShapeDrawing result = new ShapeDrawing(imageSize.Width, imageSize.Height, Visitor, GetShapeInfo(), context, Outline.GetLineStyle());
        return result;
    }

    private SizeF RealSize()
    {
        Element2 current = GetElement();
        double width = current.Width;
        double height = current.Height;

        if (GetParent() != null)
        {
            double horizontalScale = GetParent().GetElement().GetScaleX();
            double verticalScale = GetParent().GetElement().GetScaleY();
            // The flag is set even when IsZoomOut is false; in that case the size is left
            // unchanged.
            if (horizontalScale < 1 || verticalScale < 1)
            {
                departsBackgroundExtent = true;
                // IsZoomOut returns false here, so only a subclass that overrides it shrinks the
                // size. For example, a 200x100 element under a parent scaled 0.5 by 1 becomes
                // 100x100.
                if (IsZoomOut())
                {
                    if (horizontalScale < 1)
                    {
                        width *= horizontalScale;
                    }
                    if (verticalScale < 1)
                    {
                        height *= verticalScale;
                    }
                }
            }
        }
        return new SizeF((float)width, (float)height);
    }

    /// <summary>
    /// Determines whether [is zoom out].
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if [is zoom out]; otherwise, <c>false</c>.
    /// </returns>
    protected virtual bool IsZoomOut() { return false; }

    /// <summary>
    /// Applies the image render.
    /// </summary>
    protected void ApplyImageRender(GraphicsStateStack stack, ShapeGroup2 group)
    {
        // Without the zoom-out case this is 1 by 1, so the chain carries no extra scaling.
        SizeF scale = ConfirmImageScale();

        TransformChain chain = stack.GetBounds(scale.Width, scale.Height);

        for (int i = 0; i < group.GetCount(); i++)
        {
            // Null entries are skipped rather than passed to either ApplyTransform overload.
            ContentElement item = group.GetItem(i);
            if (item == null)
            {
                continue;
            }
            PdfPath2 path = item as PdfPath2;
            if (path != null)
            {
                // The static type PdfPath2 selects the non-virtual overload, which applies the
                // chain's first transform.
                ApplyTransform(path, chain);
            }
            else
            {
                // Here the item is typed as ContentElement, so the virtual overload runs, and it
                // does nothing unless a subclass overrides it.
                ApplyTransform(item, chain);
            }
        }
        // After every item has its own transform, the group as a whole receives the chain's second
        // transform.
        group.SetTransform(chain.Second);
    }

    private SizeF ConfirmImageScale()
    {
        if (departsBackgroundExtent && IsZoomOut())
        {
            float width = GetParent().GetElement().GetScaleX();
            float height = GetParent().GetElement().GetScaleY();
            // A parent scale of 0.5 gives 2. A scale of 0, or of 1 or more, gives 1, which avoids
            // dividing by zero.
            float widthInverse = width != 0f && width < 1f ? 1f / width : 1f;
            float heightInverse = height != 0f && height < 1f ? 1f / height : 1f;
            return new SizeF(widthInverse, heightInverse);
        }
        return new SizeF(1f, 1f);
    }

    protected void ApplyTransform(PdfPath2 path, TransformChain chain)
    {
        path.SetTransform(chain.First);
    }

    protected virtual void ApplyTransform(ContentElement item, TransformChain chain)
    {
    }

    protected PaintVisitorBase()
    {
    }
}
