/*
 * Builds and caches a wrap outline polygon for a shape from one of four sources: filled subpaths,
 * stroked subpaths, an image block with its bounds, or a canvas geometry node. The Set methods
 * record the source and its data in shared fields, switching the fill type and clearing data that
 * belongs to another type. On first read of Outline, CalculateOutline picks a layout routine by
 * fill type and turns the resulting layout into a polygon. If any step throws, the polygon falls
 * back to the bounding box of a geometry node rebuilt from the same data, and a warning is
 * reported.
 */
using System;
using System.Collections;
using System.Drawing;

using WelriTec.Fields.Shape.Ps.Wrapping;
using LanvoDex.General.Paper.Base;

internal partial class WrapShape {

    /// <summary>
    /// Selects which layout routine CalculateOutline and GetFallbackNode use; it stays at its
    /// default value until a Set method runs.
    /// </summary>
    private WrapFillType fillType;

    /// <summary>
    /// Holds ShapeElement subpaths for Fill and Stroke; SetImageFill leaves it untouched, so
    /// subpaths added earlier can still be used in Image mode.
    /// </summary>
    private readonly ArrayList items;

    private byte[] imageData;

    private RectangleF bounds;

    private GeometryNode canvasNode;

    /// <summary>
    /// Built up by the Calculate methods; CalculatePathLayout only creates it when it is still
    /// null.
    /// </summary>
    private LayoutInfo layout;

    /// <summary>
    /// Cached result; nothing in these methods resets it, so only the first read of Outline
    /// computes it.
    /// </summary>
    private WrapPolygon outline;

    internal WrapShape(IWarningReporter reporter)
        {
            this.items = new ArrayList();
            this.hnr = reporter;
        }

    internal void SetFillItem(ShapeElement subpath)
        {
            if (subpath == null)
            {
                throw new ArgumentNullException("subpath");
            }
            // Switching to Fill drops subpaths and image data from the previous type; repeated
            // calls while already in Fill only add more subpaths.
            if (this.fillType != WrapFillType.Fill)
            {
                this.items.Clear();
                this.imageData = null;
                this.fillType = WrapFillType.Fill;
            }
            this.AddItem(subpath);
        }

    internal void SetImageFill(byte[] imageBlock, RectangleF pureHitRect)
        {
            if (imageBlock == null)
            {
                throw new ArgumentNullException("imageBlock");
            }
            if (pureHitRect.IsEmpty)
            {
                throw new ArgumentNullException("pureHitRect");
            }
            // Items are not cleared here, which lets CalculateImageLayout try earlier subpaths
            // before the image.
            this.fillType = WrapFillType.Image;
            this.imageData = imageBlock;
            this.bounds = pureHitRect;
        }

    internal void SetStrokeItem(ShapeElement subpath)
        {
            if (subpath == null)
            {
                throw new ArgumentNullException("subpath");
            }
            if (this.fillType != WrapFillType.Stroke)
            {
                this.items.Clear();
                this.imageData = null;
                this.fillType = WrapFillType.Stroke;
            }
            this.AddItem(subpath);
        }

    internal void SetCanvasFill(GeometryNode canvasClip, RectangleF pureHitRect)
        {
            if (canvasClip == null)
            {
                throw new ArgumentNullException("canvasClip");
            }
            // Canvas mode uses only the node and bounds, so subpaths and image data are discarded.
            this.items.Clear();
            this.imageData = null;
            this.fillType = WrapFillType.Canvas;
            this.canvasNode = canvasClip;
            this.bounds = pureHitRect;
        }

    internal static GeometryNode BuildShapeGroup(WrapPolygon polygon)
        {
            GeometryNode node = new GeometryNode();
            // A null polygon yields an empty node rather than an exception.
            if (polygon == null)
            {
                return node;
            }
            ShapeElement subpath = ShapeElement.ᜀ(polygon.ᜀ(), true);
            subpath.ᜀ(new CurveProfile(ColorKind.Default, 0.1f));
            node.ᜁ(subpath);
            return node;
        }

    internal WrapPolygon Outline
        {
            get
            {
                // Lazy: the outline is computed on first access and the same instance is returned
                // afterwards.
                if (this.outline == null)
                {
                    this.CalculateOutline();
                }
                return this.outline;
            }
        }

    private void AddItem(ShapeElement subpath)
        {
            this.items.Add(subpath);
        }

