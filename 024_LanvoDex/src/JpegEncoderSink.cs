/*
 * Takes encoder output and stores it in a JpegImage. WriteHeader copies width, height, component
 * count and color model into the image, and always sets 8 bits per component. Each WriteScanData
 * call wraps its bytes in a new ImagePlane using those image values, so WriteHeader must run
 * first.
 */
using System.IO;

internal class JpegEncoderSink : EncoderBase
{
    private JpegImage image;

    internal JpegEncoderSink(JpegImage A_0)
    {
        this.image = A_0;
    }

    public Stream OutputStream()
    {
        return null;
    }

    public void WriteHeader(FrameHeader A_0)
    {
        this.image.SetWidth(A_0.askd());
        this.image.SetHeight(A_0.askf());
        this.image.SetBitsPerComponent(8);
        this.image.SetComponentCount((byte) A_0.askg());
        this.image.SetColorModel(A_0.aska());
    }

    public void Finish()
    {
    }

    public void WriteScanData(byte[] A_0)
    {
        ImagePlane value = new ImagePlane(A_0, this.image.Width(), this.image.BitsPerComponent(), this.image.ComponentCount());
        this.image.AddPlane(value);
    }

    public void Close()
    {
    }
}
