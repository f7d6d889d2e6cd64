/*
 * Cloneable, disposable graphics state for a renderer. It holds a current transformation matrix
 * plus rendering intent, blend mode, line width, cap, join, dash pattern, miter limit, stroke and
 * fill alpha, flatness and smoothness tolerances, paints, clip path, soft mask, stroke and fill
 * color spaces, font and texture.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IGraphicsState : ICloneableDisposable
{
    /// <summary>
    /// The matrix has only a reader here; no setter is declared.
    /// </summary>
    [SpecialName]
    ITransformMatrix CtmMatrix();

    [SpecialName]
    RenderingIntents RenderingIntent();

    [SpecialName]
    void RenderingIntent(RenderingIntents intent);

    [SpecialName]
    BlendModes BlendMode();

    [SpecialName]
    void BlendMode(BlendModes mode);

    [SpecialName]
    double LineWidth();

    [SpecialName]
    void LineWidth(double width);

    [SpecialName]
    LineCap LineCap();

    [SpecialName]
    void LineCap(LineCap cap);

    [SpecialName]
    LineJoin LineJoin();

    [SpecialName]
    void LineJoin(LineJoin join);

    [SpecialName]
    float[] DashArray();

    [SpecialName]
    void DashArray(float[] dashes);

    [SpecialName]
    float MiterLimit();

    [SpecialName]
    void MiterLimit(float limit);

    /// <summary>
    /// Dash phase is read-only in this contract.
    /// </summary>
    [SpecialName]
    float DashPhase();

    /// <summary>
    /// Stroke alpha is write-only here; no matching reader is declared.
    /// </summary>
    [SpecialName]
    void StrokeAlpha(float alpha);

    [SpecialName]
    bool IsStrokeAdjusted();

    [SpecialName]
    void IsStrokeAdjusted(bool adjusted);

    [SpecialName]
    float FlatnessTolerance();

    /// <summary>
    /// Fill alpha is likewise write-only.
    /// </summary>
    [SpecialName]
    void FillAlpha(float alpha);

    [SpecialName]
    float SmoothnessTolerance();

    [SpecialName]
    void Flatness(float flatness);

    /// <summary>
    /// Stroke paint is read-only and typed IChainable, while fill paint below is a read-write
    /// Graphics2.
    /// </summary>
    [SpecialName]
    IChainable StrokePaint();

    [SpecialName]
    Graphics2 FillPaint();

    [SpecialName]
    void FillPaint(Graphics2 paint);

    [SpecialName]
    Canvas3 ClipPath();

    [SpecialName]
    void ClipPath(Canvas3 clip);

    [SpecialName]
    Canvas3 SoftMask();

    [SpecialName]
    void SoftMask(Canvas3 mask);

    [SpecialName]
    IColorSpace StrokeColorSpace();

    [SpecialName]
    void StrokeColorSpace(IColorSpace colorSpace);

    [SpecialName]
    IColorSpace FillColorSpace();

    [SpecialName]
    void FillColorSpace(IColorSpace colorSpace);

    [SpecialName]
    IColorSpaceProvider Font();

    [SpecialName]
    void Font(IColorSpaceProvider font);

    [SpecialName]
    TextureBrush Texture();

    [SpecialName]
    void Texture(TextureBrush brush);
}
