/// <summary>
/// Stores the dimensions of a rectangular control.
/// </summary>
internal struct IntSize
{
    /// <summary>
    /// Represents the absolute width.
    /// </summary>
    public int Width;
    /// <summary>
    /// Represents the absolute height.
    /// </summary>
    public int Height;

    /// <summary>
    /// Converts the specified size to the <see cref="System.Drawing.SizeF">System.Drawing.SizeF</see> format.
    /// </summary>
    public static System.Drawing.SizeF ToSizeF(IntSize item)
    {
        return new System.Drawing.SizeF(item.Width, item.Height);
    }

}
