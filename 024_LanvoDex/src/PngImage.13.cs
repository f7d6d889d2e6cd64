/*
 * Parses a PNG byte stream into image properties for PDF output. The constructor checks the
 * signature and walks the chunks in file order. Each chunk is read as a big-endian length, a
 * four-letter type and its data, and the four bytes after the data are skipped. Compressed pixel
 * data is gathered in pixel; header, transparency, resolution, gamma, chromaticity and ICC data go
 * into private fields or entries set on Stream. GetColorSpace builds a PDF colour space from the
 * gamma and chromaticity state and is called while the colour-table chunk is read, so only chunks
 * that come before it affect that colour space.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Loads PNG files.
/// </summary>
internal class PngImage : PdfImage, IDisposable
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PngImage"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public PngImage(Stream stream)
    {
        // Receives the concatenated data of every pixel-data chunk, in the order the chunks
        // appear.
        pixel = new MemoryStream();

        // A value of -1 means no transparent colour key has been read yet; only 16-bit images
        // store their key here.
        _transparentRed = -1;
        _transparentGreen = -1;
        _transparentBlue = -1;
        // A gamma of 1 together with _mustCalibrate being false lets GetColorSpace return a plain
        // device colour space.
        _gamma = 1;

        _colorspace = string.Empty;
        // Parsing starts right away, so a malformed file makes the constructor throw an
        // IOException. The stream must be seekable, because Process resets Position to 0 and
        // SkipBytes moves Position.
        inputStream = stream;
        this.Process();
    }
    internal override System.Drawing.Image GetImage()
    {
        // Returns whatever is in the image field, which Dispose later disposes.
        return image;
    }
    internal override void Save()
    {
    }
    internal override void Save(int qualityLevel)
    {
        // Delegates to the parameterless Save, so qualityLevel has no effect here.
        Save();
    }

    #region IDisposable implementation

    /// <summary>Performs application-defined tasks associated with freeing, releasing, 
    /// or resetting unmanaged resources.</summary>
    public void Dispose()
    {
        // Disposes the cached image if one is set; pixel is closed and then nulled, so a second
        // Dispose call does not close it again.
        if (image != null)
        {
            image.Dispose();
        }
        if (pixel != null)
        {
            pixel.Close();
            pixel = null;
        }
    }
    #endregion

    #region Methods(Private)

    /// <summary>
    /// Reads an unsigned int (32 bits) from the given stream.
    /// </summary>
    /// <param name="stream">The <see cref="Stream"/> to read from.</param>
    /// <returns></returns>
    public static int ReadInt32(Stream stream)
    {
        // Combines four bytes with the most significant byte first, for example 00 00 01 2C gives
        // 300. At end of stream ReadByte returns -1, which makes the result negative, and Process
        // rejects a negative chunk length.
        return (stream.ReadByte() << 24) + (stream.ReadByte() << 16) + (stream.ReadByte() << 8) + stream.ReadByte();
    }
    /// <summary>
    /// Reads an unsigned short (16 bits) from the given stream.
    /// </summary>
    /// <param name="stream">The <see cref="Stream"/> to read from.</param>
    /// <returns></returns>
    public static int ReadInt16(Stream stream)
    {
        // Combines two bytes with the high byte first, for example 01 00 gives 256; it returns a
        // negative value if the stream ends early.
        return (stream.ReadByte() << 8) + stream.ReadByte();
    }
    /// <summary>
    /// Reads a four character chunk type from the given stream.
    /// </summary>
    /// <param name="stream">The <see cref="Stream"/> to read from.</param>
    /// <returns>String</returns>
    public static string MakeString(Stream stream)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int counter = 0; counter < 4; counter++)
        {
            // A -1 from ReadByte at end of stream becomes the character U+FFFF, which IsChunkType
            // then rejects.
            stringBuilder.Append((char)stream.ReadByte());
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Moves the stream position forward.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="offset">The offset.</param>
    public static void SkipBytes(Stream stream, int offset)
    {
        // Only the position changes; the skipped bytes are not read or checked.
        stream.Position += offset;
    }
    private static void ReadByteFromStream(Stream stream, byte[] buffer, int offset, int length)
    {
        // Loops because Stream.Read may return fewer bytes than requested; it advances offset
        // until length bytes are filled, and throws if the stream ends first.
        while (length > 0)
        {
            int readCount = stream.Read(buffer, offset, length);
            if (readCount <= 0)
            {
                throw new IOException(PdfNamedAction.b("", 15));
            }

            length -= readCount;
            offset += readCount;
        }
    }
    /// <summary>
    /// Checks whether the text is a valid chunk id.
    /// </summary>
    /// <param name="buffer">The buffer.</param>
    /// <returns>a bool value</returns>
    private static bool IsChunkType(string buffer)
    {
        if (buffer.Length != 4)
        {
            return false;
        }
        for (int i = 0; i < 4; i++)
        {
            char c = buffer[i];
            // Accepts only ASCII letters A–Z and a–z, so bytes from a truncated or corrupt header
            // fail this check.
            if (c < 'A' || (c > 'Z' && c < 'a') || c > 'z')
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Builds the colorspace of the image.
    /// </summary>
    private PdfDataObject GetColorSpace()
    {
        // When an ICC profile parsed successfully, a named colour space is returned and the gamma
        // and chromaticity values are not used.
        if (_iccProfile != null)
        {
            if ((_colorType & 2) != 0)
            {
                return new PdfName(PdfNamedAction.b("", 19));
            }
            return new PdfName(PdfNamedAction.b("", 19));
        }
        // With no gamma correction and no chromaticity calibration, a plain named space is
        // returned.
        if (_gamma == 1f && !_mustCalibrate)
        {
            if ((_colorType & 2) != 0)
            {
                return new PdfName(PdfNamedAction.b("", 19));
            }
            return new PdfName(PdfNamedAction.b("", 19));
        }

        PdfArray array = new PdfArray();
        PdfDictionary dictionary = new PdfDictionary();
        // Bit 2 of the colour type is clear for grey images, so this branch handles one-component
        // images.
        if ((_colorType & 2) == 0)
        {
            if (_gamma == 1f)
            {
                return new PdfName(PdfNamedAction.b("", 19));
            }
            array.Add(new PdfName(PdfNamedAction.b("", 19)));
            // For grey images the dictionary holds the gamma value and a white point of [1 1 1].
            dictionary.SetProperty(new PdfName(PdfNamedAction.b("", 19)), new PdfNumber(_gamma));
            dictionary.SetProperty(new PdfName(PdfNamedAction.b("", 19)), new PdfArray(new int[] { 1, 1, 1 }));
            array.Add(dictionary);
            return array;
        }

        PdfArray whitePoint = new PdfArray(new int[] { 1, 1, 1 });
        array.Add(new PdfName(PdfNamedAction.b("", 19)));
        // For RGB, the same gamma is written three times, once per component; a gamma of 1 leaves
        // the entry out.
        if (_gamma != 1f)
        {
            PdfArray gammaArray = new PdfArray();
            PdfNumber number = new PdfNumber(_gamma);
            gammaArray.Add(number);
            gammaArray.Add(number);
            gammaArray.Add(number);
            dictionary.SetProperty(new PdfName(PdfNamedAction.b("", 19)), gammaArray);
        }
        if (_mustCalibrate)
        {
            // z is the shared denominator, built from the primaries' chromaticity coordinates and
            // the white point's y. Each primary's luminance below is scaled so that the three
            // luminances sum to Y = 1 at the white point.
            float z = _whitePointy * ((_primaryGreenx - _primaryBluex) * _primaryRedy - (_primaryRedx - _primaryBluex) * _primaryGreeny + (_primaryRedx - _primaryGreenx) * _primaryBluey);
            float redY = _primaryRedy * ((_primaryGreenx - _primaryBluex) * _whitePointy - (_whitePointx - _primaryBluex) * _primaryGreeny + (_whitePointx - _primaryGreenx) * _primaryBluey) / z;
            // Converts a chromaticity (x, y) with luminance Y to XYZ: X = Y·x/y and Z =
            // Y·(1−x−y)/y, written as Y·((1−x)/y − 1). _mustCalibrate is only true when every y is
            // non-zero, which keeps these divisions defined.
            float redX = redY * _primaryRedx / _primaryRedy;
            float redZ = redY * ((1f - _primaryRedx) / _primaryRedy - 1f);
            float greenY = -_primaryGreeny * ((_primaryRedx - _primaryBluex) * _whitePointy - (_whitePointx - _primaryBluex) * _primaryRedy + (_whitePointx - _primaryRedx) * _primaryBluey) / z;
            float greenX = greenY * _primaryGreenx / _primaryGreeny;
            float greenZ = greenY * ((1f - _primaryGreenx) / _primaryGreeny - 1f);
            float blueY = _primaryBluey * ((_primaryRedx - _primaryGreenx) * _whitePointy - (_whitePointx - _primaryGreenx) * _whitePointy + (_whitePointx - _primaryRedx) * _primaryGreeny) / z;
            float blueX = blueY * _primaryBluex / _primaryBluey;
            float blueZ = blueY * ((1f - _primaryBluex) / _primaryBluey - 1f);
            // The calibrated white point is the sum of the three primaries' XYZ columns, with Y
            // fixed at 1.
            float whiteX = redX + greenX + blueX;
            float whiteY = 1f;
            float whiteZ = redZ + greenZ + blueZ;

            PdfArray calculatedWhitePoint = new PdfArray();
            calculatedWhitePoint.Add(new PdfNumber(whiteX));
            calculatedWhitePoint.Add(new PdfNumber(whiteY));
            calculatedWhitePoint.Add(new PdfNumber(whiteZ));
            whitePoint = calculatedWhitePoint;

            // Nine numbers in order: the X, Y and Z of red, then of green, then of blue.
            PdfArray matrix = new PdfArray();
            matrix.Add(new PdfNumber(redX));
            matrix.Add(new PdfNumber(redY));
            matrix.Add(new PdfNumber(redZ));
            matrix.Add(new PdfNumber(greenX));
            matrix.Add(new PdfNumber(greenY));
            matrix.Add(new PdfNumber(greenZ));
            matrix.Add(new PdfNumber(blueX));
            matrix.Add(new PdfNumber(blueY));
            matrix.Add(new PdfNumber(blueZ));
            dictionary.SetProperty(PdfNamedAction.b("", 19), matrix);
        }
        // The white point stays [1 1 1] unless calibration replaced it with the computed values.
        dictionary.SetProperty(PdfNamedAction.b("", 19), whitePoint);
        array.Add(dictionary);
        return array;
    }
    /// <summary>
    /// Reads the chunks of the PNG file.
    /// </summary>
    private void Process()
    {
        #region Verify that it is a valid png file.
        inputStream.Position = 0;
        // Compares the first eight bytes with PNG_SIGNATURE one byte at a time, and throws at the
        // first mismatch.
        for (int counter = 0; counter < PngImage.PNG_SIGNATURE.Length; ++counter)
        {
            if (PngImage.PNG_SIGNATURE[counter] != inputStream.ReadByte())
            {
                throw new IOException(PdfNamedAction.b("", 1));
            }
        }
        #endregion
        // A reusable 4096-byte buffer for copying pixel data without reading each chunk whole.
        byte[] buffer = new byte[4096];
        while (true)
        {
            int chunkSize = PngImage.ReadInt32(inputStream);
            string chunkType = PngImage.MakeString(inputStream);
            // A negative length comes from a truncated header, where ReadInt32 returned a negative
            // value.
            if (chunkSize < 0 || !IsChunkType(chunkType))
            {
                throw new IOException(PdfNamedAction.b("", 1));
            }
            if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                // Copies the chunk in pieces of at most 4096 bytes. If the stream ends early,
                // parsing stops without an exception and keeps the data read so far.
                while (chunkSize != 0)
                {
                    int readCount = inputStream.Read(buffer, 0, Math.Min(chunkSize, 4096));
                    if (readCount <= 0)
                    {
                        return;
                    }
                    pixel.Write(buffer, 0, readCount);
                    chunkSize -= readCount;
                }
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                switch (_colorType)
                {
                    case 0:
                        // For grey images the key is one 16-bit sample; 16-bit keys are kept in
                        // _transparentRed, and otherwise Stream gets a [min max] pair with both
                        // values equal, for example gray 5 gives [5 5].
                        if (chunkSize >= 2)
                        {
                            chunkSize -= 2;
                            int gray = ReadInt16(inputStream);
                            if (_bitsPerComponent == 16)
                            {
                                _transparentRed = gray;
                            }
                            else
                            {
                                Stream.SetProperty(PdfNamedAction.b("", 1), new PdfArray(new int[] { gray, gray }));
                            }
                        }
                        break;
                    case 2:
                        // For RGB the key is three 16-bit samples, written as a min/max pair per
                        // component, for example [r r g g b b].
                        if (chunkSize >= 6)
                        {
                            chunkSize -= 6;
                            int red = ReadInt16(inputStream);
                            int green = ReadInt16(inputStream);
                            int blue = ReadInt16(inputStream);
                            if (_bitsPerComponent == 16)
                            {
                                _transparentRed = red;
                                _transparentGreen = green;
                                _transparentBlue = blue;
                            }
                            else
                            {
                                Stream.SetProperty(PdfNamedAction.b("", 1), new PdfArray(new int[] { red, red, green, green, blue, blue }));
                            }
                        }
                        break;
                    case 3:
                        // For indexed images each byte is an alpha value for one colour-table
                        // entry. The data is read only when it fits in the remaining stream, and
                        // chunkSize is then zeroed so nothing more is skipped.
                        if (chunkSize > 0 && chunkSize <= inputStream.Length - inputStream.Position)
                        {
                            _transparency = new byte[chunkSize];
                            for (int k = 0; k < chunkSize; k++)
                            {
                                _transparency[k] = (byte)inputStream.ReadByte();
                            }
                            chunkSize = 0;
                        }
                        break;
                }
                // Skips any part of the transparency data the switch did not consume, including
                // the whole chunk for other colour types.
                SkipBytes(inputStream, chunkSize);
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                // Reads 13 bytes in fixed order and relies on the chunk being exactly that long,
                // because the remaining chunkSize is not skipped here. The same holds for the
                // other fixed-layout branches below.
                _width = ReadInt32(inputStream);
                _height = ReadInt32(inputStream);
                _bitsPerComponent = inputStream.ReadByte();
                _colorType = inputStream.ReadByte();
                _compressionMethod = inputStream.ReadByte();
                _filterMethod = inputStream.ReadByte();
                _interlaceMethod = inputStream.ReadByte();
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                if (_colorType == 3)
                {
                    // Rejects a colour table longer than what is left in the stream before any of
                    // it is read.
                    if (chunkSize > inputStream.Length - inputStream.Position)
                    {
                        throw new IOException(PdfNamedAction.b("", 1));
                    }
                    PdfArray colorspace = new PdfArray();
                    colorspace.Add(new PdfName(PdfNamedAction.b("", 1)));
                    colorspace.Add(GetColorSpace());
                    // The third entry is the highest table index, which is the number of
                    // three-byte entries minus one; for example, 768 bytes give 255.
                    colorspace.Add(new PdfNumber(chunkSize / 3 - 1));
                    ByteBuffer colorItems = new ByteBuffer();
                    while (chunkSize-- > 0)
                    {
                        colorItems.Append(inputStream.ReadByte());
                    }
                    _rawColorItems = colorItems.ToArray();
                    colorspace.Add(new PdfString(_rawColorItems));
                    Stream.SetProperty(PdfNamedAction.b("", 1), colorspace);
                }
                else
                {
                    SkipBytes(inputStream, chunkSize);
                }
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                int pixelsPerUnitX = ReadInt32(inputStream);
                int pixelsPerUnitY = ReadInt32(inputStream);
                int unit = inputStream.ReadByte();
                // Unit 1 converts pixels per metre to dots per inch by multiplying by 0.0254 and
                // rounding; for example, 2835 gives 72.009 + 0.5, which truncates to 72. Otherwise
                // only the X/Y ratio is kept, and a zero Y is ignored.
                if (unit == 1)
                {
                    _dpiX = (int)(pixelsPerUnitX * 0.0254f + 0.5f);
                    _dpiY = (int)(pixelsPerUnitY * 0.0254f + 0.5f);
                }
                else if (pixelsPerUnitY != 0)
                {
                    _aspectRatio = (float)pixelsPerUnitX / (float)pixelsPerUnitY;
                }
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                // Each value is stored in the file as an integer 100000 times larger; for example,
                // 31270 becomes 0.3127.
                _whitePointx = ReadInt32(inputStream) / 100000f;
                _whitePointy = ReadInt32(inputStream) / 100000f;
                _primaryRedx = ReadInt32(inputStream) / 100000f;
                _primaryRedy = ReadInt32(inputStream) / 100000f;
                _primaryGreenx = ReadInt32(inputStream) / 100000f;
                _primaryGreeny = ReadInt32(inputStream) / 100000f;
                _primaryBluex = ReadInt32(inputStream) / 100000f;
                _primaryBluey = ReadInt32(inputStream) / 100000f;
                // Calibration is used only when all eight coordinates are at least 0.0001 in
                // magnitude; this also keeps GetColorSpace from dividing by zero.
                _mustCalibrate = !(Math.Abs(_whitePointx) < 0.0001f) && !(Math.Abs(_whitePointy) < 0.0001f)
                    && !(Math.Abs(_primaryRedx) < 0.0001f) && !(Math.Abs(_primaryRedy) < 0.0001f)
                    && !(Math.Abs(_primaryGreenx) < 0.0001f) && !(Math.Abs(_primaryGreeny) < 0.0001f)
                    && !(Math.Abs(_primaryBluex) < 0.0001f) && !(Math.Abs(_primaryBluey) < 0.0001f);
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                int intent = inputStream.ReadByte();
                // The intent byte indexes the four-entry signatures table; values outside the
                // range leave _colorspace unchanged.
                if (intent >= 0 && intent < signatures.Length)
                {
                    _colorspace = signatures[intent];
                }
                // This chunk forces gamma 2.2 and the default chromaticities, overriding any
                // values read from earlier chunks.
                _gamma = 2.2f;
                SetDefaultChromaticities();
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                int gamma = ReadInt32(inputStream);
                if (gamma != 0)
                {
                    // Stores the reciprocal of the file value; for example, 45455 gives about 2.2.
                    // Default chromaticities are applied only if no valid chromaticity chunk came
                    // first, so explicit values are kept.
                    _gamma = 100000f / gamma;
                    if (!_mustCalibrate)
                    {
                        SetDefaultChromaticities();
                    }
                }
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                // Consumes the null-terminated name, counting each byte against chunkSize. The
                // next byte read is the compression method, and what is left of chunkSize is the
                // length of the compressed profile.
                int nameByte;
                do
                {
                    chunkSize--;
                    nameByte = inputStream.ReadByte();
                }
                while (nameByte > 0 && chunkSize > 0);
                inputStream.ReadByte();
                chunkSize--;
                // Throws when the name did not end in a zero byte within the chunk, or when the
                // remaining length is negative or runs past the end of the stream.
                if (nameByte != 0 || chunkSize < 0 || chunkSize > inputStream.Length - inputStream.Position)
                {
                    throw new IOException(PdfNamedAction.b("", 1));
                }
                byte[] compressedProfile = new byte[chunkSize];
                int offset = 0;
                while (chunkSize > 0)
                {
                    int readCount = inputStream.Read(compressedProfile, offset, chunkSize);
                    if (readCount <= 0)
                    {
                        throw new IOException(PdfNamedAction.b("", 1));
                    }
                    offset += readCount;
                    chunkSize -= readCount;
                }
                Inflater inflater = new Inflater();
                byte[] profile = inflater.Inflate(compressedProfile);
                compressedProfile = null;
                // A profile that fails to parse is dropped, so GetColorSpace falls back to the
                // gamma and chromaticity path.
                try
                {
                    _iccProfile = IccProfileParser.Parse(profile);
                }
                catch
                {
                    _iccProfile = null;
                }
            }
            else if (PdfNamedAction.b("", 1).Equals(chunkType))
            {
                // This chunk type ends parsing; the bytes after it are not read.
                return;
            }
            else
            {
                SkipBytes(inputStream, chunkSize);
            }
            // Skips the four bytes that follow each chunk's data (the CRC in PNG) without checking
            // them.
            SkipBytes(inputStream, 4);
        }
    }
    /// <summary>
    /// Sets the default chromaticities and marks the image as calibrated.
    /// </summary>
    private void SetDefaultChromaticities()
    {
        // Fixed white point and primary coordinates, used when a chunk supplies gamma but no
        // chromaticities. Setting _mustCalibrate makes GetColorSpace emit a calibrated space.
        _whitePointx = 0.3127f;
        _whitePointy = 0.329f;
        _primaryRedx = 0.64f;
        _primaryRedy = 0.33f;
        _primaryGreenx = 0.3f;
        _primaryGreeny = 0.6f;
        _primaryBluex = 0.15f;
        _primaryBluey = 0.06f;
        _mustCalibrate = true;
    }
    #endregion

    #region Properties
    public override int GetHeight()
    {
        return _height;
    }
    public override int GetWidth()
    {
        return _width;
    }
    public override float GetHorizontalResolution()
    {
        // Returns 0 unless a resolution chunk with unit 1 was read.
        return _dpiX;
    }
    public override float GetVerticalResolution()
    {
        return _dpiY;
    }
    #endregion

    #region Fields
    private Stream inputStream;
    private System.Drawing.Image image;
    private MemoryStream pixel;
    private int _colorType;
    private int _bitsPerComponent;
    private int _transparentRed;
    private int _transparentGreen;
    private int _transparentBlue;
    private byte[] _transparency;
    private int _width;
    private int _height;
    private int _compressionMethod;
    private int _filterMethod;
    private int _interlaceMethod;
    /// <summary>
    /// Holds the reciprocal of the file's gamma value; 1 means no gamma correction.
    /// </summary>
    private float _gamma;
    private bool _mustCalibrate;
    private float _whitePointx;
    private float _whitePointy;
    private float _primaryRedx;
    private float _primaryRedy;
    private float _primaryGreenx;
    private float _primaryGreeny;
    private float _primaryBluex;
    private float _primaryBluey;
    private int _dpiX;
    private int _dpiY;
    /// <summary>
    /// Holds the result of IccProfileParser.Parse; when it is non-null, GetColorSpace skips the
    /// gamma and chromaticity values.
    /// </summary>
    private object _iccProfile;
    private byte[] _rawColorItems;
    private float _aspectRatio;
    private string _colorspace;

    private static readonly string[] signatures = new string[] { PdfNamedAction.b("", 6), PdfNamedAction.b("", 6), PdfNamedAction.b("", 6), PdfNamedAction.b("", 6) };

    /// <summary>
    /// PNG_SIGNATURE
    /// </summary>
    internal static readonly int[] PNG_SIGNATURE = new int[] { 137, 80, 78, 71, 13, 10, 26, 10 };
    #endregion
}
