using System.IO;

class SegmentWriter : IPainter2
{
    private JpegImage _jpegResourceEncoder;

    /// <summary>
    /// Initializes a new instance of the <see cref="SegmentWriter"/> class.
    /// </summary>
    /// <param name="jpegResourceEncoder">Jpeg resource encoder.</param>
    internal SegmentWriter(JpegImage jpegResourceEncoder)
    {
        _jpegResourceEncoder = jpegResourceEncoder;
    }

    /// <summary>
    /// Gets the base Stream.
    /// </summary>
    /// <value>Always null.</value>
    public Stream BaseStream
    {
        get { return null; }
    }
    /// <summary>
    /// Copies the frame header values into the image.
    /// </summary>
    /// <param name="header">Header.</param>
    public void Draw(FrameHeader2 header)
    {
        _jpegResourceEncoder.Width = header.Width;
        _jpegResourceEncoder.Height = header.Height;
        _jpegResourceEncoder.BitsPerComponent = 8; // bits/sample
        _jpegResourceEncoder.ComponentCount = (byte)header.ComponentCount;
        _jpegResourceEncoder.ColorSpace = header.ColorSpace;
    }
    public void Flush()
    {
        return;
    }
    /// <summary>
    /// Handles new raw CbCrData.
    /// </summary>
    /// <param name="rawCbCrData">Raw cb cr data.</param>
    public void WriteSegment(byte[] rawCbCrData)
    {
        BlockSet mcuRawCbCr = new BlockSet(rawCbCrData, 
            _jpegResourceEncoder.Width, 
            _jpegResourceEncoder.BitsPerComponent, 
            _jpegResourceEncoder.ComponentCount);
        _jpegResourceEncoder.AddComponent(mcuRawCbCr);
    }

    public void RaiseEndOfImageDataEvent()
    {
        return;
    }
}
