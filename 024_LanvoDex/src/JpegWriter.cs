/*
 * Bridges the program's image types and a JPEG codec in both directions. WriteImage feeds an
 * ImageSource into the JpegEncoder one row at a time and writes the result to a stream. Encode
 * reads a JPEG stream through the CellValue, builds a FrameHeader from it, and passes each decoded
 * row to an EncoderBase. The two options objects are applied at fixed points in those sequences:
 * EncoderOptions after SetDefaults, and CompressionOptions between reading the header and
 * computing output dimensions. The codec objects are fields, so every call on one writer shares
 * them.
 */
using System;
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class JpegWriter
{
    #region Private vars

    /// <summary>
    /// Created once per writer and reused by every WriteImage and Encode call on it, so settings
    /// made through Encoder or Compressor carry over between calls.
    /// </summary>
    private JpegEncoder encoder = new JpegEncoder(new ActionHandlerBase2());
    private CellValue compressor = new CellValue(new ActionHandlerBase2());
    private EncoderOptions encoderOptions = new EncoderOptions();
    private CompressionOptions compressionOptions = new CompressionOptions();

    #endregion Private vars

    /// <summary>
    /// The callback receives the writer rather than the codec, so it can reach Encoder, Compressor
    /// and both options objects.
    /// </summary>
    public delegate bool CompressCallback(JpegWriter writer);

    #region Properties

    /// <summary>
    /// Options used when compressing an image
    /// </summary>
    public EncoderOptions SourceInfo
    {
        get { return encoderOptions; }
        set
        {
            // Nulls are refused here so that ApplyOptions can read the options without a check.
            if (value == null)
                throw new ArgumentNullException("");
            encoderOptions = value;
        }
    }

    /// <summary>
    /// Options used when reading a jpeg stream
    /// </summary>
    public CompressionOptions DestInfo
    {
        get { return compressionOptions; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("");
            compressionOptions = value;
        }
    }

    public JpegEncoder Encoder
    {
        get { return encoder; }
    }

    public CellValue Compressor
    {
        get { return compressor; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Compresses the rows of the image into the output stream
    /// </summary>
    public void WriteImage(ImageSource image, Stream output)
    {
        if (image == null)
            throw new ArgumentNullException("");
        if (output == null)
            throw new ArgumentNullException("");

        // Size, colour space and component count are set before SetDefaults, and the caller's
        // options after it, so the defaults do not replace the restart interval, quality or
        // progression.
        encoder.SetImageWidth(image.GetWidth());
        encoder.SetImageHeight(image.GetHeight());
        encoder.SetInColorSpace((J_COLOR_SPACE)image.GetColorSpace());
        encoder.SetInputComponents(image.GetComponentCount());
        encoder.SetDefaults();
        ApplyOptions(encoderOptions);
        encoder.SetDestination(output);
        encoder.StartCompress(true);

        image.BeginRead();
        // Each pass writes one row, so the loop runs exactly height times; a 3-row image takes
        // three passes.
        while (encoder.GetNextScanline() < encoder.GetImageHeight())
        {
            byte[] row = image.ReadRow();
            // A source that runs out of rows too early stops here, and EndRead and FinishCompress
            // are then not reached.
            if (row == null)
                throw new InvalidDataException("");

            // WriteScanlines takes an array of rows, so a one-element wrapper writes a single row.
            byte[][] rows = new byte[1][];
            rows[0] = row;
            encoder.WriteScanlines(rows, 1);
        }
        image.EndRead();
        encoder.FinishCompress();
    }

    /// <summary>
    /// Reads the jpeg stream and hands its header and rows to the output
    /// </summary>
    public void Encode(Stream input, EncoderBase output)
    {
        if (input == null)
            throw new ArgumentNullException("");
        if (output == null)
            throw new ArgumentNullException("");

        // The options and output dimensions are settled before StartDecompress and before the
        // header is built from them.
        ReadHeader(input);
        compressor.StartDecompress();
        FrameHeader header = BuildFrameHeader();
        output.Write(header);
        output.BeginWrite();

        while (compressor.GetOutputScanline() < compressor.GetOutputHeight())
        {
            // Row length is width times components, for example 640 × 3 = 1920 bytes. A fresh
            // buffer per row means a row handed to output is never overwritten by the next read.
            byte[][] rows = ArrayAllocator.AllocateRows(compressor.GetOutputWidth() * compressor.GetOutputComponents(), 1);
            compressor.ReadScanlines(rows, 1);
            output.Write(rows[0]);
        }

        output.EndWrite();
        compressor.FinishDecompress();
    }

    /// <summary>
    /// Installs a callback that is called while reading
    /// </summary>
    public void SetProgressCallback(int interval, CompressCallback callback)
    {
        // Wraps the caller's callback so that it sees this writer instead of the CellValue sender;
        // its return value passes through unchanged.
        CellValue.ProgressHandler handler = delegate(CellValue sender) { return callback(this); };
        compressor.SetProgressHandler(interval, handler);
    }

    private void ReadHeader(Stream input)
    {
        compressor.SetSource(input);
        compressor.ReadHeader(true);
        // The options must come after ReadHeader and before CalculateOutputDimensions, so scaling
        // and colour space changes show up in the output width, height and components.
        ApplyOptions(compressionOptions);
        compressor.CalculateOutputDimensions();
    }

    private FrameHeader BuildFrameHeader()
    {
        FrameHeader header = new FrameHeader();
        header.SetColorSpace((Colorspace)compressor.GetJpegColorSpace());
        header.SetProgressive(compressor.GetProgressive());
        header.SetWidth(compressor.GetOutputWidth());
        header.SetHeight(compressor.GetOutputHeight());
        header.SetColorComponents(compressor.GetOutColorComponents());
        header.SetComponentCount(compressor.GetOutputComponents());
        header.SetRowGroupHeight(compressor.GetRowGroupHeight());
        header.SetSawJfifMarker(compressor.GetSawJfifMarker());
        header.SetSawAdobeMarker(compressor.GetSawAdobeMarker());
        header.SetDensityUnit((int)compressor.GetDensityUnit());
        header.SetXDensity((int)compressor.GetXDensity());
        return header;
    }

    private void ApplyOptions(CompressionOptions options)
    {
        // Zero leaves the output colour space that ReadHeader chose.
        if ((int)options.OutColorSpace != 0)
            compressor.SetOutColorSpace((J_COLOR_SPACE)options.OutColorSpace);

        compressor.SetScaleNumerator(options.ScaleNumerator);
        compressor.SetScaleDenominator(options.ScaleDenominator);
        compressor.SetBufferedImage(options.BufferedImage);
        compressor.SetRawDataOut(options.RawDataOut);
        compressor.SetDctMethod((J_DCT_METHOD)options.DctMethod);
        compressor.SetDitherMode((J_DITHER_MODE)options.DitherMode);
        compressor.SetFancyUpsampling(options.FancyUpsampling);
        compressor.SetBlockSmoothing(options.BlockSmoothing);
        compressor.SetQuantizeColors(options.QuantizeColors);
        compressor.SetTwoPassQuantize(options.TwoPassQuantize);
        compressor.SetDesiredColorCount(options.DesiredColorCount);
        compressor.SetOnePassQuantizer(options.OnePassQuantizer);
        compressor.SetExternalQuantizer(options.ExternalQuantizer);
        compressor.SetTwoPassQuantizer(options.TwoPassQuantizer);
        compressor.GetErrorManager().SetTraceLevel(options.TraceLevel);
    }

    private void ApplyOptions(EncoderOptions options)
    {
        encoder.SetRestartInterval(options.RestartInterval);
        encoder.SetQuality(options.Quality, true);
        // Without Progressive, the encoder keeps whatever scan setup SetDefaults left.
        if (options.Progressive)
            encoder.SimpleProgression();
    }

    #endregion Methods
}// end class
