/*
 * Texture brush that keeps raw image bytes, an array of tile colours, a bounds rectangle and an
 * offset alongside the wrap mode and transformation from PsWrappedBrush. The constructors default
 * the wrap mode to Tile and install a fresh TransformMatrix3.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Decompose;

/// <summary>
/// Represents a texture brush.
/// </summary>
internal class TextureBrush2 : PsWrappedBrush
{
    #region Fields

    private byte[] imageData;

    private ColorValue2[] tiles;

    /// <summary>
    /// Stays RectangleF.Empty, and offset stays float.MinValue, until their setters run.
    /// </summary>
    private RectangleF bounds = RectangleF.Empty;

    private float offset = float.MinValue;

    #endregion

    #region Constructors

    public TextureBrush2(byte[] image) : this(image, WrapMode.Tile)
    {
    }

    public TextureBrush2(byte[] image, WrapMode mode) : base(PsBrushType.Texture)
    {
        SetImageData(image);
        base.SetBrush(new TransformMatrix3());
        base.SetWrap(mode);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the image data that is associated with this brush.
    /// </summary>
    public byte[] GetImageData()
    {
        return imageData;
    }

    public void SetImageData(byte[] value)
    {
        // Stores the array reference, so later changes to the caller's array show through
        // GetImageData.
        imageData = value;
    }

    public float GetOffset()
    {
        return offset;
    }

    public void SetOffset(float value)
    {
        offset = value;
    }

    public ColorValue2[] GetTiles()
    {
        return tiles;
    }

    public void SetTiles(ColorValue2[] value)
    {
        tiles = value;
    }

    public RectangleF CreateDefault()
    {
        return bounds;
    }

    public void SetBounds(RectangleF value)
    {
        bounds = value;
    }

    #endregion
}
