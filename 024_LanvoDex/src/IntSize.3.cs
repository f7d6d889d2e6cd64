/// <summary>
/// Holds an integer width and height; ToSizeF converts both to floats.
/// </summary>
internal struct IntSize
{
    public int Width;
    public int Height;

    public static System.Drawing.SizeF ToSizeF(IntSize size)
    {
        return new System.Drawing.SizeF((float)size.Width, (float)size.Height);
    }
}
