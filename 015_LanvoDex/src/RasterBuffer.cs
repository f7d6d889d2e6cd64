/// <summary>
/// Copies locked bitmap pixels into a managed array and keeps the width, height and stride needed
/// to read it back.
/// </summary>
internal class RasterBuffer
{
    private readonly byte[] pixelData;

    private readonly int height;

    private readonly int stride;

    private readonly int width;

    public RasterBuffer(System.Drawing.Imaging.BitmapData data)
    {
        width = data.Width;
        height = data.Height;
        stride = data.Stride;
        // Stride includes any row padding; a stride of 12 and a height of 4 give 48 bytes.
        int num = data.Stride * data.Height;
        pixelData = new byte[num];
        System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixelData, 0, num);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] PixelData()
    {
        return pixelData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Width()
    {
        return width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Height()
    {
        return height;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Stride()
    {
        return stride;
    }
}
