/*
 * Describes a texture brush built from raw image bytes, with optional color stops, bounds and a
 * minimum value.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing;

internal partial class TextureBrush2 : TransformedBrush
{
    #region Fields
    private byte[] imageData;
    private ArgbColor[] colorStops;
    private RectangleF bounds = RectangleF.Empty;
    /// <summary>
    /// Starts at float.MinValue, and Bounds starts at RectangleF.Empty, until a caller sets them.
    /// </summary>
    private float minValue = float.MinValue;
    #endregion

    #region Constructors
    public TextureBrush2(byte[] image) : this(image, System.Drawing.Drawing2D.WrapMode.Tile)
    {
    }

    /// <summary>
    /// Passes the texture type to the base and sets the wrap mode through the property; the
    /// one-argument constructor uses Tile.
    /// </summary>
    public TextureBrush2(byte[] image, System.Drawing.Drawing2D.WrapMode mode) : base(PsBrushType.Texture)
    {
        ImageData = image;
        Transform = new TransformMatrix();
        WrapMode = mode;
    }
    #endregion

    #region Properties
    public byte[] ImageData
    {
        get { return imageData; }
        // Stores the caller's array itself, so later changes to that array are seen by the brush.
        set { imageData = value; }
    }

    public float MinValue
    {
        get { return minValue; }
        set { minValue = value; }
    }

    public ArgbColor[] ColorStops
    {
        get { return colorStops; }
        set { colorStops = value; }
    }

    public RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }
    #endregion
}
