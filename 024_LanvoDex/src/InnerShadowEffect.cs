/*
 * Draws an inner shadow for a shape. Render collects the shape's line shapes and builds an offset
 * matrix from the effect model. For each shape it makes a shifted copy, then turns the shape into
 * a rectangle with the shape cut out of it. That cut-out is blurred or scaled into a shadow and
 * grouped with the shifted copy. Render reads Context and LineWidth, so callers set them before
 * rendering. Those fields start as null and 0.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal class InnerShadowEffect : ShapeImageRenderer, IShapeEffect
{
    #region Constructors

    internal InnerShadowEffect(ActionContext dmlShape)
        : this(dmlShape, PsUnits.Emu)
    {
    }

    internal InnerShadowEffect(ActionContext dmlShape, PsUnits unit)
        : base(dmlShape, unit)
    {
        this.Scale = new AffineTransform(0.0);
    }

    #endregion

    #region Internal methods and properties

    public override LayoutElement2 Render(LayoutElement2 shapeTree)
    {
        // offsetEffect supplies the two values at index 0 that configure effectMatrix. The same
        // matrix later moves each shape copy in TranslateShape.
        OffsetShadowEffect offsetEffect = new OffsetShadowEffect(this, model.__ne7f6c011776e8db7cd330b54());
        ShadowRenderer shadowRenderer = new ShadowRenderer(offsetEffect);
        ArrayList shapeList = shadowRenderer.CollectShapes(shapeTree);

        TransformMatrix2 effectMatrix = new TransformMatrix2();
        effectMatrix.alhe((float)offsetEffect.ahiy(0), (float)offsetEffect.ahiz(0));
        RectangleF shapeBounds = this.GetGraphics().__nf5ca38f748a1d6eaf726b8a4(shapeTree);
        RectangleF effectBounds = effectMatrix.alhe(shapeBounds);
        // The union covers the shape both before and after the offset, so the cut-out rectangle
        // encloses every position of the shape.
        shapeBounds = RectangleF.Union(shapeBounds, effectBounds);

        // Fine mode grows the bounds by the blur radius on every side. For example, bounds (10,
        // 10, 100, 50) with radius 5 become (5, 5, 110, 60).
        if (model.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() == DmlEffectsRenderingModeCore.Fine)
        {
            float blurRadius = (float)this.LineWidth();
            shapeBounds = new RectangleF(shapeBounds.X - blurRadius,
                shapeBounds.Y - blurRadius,
                shapeBounds.Width + 2f * blurRadius,
                shapeBounds.Height + 2f * blurRadius);
        }

        ArgbColor color = this.Context().__n6b86b273ff34fce19d6b804e(model.__ne7f6c011776e8db7cd330b54(), (ChartAxis2)null);
        int alpha = color.abhd();
        // The colour's alpha is kept aside and the shadow is drawn fully opaque. The original
        // alpha is then applied once, to the whole result, at the end.
        color = new ArgbColor(255, color);

        LayoutElement2 result = new LayoutElement2();
        foreach (LineShape shape in shapeList)
        {
            // The shifted copy must be made before the rectangle is added to the shape, or the
            // copy would include the rectangle too.
            LineShape translatedItem = this.TranslateShape(shape, effectMatrix);

            PdfPath2 rect = PdfPath2.CreateRectangle(shapeBounds);
            shape.Add3(rect);
            // With the even-odd (alternate) rule, the areas inside both the rectangle and the
            // shape cancel out. The filled region is then the rectangle minus the shape.
            shape.izr(FillMode.Alternate);

            LayoutElement2 shadow;
            // Any mode other than the enum's default value goes through BlurEffect. The default
            // mode uses BuildScaledContent instead.
            if (model.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() != default(DmlEffectsRenderingModeCore))
            {
                shape.izr(new ChildInfo(color));
                LayoutElement2 blurSource = new LayoutElement2();
                blurSource.Add3(shape);

                BlurEffect effects = new BlurEffect(model);
                // LineWidth is treated as EMU here and truncated to int before it is converted to
                // pixels.
                effects.SetScale(UnitConverter.EmuToPixels((int)this.LineWidth()));
                effects.SetOffset(new ArgbColor(1, color));
                shadow = effects.Apply(blurSource);
            }
            else
            {
                shadow = ImageRenderer.BuildScaledContent(shape, this.LineWidth(), color, PsUnits.Emu, true);
            }

            LayoutElement2 group = new LayoutElement2();
            group.SetElementStyle(translatedItem);
            group.Add3(shadow);
            result.Add3(group);
        }

        // A fully opaque colour needs no extra pass. Otherwise ConvertUnits applies the saved
        // alpha to the grouped result.
        if (alpha == 255) return result;

        return ImageRenderer.ConvertUnits(result, alpha, PsUnits.Emu);
    }

    private LineShape TranslateShape(LineShape shape, TransformMatrix2 matrix)
    {
        // Each path is cloned before the transform is applied, so the source shape's paths are
        // left unchanged.
        TransformMatrix2 transform = matrix.alhf();
        LineShape translated = new LineShape();
        for (int index = 0; index < shape.Count(); index++)
        {
            PdfPath2 path = (PdfPath2)shape.izg(index).Clone();
            path.Apply(transform);
            translated.Add3(path);
        }
        return translated;
    }

    #endregion

    #region IShapeEffect Members

    public override bool IsFilled()
    {
        return true;
    }

    public override DmlShapeEffectType EffectType()
    {
        return DmlShapeEffectType.InnerShadow;
    }

    #endregion

    #region Private fields and properties

    AxisCollection context = null;
    internal AxisCollection Context()
    {
        return context;
    }
    internal void Context(AxisCollection value) { context = value; }

    /// <summary>
    /// The same value grows the bounds in Fine mode and sets the blur scale. It also goes to
    /// BuildScaledContent.
    /// </summary>
    private double lineWidth = 0.0;
    internal double LineWidth() { return this.lineWidth; }
    internal void LineWidth(double value) { this.lineWidth = value; }

    #endregion
    #region Effect Parameters

    AffineTransform Scale = null;

    internal AffineTransform GetScale() { return this.Scale; }
    internal void SetScale(AffineTransform value) { this.Scale = value; }

    double angle = 0.0;
    internal double Angle() { return this.angle; }
    internal void Angle(double value) { this.angle = value; }

    #endregion
}
