/*
 * Draws a mirrored, faded copy of a shape when its alignment is one of the bottom ones.
 * ApplyEffect hands a clone of the node to BuildReflection, which scales it by a unit ratio.
 * CreateReflectionImage then crops the lower part of its bounds, and RenderFadedImage draws that
 * part into a bitmap and fades it. The bitmap is wrapped in a new node whose transform undoes the
 * scale, flips the image about the shape's horizontal centre line and moves it by an offset. In
 * Fine rendering mode, a non-zero DistanceRatio then blurs the result.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class ReflectionEffect : EffectBase
{
    #region Constructors (2) 

    /// <summary>
    /// Falls back to Emu units when none are given.
    /// </summary>
    internal ReflectionEffect(LayoutContext2 context) : this(context, PsUnits.Emu)
    {

    }    

    internal ReflectionEffect(LayoutContext2 context, PsUnits units) : base(context, units)
    {
        // Alignment starts at Bottom, so a new effect passes ApplyEffect's alignment check unless
        // Alignment is changed.
        this.startOffset = new RotationTransform();
        this.alignment = DmlRectangleAlignment.Bottom;
        this.endOffset = new RotationTransform();
        this.alignmentOffset = new RotationTransform();
        this.scaleX = new Percentage(100000.0);
        this.scaleY = new Percentage(100000.0);
        this.rotateWithShape = true;
        this.skewX = new Percentage(0.0);
        this.skewY = new Percentage(100000.0);
        this.reflectionScale = new Percentage(100000.0);
        this.gap = new Percentage(0.0);
        this.size = new RotationTransform(5400000.0);
    }    

    #endregion Constructors 

    #region Methods (4)

    // Public Methods (2) 

    public override TreeNode ApplyEffect(TreeNode node)
    {
        // Only Bottom, BottomLeft and BottomRight are drawn, and any other alignment returns the
        // input node unchanged.
        if (this.Alignment != DmlRectangleAlignment.Bottom
            && this.Alignment != DmlRectangleAlignment.BottomLeft
            && this.Alignment != DmlRectangleAlignment.BottomRight)
        {
            return node;
        }

        // BuildReflection appends transforms to its node's Parent matrix, so it gets a clone. Emu
        // is passed here whatever units the effect was built with.
        TreeNode result = this.BuildReflection((TreeNode) node.Clone(), PsUnits.Emu);
        // The blur is added only in Fine mode with a non-zero DistanceRatio. The ratio is cut to
        // an int before ToPoints, so 3.7 acts as 3 and 0.5 passes the check but gives ToPoints(0).
        if (this.Context.GetRenderingOptions().GetEffectsRenderingMode() == DmlEffectsRenderingModeCore.Fine
            && !AngleMath.IsZero(this.DistanceRatio))
        {
            BlurEffect blur = new BlurEffect(this.Context);
            blur.SetScale((double) AngleFactory.ToPoints((int) this.DistanceRatio));
            result = blur.ApplyTo(result);
        }
        return result;
    }    

    public TreeNode BuildReflection(TreeNode node, PsUnits units)
    {
        ShapeFactory factory = new ShapeFactory();
        RectangleF bounds = factory.GetBounds((ChartComponent) node);
        PsUnits targetUnits = PsUnits.Pt;
        // The ratio of the integer values of PsUnits.Pt and units. It is appended to the node's
        // transform here, and the 1/scale on the reflection undoes it.
        float scale = (float) ((double) (int) targetUnits / (double) (int) units);
        // A node with no Parent matrix gets a new one so that the scale has a matrix to be
        // appended to.
        if (Matrix2.AreEqual(node.Parent, null))
        {
            node.Parent = new Matrix2();
        }
        node.Parent.Scale(scale, scale, MatrixOrder.Append);

        TreeNode reflection = this.CreateReflectionImage(node);
        reflection.Parent = new Matrix2();
        reflection.Parent.Scale(1f / scale, 1f / scale);
        // These three steps mirror the image about the bounds' horizontal centre line. With Top 0
        // and Height 100 the centre y is 50, and a point at y 10 goes to -40, then 40, then 90.
        PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        reflection.Parent.Translate(-center.X, -center.Y, MatrixOrder.Append);
        reflection.Parent.Scale(1f, -1f, MatrixOrder.Append);
        reflection.Parent.Translate(center.X, center.Y, MatrixOrder.Append);
        // The shape height times the ReflectionScale fraction, plus VerticalShift: a height of 100
        // with a fraction of 0.5 and no shift moves the image by 50.
        float offset = bounds.Height * (float) this.ReflectionScale.GetFraction() + (float) this.VerticalShift;
        reflection.Parent.Translate(0f, offset, MatrixOrder.Append);
        return reflection;
    }    

    // Private Methods (2) 

    private TreeNode CreateReflectionImage(TreeNode node)
    {
        RectangleF bounds = this.GetShapeFactory().GetBounds((ChartComponent) node);
        // Keeps only the bottom ReflectionScale fraction of the shape: with Height 100 and a
        // fraction of 0.4, cut is 60, and the area starts 60 below Top and is 40 high.
        float cut = bounds.Height * (float) (1.0 - this.ReflectionScale.GetFraction());
        RectangleF visible = new RectangleF(bounds.X, bounds.Y + cut, bounds.Width, bounds.Height - cut);
        byte[] data = this.RenderFadedImage(visible, node, ImageFadeDirection.Vertical);
        // The bytes are decoded only to learn the pixel size. The element keeps the encoded data
        // and is placed at the bounds' origin, not at the top of the cropped area.
        ImageData image = BitmapFactory.Decode(data);
        SizeF imageSize = new SizeF((float) image.GetWidth(), (float) image.GetHeight());
        TreeNode result = new TreeNode();
        result.Add((ChartComponent) new ElementSource(new PointF(bounds.X, bounds.Y), imageSize, data));
        return result;
    }

    private byte[] RenderFadedImage(RectangleF area, TreeNode node, ImageFadeDirection direction)
    {
        int width = AngleFactory.ToPixels(area.Width);
        int height = AngleFactory.ToPixels(area.Height);
        if (Matrix2.AreEqual(node.Parent, null))
        {
            node.Parent = new Matrix2();
        }
        // Shifts the node so the area's top-left corner lands on the bitmap origin, which leaves
        // out whatever lies above and to the left of it. This changes the node's own transform.
        node.Parent.Translate(-area.X, -area.Y, MatrixOrder.Append);

        using (BitmapCanvas canvas = new BitmapCanvas(width, height))
        {
            using (SurfaceContext surface = new SurfaceContext(canvas))
            {
                ImageDrawer drawer = new ImageDrawer();
                drawer.Draw((ChartComponent) node, surface.GetGraphics());
            }
            FadeImageEncoder encoder = new FadeImageEncoder(canvas);
            // The SkewY and SkewX fractions are multiplied by 255 and passed, in that order, as
            // the two fade levels, so a fraction of 1 gives 255.
            encoder.ApplyFade((int) (this.SkewY.GetFraction() * 255.0), (int) (this.SkewX.GetFraction() * 255.0), direction);
            return encoder.Encode();
        }
    }    

    #endregion Methods 

    #region Fields (14) 

    private double distanceRatio;
    private RotationTransform startOffset;
    private double verticalShift;
    private DmlRectangleAlignment alignment;
    private RotationTransform endOffset;
    private RotationTransform alignmentOffset;
    private Percentage scaleX;
    private Percentage scaleY;
    private bool rotateWithShape;
    private Percentage skewX;
    private Percentage skewY;
    private Percentage reflectionScale;
    private Percentage gap;
    private RotationTransform size;

    #endregion Fields 

    #region Properties (16) 

    // Public Properties (2) 

    public override bool IsRenderable
    {
        get
        {
            return true;
        }
    }    

    public override DmlShapeEffectType EffectType
    {
        get
        {
            return DmlShapeEffectType.Reflection;
        }
    }    

    // Internal Properties (14) 

    internal DmlRectangleAlignment Alignment
    {
        get
        {
            return this.alignment;
        }
        set
        {
            this.alignment = value;
        }
    }    

    /// <summary>
    /// Read only by ApplyEffect as the blur amount, and zero means no blur.
    /// </summary>
    internal double DistanceRatio
    {
        get
        {
            return this.distanceRatio;
        }
        set
        {
            this.distanceRatio = value;
        }
    }    

    internal RotationTransform StartOffset
    {
        get
        {
            return this.startOffset;
        }
        set
        {
            this.startOffset = value;
        }
    }    

    internal double VerticalShift
    {
        get
        {
            return this.verticalShift;
        }
        set
        {
            this.verticalShift = value;
        }
    }    

    internal RotationTransform EndOffset
    {
        get
        {
            return this.endOffset;
        }
        set
        {
            this.endOffset = value;
        }
    }    

    internal RotationTransform AlignmentOffset
    {
        get
        {
            return this.alignmentOffset;
        }
        set
        {
            this.alignmentOffset = value;
        }
    }    

    internal Percentage ScaleX
    {
        get
        {
            return this.scaleX;
        }
        set
        {
            this.scaleX = value;
        }
    }    

    internal Percentage ScaleY
    {
        get
        {
            return this.scaleY;
        }
        set
        {
            this.scaleY = value;
        }
    }    

    internal bool RotateWithShape
    {
        get
        {
            return this.rotateWithShape;
        }
        set
        {
            this.rotateWithShape = value;
        }
    }    

    /// <summary>
    /// RenderFadedImage reads SkewY as the first fade level and SkewX as the second.
    /// </summary>
    internal Percentage SkewX
    {
        get
        {
            return this.skewX;
        }
        set
        {
            this.skewX = value;
        }
    }    

    internal Percentage SkewY
    {
        get
        {
            return this.skewY;
        }
        set
        {
            this.skewY = value;
        }
    }    

    /// <summary>
    /// Used twice: as the kept fraction of the shape in CreateReflectionImage and as the height
    /// multiplier of the offset in BuildReflection.
    /// </summary>
    internal Percentage ReflectionScale
    {
        get
        {
            return this.reflectionScale;
        }
        set
        {
            this.reflectionScale = value;
        }
    }    

    internal Percentage Gap
    {
        get
        {
            return this.gap;
        }
        set
        {
            this.gap = value;
        }
    }    

    internal RotationTransform Size
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }    

    #endregion Properties 
}
