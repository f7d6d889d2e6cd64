/*
 * Graphics state for a layer, with getter and setter pairs for rendering intent, blend mode,
 * alpha, line cap, join, width and miter limit, dash pattern and offset, flatness, antialiasing,
 * the current path, pen and fill colors with their color spaces, the color model and the brush,
 * plus a read-only clip and vector layer.
 */
using System.Drawing;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal interface IRenderState : ILayer
{
    ColorValue5 Clip();

    /// <summary>
    /// Written fully qualified so the type is taken from the Entities namespace, whatever else the
    /// imported namespaces contain.
    /// </summary>
    LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents RenderingIntent();

    void RenderingIntent(LanvoDex.General.Render.ViewLayer.Entities.RenderingIntents A_0);

    BlendModes BlendMode();

    void BlendMode(BlendModes A_0);

    double Alpha();

    void Alpha(double A_0);

    LineCap LineCap();

    void LineCap(LineCap A_0);

    LineJoin LineJoin();

    void LineJoin(LineJoin A_0);

    float[] DashPattern();

    void DashPattern(float[] A_0);

    float LineWidth();

    void LineWidth(float A_0);

    float MiterLimit();

    void MiterLimit(float A_0);

    bool Antialias();

    void Antialias(bool A_0);

    float DashOffset();

    void DashOffset(float A_0);

    float FlatnessTolerance();

    void FlatnessTolerance(float A_0);

    IVectorLayer VectorLayer();

    GraphicsPath2 Position();

    void Position(GraphicsPath2 A_0);

    ColorValue4 Pen();

    void Pen(ColorValue4 A_0);

    ColorValue4 Fill();

    void Fill(ColorValue4 A_0);

    IColorSpace StrokeColorSpace();

    void StrokeColorSpace(IColorSpace A_0);

    IColorSpace FillColorSpace();

    void FillColorSpace(IColorSpace A_0);

    IColorModel ColorMode();

    void ColorMode(IColorModel A_0);

    Brush Brush();

    void Brush(Brush A_0);
}