    private void CalculateOutline()
        {
            try
            {
                switch (this.fillType)
                {
                case WrapFillType.Fill:
                    this.CalculatePathLayout();
                    break;
                case WrapFillType.Image:
                    this.CalculateImageLayout();
                    break;
                case WrapFillType.Stroke:
                    this.CalculatePathLayout();
                    break;
                case WrapFillType.Canvas:
                    this.CalculateCanvasLayout();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("normalizingTable.WrapFillType");
                }
                // With an empty subpath list the layout may still be null, so an empty LayoutInfo
                // is used to keep PolygonBuilder from receiving null.
                if (this.layout == null)
                {
                    this.layout = new LayoutInfo();
                }
                this.outline = PolygonBuilder.ᜁ(this.layout);
                // The ShapeRenderer2 step is skipped whenever image data is present.
                if (this.imageData == null)
                {
                    ShapeRenderer2.ᜀ(this.outline);
                }
            }
            catch
            {
                // Any failure above, including an unknown fill type, ends here: the outline
                // becomes the bounding rectangle of the source geometry and a warning is raised
                // instead of the exception.
                this.outline = new WrapPolygon(this.GetFallbackBounds());
                this.hnr.ᜀ(WarningTypeCore.WpsWrapPolygonMaybeIncorrect, WarningSourceCore.DocToWpsImage, "可能无法正确计算形状复杂度阈值以优化渲染性能。");
            }
        }

    private void CalculatePathLayout()
        {
            // Each subpath is converted on its own; the first result creates the layout and each
            // later one is passed to the existing layout, so three subpaths give one create and
            // two further calls.
            LayoutInfo info = default(LayoutInfo);
            ShapeElement[] array = this.Subpaths;
            for (int i = 0; i < array.Length; i++)
            {
                ShapeElement subpath = array[i];
                info = SegmentConverter.Create(subpath);
                if (this.layout == null)
                {
                    this.layout = new LayoutInfo(info);
                    continue;
                }
                this.layout.ᜀ(info);
            }
        }

    private void CalculateImageLayout()
        {
            // Subpaths left from an earlier Fill or Stroke call take priority; their layout is
            // kept only if it reports a non-zero count.
            if (this.items.Count != 0)
            {
                this.CalculatePathLayout();
                if (this.layout != null && this.layout.ᜀ() != 0)
                {
                    return;
                }
            }
            // Replaces any layout from the subpath attempt with one built from the image and its
            // bounds.
            this.layout = ImageSegmentFactory.ᜀ(this.imageData, this.bounds);
            // A count of zero means the image gave no usable shape, so the plain bounds rectangle
            // is used instead.
            if (this.layout.ᜀ() == 0)
            {
                this.SetRectangleLayout();
            }
        }

    private void SetRectangleLayout()
        {
            WrapShape shape = this;
            // Corners run clockwise in screen coordinates from top-left: for bounds (0,0,10,5)
            // they are (0,0), (10,0), (10,5), (0,5).
            PointF[] points = new PointF[4]
            {
                new PointF(this.bounds.Left, this.bounds.Top),
                new PointF(this.bounds.Right, this.bounds.Top),
                new PointF(this.bounds.Right, this.bounds.Bottom),
                new PointF(this.bounds.Left, this.bounds.Bottom)
            };
            shape.layout = new LayoutInfo(new WrapPolygon(points));
        }

    private void CalculateCanvasLayout()
        {
            this.layout = CanvasLayoutBuilder.ᜁ(this.canvasNode, this.bounds);
        }

    private RectangleF GetFallbackBounds()
        {
            GeometryNode region = this.GetFallbackNode();
            BoundsCalculator calculator = new BoundsCalculator();
            return calculator.ᜁ(region);
        }

    private GeometryNode GetFallbackNode()
        {
            // Mirrors the switch in CalculateOutline so the fallback bounds come from the same
            // data the layout would have used.
            switch (this.fillType)
            {
            case WrapFillType.Fill:
            case WrapFillType.Stroke:
                return this.CreateSubpathNode();
            case WrapFillType.Image:
                return this.CreateImageNode();
            case WrapFillType.Canvas:
                return this.canvasNode;
            default:
                throw new ArgumentOutOfRangeException("this.wrapFillType");
            }
        }

    private GeometryNode CreateSubpathNode()
        {
            GeometryNode node = new GeometryNode();
            node.ᜀ(this.Subpaths);
            return node;
        }

    private GeometryNode CreateImageNode()
        {
            GeometryNode node = new GeometryNode();
            node.ᜁ(new EmbeddedObjectElement(new PointF(this.bounds.Left, this.bounds.Top), new SizeF(this.bounds.Width, this.bounds.Height), this.imageData));
            return node;
        }

    private ShapeElement[] Subpaths
        {
            get
            {
                // Copies the list into a new typed array on every read; an element of another type
                // would make ToArray throw.
                return (ShapeElement[])this.items.ToArray(typeof(ShapeElement));
            }
        }
}
