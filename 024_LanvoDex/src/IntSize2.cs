/// <summary>
/// Holds an integer width and height and converts them to a float SizeF.
/// </summary>
internal struct IntSize2
{
    public int Width;
    public int Height;

    public static System.Drawing.SizeF ToSizeF(IntSize2 size)
    {
        return new System.Drawing.SizeF((float)size.Width, (float)size.Height);
    }
}
