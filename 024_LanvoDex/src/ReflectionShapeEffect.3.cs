/*
 * Builds a mirrored, faded copy of a shape group for a reflection effect. Render is the entry
 * point: for bottom alignments it sends a clone through RenderWithUnits. That method scales the
 * group, rasterises its lower band into an alpha-faded image through CreateReflection and
 * RenderFadedImage, then flips the image about the group's centre and moves it down.
 * RenderWithUnits and RenderFadedImage append to the transform of the group they receive, and
 * Render hands them the clone. In Fine effects mode a nonzero Distance adds a blur pass.
 */
using System.Drawing;
using System.Drawing.Imaging;
internal partial class ReflectionShapeEffect : EffectBase {
    internal ReflectionShapeEffect(RenderContext context) : this(context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu) {
    }
    /// <summary>
    /// Sets the defaults the rendering reads, notably a full start offset of 100000 and an alpha
    /// ramp from 0 to 100000; Distance and OffsetDistanceValue are not set here.
    /// </summary>
    internal ReflectionShapeEffect(RenderContext context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) : base(context, units) {
        offset = new RotationAngle();
        alignment = LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom;
        startPoint = new RotationAngle();
        endPoint = new RotationAngle();
        scaleX = new PercentValue(100000d);
        scaleY = new PercentValue(100000d);
        rotateWithShape = true;
        startAlpha = new PercentValue(0d);
        endAlpha = new PercentValue(100000d);
        startOffset = new PercentValue(100000d);
        endOffset = new PercentValue(0d);
        blurRadius = new RotationAngle(5400000d);
    }
    public override ShapeGroup Render(ShapeGroup shapes) {
        // Only Bottom, BottomRight and BottomLeft produce a reflection, and any other alignment
        // returns the input group unchanged.
        if (Alignment == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom || Alignment == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight || Alignment == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomLeft) {
            ShapeGroup reflection = RenderWithUnits((ShapeGroup)shapes.Clone(), LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu);
            // The blur needs both Fine mode and a Distance that MathHelper2 does not treat as
            // zero; its Opacity is Distance, truncated to int and converted with
            // AngleHelper.FromEmu.
            if (Context.GetOptions().GetEffectsRenderingMode() == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Fine && !MathHelper2.IsZero(Distance)) {
                BlurShapeEffect blur = new BlurShapeEffect(Context);
                blur.Opacity = (double)AngleHelper.FromEmu((int)Distance);
                reflection = blur.Apply(reflection);
            }
            return reflection;
        }
        return shapes;
    }
    /// <summary>
    /// Returns a new group that holds only the reflection image, not the original shapes.
    /// </summary>
    public ShapeGroup RenderWithUnits(ShapeGroup shapes, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units) {
        BoundsCalculator calculator = new BoundsCalculator();
        // Bounds are taken before the scale below, so the flip centre and the shift use the
        // group's unscaled coordinates.
        RectangleF bounds = calculator.GetBounds(shapes);
        // Ratio of the Pt enum value to the given unit's value; Render always passes Emu.
        float scale = (float)((int)LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Pt / (double)(int)units);
        // A group with no transform gets an identity one, so the appended Scale has a matrix to
        // act on.
        if (IdentityMatrix.AreEqual(shapes.GetTransform(), null)) {
            shapes.SetTransform(new IdentityMatrix());
        }
        shapes.GetTransform().Scale(scale, scale, System.Drawing.Drawing2D.MatrixOrder.Append);
        ShapeGroup reflection = CreateReflection(shapes);
        // The image gets a fresh transform that undoes the earlier scale and returns it to the
        // caller's units.
        reflection.SetTransform(new IdentityMatrix());
        reflection.GetTransform().Scale(1f / scale, 1f / scale);
        PointF center = new PointF(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        // Translate to the origin, mirror vertically, then translate back, which flips the image
        // about the centre; a point 10 above the centre ends up 10 below it.
        reflection.GetTransform().Translate(-center.X, -center.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        reflection.GetTransform().Scale(1f, -1f, System.Drawing.Drawing2D.MatrixOrder.Append);
        reflection.GetTransform().Translate(center.X, center.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        // The shift is the height kept by the start offset plus OffsetDistanceValue; a height of
        // 100, a fraction of 1 and an offset distance of 5 give 105.
        float shift = bounds.Height * (float)StartOffsetValue.ToFraction() + (float)OffsetDistanceValue;
        reflection.GetTransform().Translate(0f, shift, System.Drawing.Drawing2D.MatrixOrder.Append);
        return reflection;
    }
    private ShapeGroup CreateReflection(ShapeGroup shapes) {
        RectangleF bounds = GetBoundsCalculator().GetBounds((ShapeElement)shapes);
        // The cut is the height skipped from the top, so only a bottom band of fraction times
        // height is rasterised; a height of 200 and a fraction of 0.25 give a cut of 150 and a
        // band 50 tall.
        float cut = bounds.Height * (float)(1 - StartOffsetValue.ToFraction());
        RectangleF area = new System.Drawing.RectangleF(bounds.X, bounds.Y + cut, bounds.Width, bounds.Height - cut);
        byte[] imageData = RenderFadedImage(area, shapes, LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.ImageFadeDirection.Vertical);
        ImageInfo info = ImageReader.ReadInfo(imageData);
        // The image size comes from the encoded pixel dimensions, not from area.
        SizeF size = new SizeF(info.GetWidth(), info.GetHeight());
        ShapeGroup result = new ShapeGroup();
        // The image is placed at the top-left corner of the whole bounds, not at the top of the
        // band.
        result.Add(new ImageShape(new PointF(bounds.X, bounds.Y), size, imageData));
        return result;
    }
    private byte[] RenderFadedImage(RectangleF area, ShapeGroup shapes, LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.ImageFadeDirection direction) {
        // The canvas size is the band size converted by AngleHelper.ToInt.
        int width = AngleHelper.ToInt(area.Width);
        int height = AngleHelper.ToInt(area.Height);
        if (IdentityMatrix.AreEqual(shapes.GetTransform(), null)) {
            shapes.SetTransform(new IdentityMatrix());
        }
        // Moves the band's corner to the canvas origin, which adds to the transform of the group
        // passed in.
        shapes.GetTransform().Translate(-area.X, -area.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        using (BitmapCanvas canvas = new BitmapCanvas(width, height)) {
            using (ImageWriter writer = new ImageWriter(canvas)) {
                // The writer's using block ends before the mask reads the canvas.
                new ImageDrawer().Draw(shapes, writer.GetTarget());
            }
            AlphaMaskBuilder mask = new AlphaMaskBuilder(canvas);
            // Fractions become alpha levels from 0 to 255, truncated, so 0.5 gives 127; the end
            // alpha is passed before the start alpha.
            mask.ApplyFade((int)(EndAlphaValue.ToFraction() * 255), (int)(StartAlphaValue.ToFraction() * 255), direction);
            return mask.ToArray();
        }
    }
    /// <summary>
    /// Always true; Render decides by alignment whether anything changes.
    /// </summary>
    public override bool ShouldRender {
        get {
            return true;
        }
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType {
        get {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Reflection;
        }
    }
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment Alignment {
        get {
            return alignment;
        }
        set {
            alignment = value;
        }
    }
    /// <summary>
    /// Render uses this both to decide whether to blur and as the source of the blur's Opacity.
    /// </summary>
    internal double Distance {
        get {
            return distance;
        }
        set {
            distance = value;
        }
    }
    internal RotationAngle OffsetVector {
        get {
            return offset;
        }
        set {
            offset = value;
        }
    }
    /// <summary>
    /// Added directly to the vertical shift in RenderWithUnits.
    /// </summary>
    internal double OffsetDistanceValue {
        get {
            return offsetDistance;
        }
        set {
            offsetDistance = value;
        }
    }
    internal RotationAngle StartPointVector {
        get {
            return startPoint;
        }
        set {
            startPoint = value;
        }
    }
    internal RotationAngle EndPointVector {
        get {
            return endPoint;
        }
        set {
            endPoint = value;
        }
    }
    internal PercentValue ScaleXValue {
        get {
            return scaleX;
        }
        set {
            scaleX = value;
        }
    }
    internal PercentValue ScaleYValue {
        get {
            return scaleY;
        }
        set {
            scaleY = value;
        }
    }
    internal bool IsRotatedWithShape {
        get {
            return rotateWithShape;
        }
        set {
            rotateWithShape = value;
        }
    }
    /// <summary>
    /// Passed to ApplyFade as the second level, after EndAlphaValue.
    /// </summary>
    internal PercentValue StartAlphaValue {
        get {
            return startAlpha;
        }
        set {
            startAlpha = value;
        }
    }
    internal PercentValue EndAlphaValue {
        get {
            return endAlpha;
        }
        set {
            endAlpha = value;
        }
    }
    /// <summary>
    /// Sets both the height of the rasterised band and part of the reflection's shift.
    /// </summary>
    internal PercentValue StartOffsetValue {
        get {
            return startOffset;
        }
        set {
            startOffset = value;
        }
    }
    internal PercentValue EndOffsetValue {
        get {
            return endOffset;
        }
        set {
            endOffset = value;
        }
    }
    internal RotationAngle BlurRadiusValue {
        get {
            return blurRadius;
        }
        set {
            blurRadius = value;
        }
    }
}
