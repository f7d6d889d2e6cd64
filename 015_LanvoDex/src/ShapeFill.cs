/*
 * Linear-gradient fill settings, an angle and a flag, that produce a PsLinearGradientBrush for
 * given bounds.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class ShapeFill : ColorTransform {
    private bool isVisible;

    public Angle Config() {
        return config;
    }

    public void Config(Angle value) {
        config = value;
    }

    public bool IsVisible() {
        return isVisible;
    }

    public void IsVisible(bool value) {
        isVisible = value;
    }

    /// <summary>
    /// Builds a new ShapeFill and copies the angle and the flag through the setters.
    /// </summary>
    public ColorTransform Clone() {
        var clone = new ShapeFill();
        clone.Config(Config());
        clone.IsVisible(IsVisible());
        return clone;
    }

    /// <summary>
    /// The angle is handed over in gradians, and only when applyTransform is set does the brush get
    /// a matrix built from the layout.
    /// </summary>
    public BrushBase CreateFill(RectangleF bounds, ChartElementLayout layout, bool applyTransform) {
        var brush = new PsLinearGradientBrush(bounds, Config().Gradians, IsVisible());

        if (applyTransform) {
            brush.SetTransform(MatrixFactory.CreateMatrix(layout));
        }

        return brush;
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public bool IsReadOnly() {
        return false;
    }

    private Angle config = new Angle();
}
