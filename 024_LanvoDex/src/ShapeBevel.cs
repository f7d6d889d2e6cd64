/// <summary>
/// Holds a bevel's width, height and preset through plain getters and setters that do no
/// validation.
/// </summary>
internal class ShapeBevel
{
    private double width;
    private double height;

    internal double Width()
    {
        return width;
    }

    internal void SetWidth(double value)
    {
        width = value;
    }

    internal double Height()
    {
        return height;
    }

    internal void SetHeight(double value)
    {
        height = value;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType BevelPreset()
    {
        return bevelPreset;
    }

    internal void SetBevelPreset(LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType value)
    {
        bevelPreset = value;
    }

    /// <summary>
    /// The preset starts as Circle, while width and height stay 0 until set.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType bevelPreset = LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlBevelPresetType.Circle;
}
