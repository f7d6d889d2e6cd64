/*
 * Reads a JPEG's header segments to learn its sample depth, pixel size, component count,
 * resolution, an Adobe segment flag and any embedded ICC profile. It then emits the JPEG bytes as
 * a PDF image XObject. Every constructor ends by running ProcessBytes, so the fields are filled
 * before any caller can reach Save. Save reads those fields to choose the colour space, the Decode
 * array and the filter chain. It then disposes the input stream, so it runs its body only once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

using LanvoDex.Graphics;

internal sealed class JpegImage : PdfImage
{
    /// <summary>
    /// checkMarker sorts markers using these three tables: VALID_MARKERS gives 0 (read the frame
    /// header), NOPARAM_MARKERS gives 2 (no length follows), and UNSUPPORTED_MARKERS gives 1
    /// (parsing stops).
    /// </summary>
    private static readonly int[] VALID_MARKERS;
    private static readonly int[] UNSUPPORTED_MARKERS;
    private static readonly int[] NOPARAM_MARKERS;
    /// <summary>
    /// ProcessBytes compares the bytes that follow an APP0 length field against this signature.
    /// </summary>
    private static readonly byte[] JFIF_ID;
    /// <summary>
    /// ProcessBytes searches the APP13 payload byte by byte for this sequence, which comes just
    /// before the resolution block.
    /// </summary>
    private static readonly byte[] PS_8BIM_RESO;
    private static object LICENSE;

    private Stream fileStream;
    private bool isAdobe;
    private float width;
    private float height;
    private float widthValue;
    private float heightValue;
    private float imageWidth;
    private float imageHeight;
    private int bitsPerPixel;
    private int componentCount;
    private int bitsPerComponent;
    private string colorSpace;
    private Guid iD;
    private int horizontalDpi;
    private int verticalDpi;
    /// <summary>
    /// The parsed ICC profile, built from the reassembled APP2 chunks. Save uses it to write an
    /// ICCBased colour space, and it is cleared after saving.
    /// </summary>
    private ImageData2 iccProfile;
    private float alpha;
    /// <summary>
    /// The ICC chunks are collected here by their sequence number while the segments are read, and
    /// the field is set back to null once they have been joined.
    /// </summary>
    private byte[][] icc;
    /// <summary>
    /// Makes Save run only once, because the first call disposes fileStream.
    /// </summary>
    private bool isSaved;

    static JpegImage()
    {
        LICENSE = 0L;
        VALID_MARKERS = new int[] { 192, 193, 194 };
        UNSUPPORTED_MARKERS = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
        NOPARAM_MARKERS = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
        JFIF_ID = new byte[] { 74, 70, 73, 70, 0 };
        PS_8BIM_RESO = new byte[] { 56, 66, 73, 77, 3, 237 };
    }

    #region Construct()

    /// <summary>
    /// Reads the whole file into memory and parses it through the byte-array constructor.
    /// </summary>
    public JpegImage(string filename)
        : this(File.ReadAllBytes(filename))
    {
    }

    public JpegImage(byte[] buffer)
        : this(new MemoryStream(buffer))
    {
    }

    /// <summary>
    /// componentCount stays -1 and bitsPerComponent stays 1 unless a frame header is reached. With
    /// -1, Save falls to its CMYK default branch.
    /// </summary>
    public JpegImage(Stream istr)
    {
        width = float.NaN;
        height = float.NaN;

        bitsPerPixel = -1;
        componentCount = -1;

        bitsPerComponent = 1;

        colorSpace = "DeviceCMYK";

        iD = Guid.Empty;
        alpha = 100f;

        this.fileStream = istr;

        // ProcessBytes rewinds fileStream to position 0 itself, so parsing does not depend on
        // where the stream was left after this call.
        Stream = new ContentStreamWriter(StreamBuffer.pch(istr));

        this.ProcessBytes();
    }

    #endregion

    #region Properties

    public override float Width
    {
        get
        {
            if (horizontalDpi > 0)
            {
                return horizontalDpi;
            }
            else
            {
                return PdfUnitConvertor.clx;
            }
        }
    }

    public override float Height
    {
        get
        {
            if (verticalDpi > 0)
            {
                return verticalDpi;
            }
            else
            {
                return PdfUnitConvertor.cly;
            }
        }
    }

    public override int VerticalResolution
    {
        get
        {
            return (int)imageWidth;
        }
    }

    public override int HorizontalResolution
    {
        get
        {
            return (int)imageHeight;
        }
    }

    internal override Image PreviewImage
    {
        get { return null; }
    }
    #endregion

    /// <summary>
    /// Returns 0 for VALID_MARKERS, 2 for NOPARAM_MARKERS, 1 for UNSUPPORTED_MARKERS and -1 for
    /// anything else. The tables are checked in that order.
    /// </summary>
    private static int checkMarker(int marker)
    {
        for (int i = 0; i < VALID_MARKERS.Length; i++)
        {
            if (marker == VALID_MARKERS[i])
            {
                return 0;
            }
        }
        for (int i = 0; i < NOPARAM_MARKERS.Length; i++)
        {
            if (marker == NOPARAM_MARKERS[i])
            {
                return 2;
            }
        }
        for (int i = 0; i < UNSUPPORTED_MARKERS.Length; i++)
        {
            if (marker == UNSUPPORTED_MARKERS[i])
            {
                return 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Walks the marker stream until the first frame-header marker and stops there. It does not
    /// read the scan data. Any exception inside the try ends the walk, and the fields keep whatever
    /// was read up to that point. The ICC chunks are then joined whether or not the walk finished.
    /// </summary>
    private void ProcessBytes()
    {
        fileStream.Position = 0;

        try
        {
            bool firstPass = false;

            // The stream must begin with this exact two-byte prefix. Otherwise the exception is
            // caught below and no header fields are set.
            if (fileStream.ReadByte() != 255 || fileStream.ReadByte() != 216)
            {
                throw new IOException("EXIFreader: First byte is wrong. EXIF read stopped, parameters wrong!");
            }
            firstPass = true;

            while (true)
            {
                int current = fileStream.ReadByte();
                if (current < 0)
                {
                    throw new IOException("Premature end of JPEG stream.");
                }
                // Bytes that are not 255 are skipped one at a time until a marker prefix turns up.
                if (current != 255)
                {
                    continue;
                }

                int marker = fileStream.ReadByte();

                // JFIF APP0 segment
                if (firstPass && marker == 224)
                {
                    firstPass = false;
                    int len = StreamUtil.akox(fileStream);
                    // The length includes its own two bytes, so len - 2 bytes remain. A segment
                    // shorter than 16 cannot hold the id and density fields, so it is skipped
                    // whole.
                    if (len < 16)
                    {
                        StreamUtil.akpd(fileStream, len - 2);
                        continue;
                    }
                    byte[] header = new byte[JFIF_ID.Length];
                    int read = fileStream.Read(header, 0, header.Length);
                    if (read != header.Length)
                    {
                        throw new IOException("Premature end of JFIF header.");
                    }
                    bool found = true;
                    for (int k = 0; k < header.Length; k++)
                    {
                        if (header[k] != JFIF_ID[k])
                        {
                            found = false;
                            break;
                        }
                    }
                    if (!found)
                    {
                        StreamUtil.akpd(fileStream, len - 2 - header.Length);
                        continue;
                    }
                    // Skips the two bytes between the id and the units byte. Then units (1 byte),
                    // dx and dy (2 bytes each) follow, which makes 7 bytes after the id.
                    StreamUtil.akpd(fileStream, 2);
                    int units = fileStream.ReadByte();
                    int dx = StreamUtil.akox(fileStream);
                    int dy = StreamUtil.akox(fileStream);
                    if (units == 1)
                    {
                        horizontalDpi = dx;
                        verticalDpi = dy;
                    }
                    else if (units == 2)
                    {
                        // When units is 2, density is per centimetre. For example, dx = 118 gives
                        // 118 × 2.54 + 0.5 = 300.22, which truncates to 300 dpi.
                        horizontalDpi = (int)(dx * 2.54f + 0.5f);
                        verticalDpi = (int)(dy * 2.54f + 0.5f);
                    }
                    // Skips the rest of the segment, for example 16 - 2 - 5 - 7 = 2 bytes when len
                    // is 16.
                    StreamUtil.akpd(fileStream, len - 2 - header.Length - 7);
                    continue;
                }

                // Adobe APP14 segment
                if (marker == 238)
                {
                    int len = StreamUtil.akox(fileStream) - 2;
                    if (len < 0)
                    {
                        throw new IOException("Invalid JPEG segment length.");
                    }
                    byte[] data = new byte[len];
                    for (int k = 0; k < len; k++)
                    {
                        data[k] = (byte)fileStream.ReadByte();
                    }
                    // The payload must be at least 12 bytes long, and its first 5 bytes must match
                    // "Adobe" ignoring case. Save uses the flag to invert four-component samples.
                    if (data.Length >= 12)
                    {
                        string app = Encoding.ASCII.GetString(data, 0, 5);
                        if (app.Equals("Adobe", StringComparison.CurrentCultureIgnoreCase))
                        {
                            isAdobe = true;
                        }
                    }
                    continue;
                }

                // ICC profile APP2 segment
                if (marker == 226)
                {
                    int len = StreamUtil.akox(fileStream) - 2;
                    if (len < 0)
                    {
                        throw new IOException("Invalid JPEG segment length.");
                    }
                    byte[] data = new byte[len];
                    for (int k = 0; k < len; k++)
                    {
                        data[k] = (byte)fileStream.ReadByte();
                    }
                    if (data.Length < 14)
                    {
                        continue;
                    }
                    string app = Encoding.ASCII.GetString(data, 0, 11);
                    if (!app.Equals("ICC_PROFILE"))
                    {
                        continue;
                    }
                    // Byte 12 is this chunk's 1-based sequence number and byte 13 is the total
                    // chunk count. Values of 0 are clamped to 1.
                    int order = data[12] & 0xff;
                    int count = data[13] & 0xff;
                    if (order < 1)
                    {
                        order = 1;
                    }
                    if (count < 1)
                    {
                        count = 1;
                    }
                    // The first ICC chunk read sets the array size. For example, count 3 gives
                    // three slots, and a chunk with order 2 goes to icc[1]. A chunk whose order is
                    // beyond the array is dropped.
                    if (icc == null)
                    {
                        icc = new byte[count][];
                    }
                    if (order > icc.Length)
                    {
                        continue;
                    }
                    icc[order - 1] = data;
                    continue;
                }

                // Photoshop APP13 segment
                if (marker == 237)
                {
                    int len = StreamUtil.akox(fileStream) - 2;
                    if (len < 0)
                    {
                        throw new IOException("Invalid JPEG segment length.");
                    }
                    byte[] data = new byte[len];
                    for (int k = 0; k < len; k++)
                    {
                        data[k] = (byte)fileStream.ReadByte();
                    }
                    int pos = 0;
                    // Scans for the signature. If none is found, pos ends near len, and the check
                    // below skips the segment.
                    while (pos < len - PS_8BIM_RESO.Length)
                    {
                        bool found = true;
                        for (int k = 0; k < PS_8BIM_RESO.Length; k++)
                        {
                            if (data[pos + k] != PS_8BIM_RESO[k])
                            {
                                found = false;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                        pos++;
                    }
                    pos += PS_8BIM_RESO.Length;
                    if (pos >= len - PS_8BIM_RESO.Length)
                    {
                        continue;
                    }
                    // The resource name is a length byte followed by that many characters, padded
                    // to an even total. A length of 0 takes 2 bytes, and a length of 3 takes 4
                    // bytes.
                    byte nameLength = data[pos];
                    nameLength++;
                    if (nameLength % 2 == 1)
                    {
                        nameLength++;
                    }
                    pos += nameLength;
                    // Needs 4 bytes for the size plus 14 bytes for the fields read below.
                    if (pos + 18 > len)
                    {
                        continue;
                    }
                    int resSize = (data[pos] << 24) + (data[pos + 1] << 16) + (data[pos + 2] << 8) + data[pos + 3];
                    if (resSize != 16)
                    {
                        continue;
                    }
                    pos += 4;
                    // The block holds four 16-bit values, each followed by 2 bytes that are not
                    // used: X resolution, X units, Y resolution and Y units. Units of 2 are
                    // converted from per-centimetre as in APP0.
                    int resX = (data[pos] << 8) + (data[pos + 1] & 0xff);
                    pos += 2;
                    pos += 2;
                    int unitsX = (data[pos] << 8) + (data[pos + 1] & 0xff);
                    pos += 2;
                    pos += 2;
                    int resY = (data[pos] << 8) + (data[pos + 1] & 0xff);
                    pos += 2;
                    pos += 2;
                    int unitsY = (data[pos] << 8) + (data[pos + 1] & 0xff);

                    if (unitsX == 1 || unitsX == 2)
                    {
                        resX = unitsX == 2 ? (int)(resX * 2.54f + 0.5f) : resX;
                        // A resolution from Photoshop is used only when no DPI is set yet, or when
                        // it matches the current value. A different JFIF value therefore wins.
                        if (horizontalDpi == 0 || horizontalDpi == resX)
                        {
                            horizontalDpi = resX;
                        }
                    }
                    if (unitsY == 1 || unitsY == 2)
                    {
                        resY = unitsY == 2 ? (int)(resY * 2.54f + 0.5f) : resY;
                        if (verticalDpi == 0 || verticalDpi == resY)
                        {
                            verticalDpi = resY;
                        }
                    }
                    continue;
                }

                firstPass = false;
                int markertype = checkMarker(marker);
                if (markertype == 0)
                {
                    // Skips the segment length, then requires 8-bit precision. Next come the
                    // height, the width and the component count, and the loop ends.
                    StreamUtil.akpd(fileStream, 2);
                    if (fileStream.ReadByte() != 8)
                    {
                        throw new IOException("Only 8-bit samples are supported.");
                    }
                    imageHeight = StreamUtil.akox(fileStream);
                    imageWidth = StreamUtil.akox(fileStream);
                    componentCount = fileStream.ReadByte();
                    bitsPerComponent = 8;
                    break;
                }
                if (markertype == 1)
                {
                    throw new IOException("Unsupported JPEG marker.");
                }
                // Type -1 markers carry a length, so their segment is skipped. Type 2 markers have
                // no length, so the scan just goes on.
                if (markertype != 2)
                {
                    StreamUtil.akpd(fileStream, StreamUtil.akox(fileStream) - 2);
                }
            }
        }
        catch (Exception)
        {
        }

        widthValue = Width;
        heightValue = Height;

        if (icc == null)
        {
            return;
        }

        // If any slot is still null, a chunk was never seen and the whole profile is dropped.
        // Otherwise the payloads after each 14-byte header are summed. For example, chunks of 100
        // and 60 bytes give 86 + 46 = 132.
        int total = 0;
        for (int i = 0; i < icc.Length; i++)
        {
            if (icc[i] == null)
            {
                icc = null;
                return;
            }
            total += icc[i].Length - 14;
        }

        byte[] chunk = new byte[total];
        int point = 0;
        for (int i = 0; i < icc.Length; i++)
        {
            Array.Copy(icc[i], 14, chunk, point, icc[i].Length - 14);
            point += icc[i].Length - 14;
        }

        try
        {
            // A profile that fails to parse is ignored, and iccProfile stays null, so Save falls
            // back to a Device colour space.
            iccProfile = ImageData2.amfl(chunk, componentCount);
        }
        catch (Exception)
        {
        }
        icc = null;
    }

    /// <summary>
    /// Writes the image dictionary entries through Stream.jlq, then the colour space, Decode and
    /// Filter, and finally finishes the stream with sdj.
    /// </summary>
    internal override void Save()
    {
        if (isSaved)
            return;

        Stream.jlq("Type", new NameToken("XObject"));

        Stream.jlq("Subtype", new NameToken("Image"));

        Stream.jlq("Width", new NumberToken(Width));

        Stream.jlq("Height", new NumberToken(Height));

        Stream.jlq("BitsPerComponent", new NumberToken(bitsPerComponent));

        // When there is a profile, the colour space is an array that holds ICCBased and a
        // reference to a separate stream with the profile bytes. The Alternate in that stream
        // comes from the JPEG's component count, while N comes from the profile.
        if (iccProfile != null)
        {
            PdfArray iccColorSpace = new PdfArray();
            iccColorSpace.Add(new NameToken("ICCBased"));
            byte[] profileData = StreamUtil.akpc(iccProfile.amfl());
            ContentStreamWriter profileStream = new ContentStreamWriter();
            profileStream.sdl(profileData);
            switch (componentCount)
            {
                case 1:
                    profileStream.jlq("Alternate", new NameToken("DeviceGray"));
                    break;
                case 3:
                    profileStream.jlq("Alternate", new NameToken("DeviceRGB"));
                    break;
                default:
                    profileStream.jlq("Alternate", new NameToken("DeviceCMYK"));
                    break;
            }
            profileStream.jlq("Length", new NumberToken(profileData.Length));
            profileStream.jlq("N", new NumberToken(iccProfile.amfm()));
            profileStream.jlq("Filter", new NameToken("FlateDecode"));
            profileStream.sdj(false);
            iccColorSpace.Add(new PdfReference(profileStream));
            Stream.jlq("ColorSpace", new PdfReference(iccColorSpace));
        }
        else
        {
            // With no profile, 1 component maps to DeviceGray and 3 to DeviceRGB. Any other count,
            // including -1 when no frame header was found, maps to DeviceCMYK.
            switch (componentCount)
            {
                case 1:
                    Stream.jlq("ColorSpace", new NameToken("DeviceGray"));
                    break;
                case 3:
                    Stream.jlq("ColorSpace", new NameToken("DeviceRGB"));
                    break;
                default:
                    Stream.jlq("ColorSpace", new NameToken("DeviceCMYK"));
                    break;
            }
        }

        // Adobe CMYK JPEGs store inverted values
        if (isAdobe && componentCount == 4)
        {
            // Each pair maps 0 to 1 and 1 to 0, so all four components are inverted.
            Stream.jlq("Decode", new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
        }

        // If the akpc result is not smaller than the original bytes, the JPEG is kept as it is
        // with only DCTDecode. Otherwise the smaller bytes replace it, and the filters are listed
        // FlateDecode first, because PDF readers apply the array in order when decoding.
        byte[] compressed = StreamUtil.akpc(Stream.sdk());
        if (compressed.Length >= Stream.sdk().Length)
        {
            Stream.jlq("Filter", new NameToken("DCTDecode"));
        }
        else
        {
            Stream.sdl(compressed);
            PdfArray filters = new PdfArray();
            filters.Add(new IStreamToken[] { new NameToken("FlateDecode"), new NameToken("DCTDecode") });
            Stream.jlq("Filter", filters);
        }

        Stream.sdj(false);
        isSaved = true;
        // Releases the input stream and the profile only after the stream is finished, because
        // both are read above.
        this.onManagedResource();
    }

    /// <summary>
    /// The index is ignored, since a JPEG has only one image.
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    private void onManagedResource()
    {
        if (fileStream != null)
        {
            fileStream.Dispose();
            fileStream = null;
        }

        if (iccProfile != null)
        {
            iccProfile = null;
        }
    }
}
