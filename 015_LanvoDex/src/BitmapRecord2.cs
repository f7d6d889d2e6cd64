using System.Drawing;

/// <summary>
///     An EMF+ bitmap whose drawing element is created on demand.
/// </summary>
internal class BitmapRecord2 : LazyMetafileSource
{
    #region Constructors and Destructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="BitmapRecord2" /> class.
    /// </summary>
    /// <param name="data">The bitmap file data.</param>
    public BitmapRecord2(byte[] data) : base(data)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Creates an image element placed at the origin with the bitmap's size.
    /// </summary>
    /// <returns>The image element.</returns>
    protected override PathElement2 CreateSource()
    {
        return new EmbeddedImage(default(PointF), this.GetSize(), this.Data());
    }

    /// <summary>
    ///     Returns the size of the bitmap.
    /// </summary>
    /// <returns>The bitmap's width and height.</returns>
    private SizeF GetSize()
    {
        using (BitmapWrapper bitmap = new BitmapWrapper(this.Data()))
        {
            return new SizeF((float) bitmap.Width(), (float) bitmap.Height());
        }
    }

    #endregion
}
