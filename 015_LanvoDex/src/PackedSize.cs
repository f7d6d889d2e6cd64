/*
 * Holds integer width and height and converts them to a SizeF.
 */
using System.Drawing;

internal struct PackedSize
{
    public int Width;

    public int Height;

    public static SizeF ToSizeF(PackedSize A_0)
    {
        return new SizeF(A_0.Width, A_0.Height);
    }
}
