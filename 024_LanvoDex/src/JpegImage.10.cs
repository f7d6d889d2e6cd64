/*
 * Reads the header of a JPEG from a seekable stream and gathers what is needed to write it as a
 * PDF image. The constructor wraps the stream for base.Stream and then calls ParseHeader.
 * ParseHeader walks the marker segments once, collecting resolution, an Adobe flag and ICC profile
 * chunks, and stops at the first frame marker listed in baselineFrameMarkers, where it reads the
 * frame size and component count. Save later turns those fields into dictionary entries, an
 * optional ICC color space stream and an optional replacement of the data, then disposes the
 * source stream. A flag makes any later Save call do nothing.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.IO;
using System.Text;

internal sealed class JpegImage : PdfImage
{
    /// <summary>
    /// Marker codes that GetMarkerKind maps to kind 0: a frame header that ParseHeader reads and
    /// then stops at.
    /// </summary>
    private static readonly int[] baselineFrameMarkers;
    /// <summary>
    /// Marker codes that make GetMarkerKind return 1, which ParseHeader answers by throwing.
    /// </summary>
    private static readonly int[] unsupportedFrameMarkers;
    /// <summary>
    /// Markers that carry no length field, so ParseHeader skips nothing after them.
    /// </summary>
    private static readonly int[] standaloneMarkers;
    /// <summary>
    /// Compared byte for byte with the bytes that follow the length of the first 0xE0 segment.
    /// </summary>
    private static readonly byte[] jfifSignature;
    /// <summary>
    /// Searched for inside 0xED segments; the resolution block follows it.
    /// </summary>
    private static readonly byte[] resolutionInfoSignature;

    private Stream sourceStream;
    private float displayWidth;
    private float displayHeight;
    private int originalWidth;
    private int originalHeight;
    private float frameWidth;
    private float frameHeight;
    private int markerIndex;
    /// <summary>
    /// Stays -1 until a frame header is read; in that case Save's switches take their default
    /// branch.
    /// </summary>
    private int componentCount;
    private int bitsPerComponent;
    private string colorSpaceName;
    private Guid formatId;
    /// <summary>
    /// Resolution from the 0xE0 or 0xED segment, converted to dots per inch when the units are 2; 0
    /// means no usable value was found.
    /// </summary>
    private int horizontalResolution;
    private int verticalResolution;
    private ImageData iccProfile;
    private float quality;
    /// <summary>
    /// Set when the first five bytes of an 0xEE segment match the decoded name, ignoring case; with
    /// four components Save then adds an extra array.
    /// </summary>
    private bool isAdobe;
    /// <summary>
    /// Guards Save so its entries are written and the source is released only once.
    /// </summary>
    private bool isSaved;
    /// <summary>
    /// ICC profile segments, indexed by sequence number minus one; it is always null again once
    /// ParseHeader returns.
    /// </summary>
    private byte[][] iccChunks;

    static JpegImage()
    {
        baselineFrameMarkers = new int[] { 192, 193, 194 };
        unsupportedFrameMarkers = new int[] { 195, 197, 198, 199, 200, 201, 202, 203, 205, 206, 207 };
        standaloneMarkers = new int[] { 208, 209, 210, 211, 212, 213, 214, 215, 216, 1 };
        jfifSignature = new byte[] { 74, 70, 73, 70, 0 };
        resolutionInfoSignature = new byte[] { 56, 66, 73, 77, 3, 237 };
    }

    /// <summary>
    /// Reads the whole file into memory, so the constructor below gets a MemoryStream over those
    /// bytes.
    /// </summary>
    public JpegImage(string path) : this(File.ReadAllBytes(path))
    {
    }

    public JpegImage(byte[] data) : this((Stream) new MemoryStream(data))
    {
    }

    /// <summary>
    /// Defaults hold until parsing changes them: NaN display size, component count -1 and 1 bit per
    /// component. base.Stream is built before ParseHeader sets Position to 0, and that assignment
    /// sits outside its try, so a stream that cannot seek fails the constructor.
    /// </summary>
    public JpegImage(Stream stream)
    {
        int key = 8;
        this.displayWidth = float.NaN;
        this.displayHeight = float.NaN;
        this.markerIndex = -1;
        this.componentCount = -1;
        this.bitsPerComponent = 1;
        this.colorSpaceName = PdfNamedAction.b("\x000c", key);
        this.formatId = Guid.Empty;
        this.quality = 100f;
        this.sourceStream = stream;
        base.Stream = new PdfStreamReader(StreamUtils.ppu(stream));
        this.ParseHeader();
    }

    public override float PhysicalWidth
    {
        get
        {
            if (this.horizontalResolution > 0)
            {
                return this.horizontalResolution;
            }
            return PdfUnitConvertor.cmp;
        }
    }

    public override float PhysicalHeight
    {
        get
        {
            if (this.verticalResolution > 0)
            {
                return this.verticalResolution;
            }
            return PdfUnitConvertor.cmq;
        }
    }

    public override int VerticalDpi
    {
        get
        {
            return (int) this.frameWidth;
        }
    }

    public override int HorizontalDpi
    {
        get
        {
            return (int) this.frameHeight;
        }
    }

    internal override Image Thumbnail
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Classifies a marker byte: 0 for a listed frame header, 2 for a marker without a length, 1
    /// for a rejected frame type, and -1 for any other segment, which ParseHeader skips by its
    /// length. The three lists share no value, so the order of the loops does not change the
    /// result.
    /// </summary>
    private static int GetMarkerKind(int marker)
    {
        for (int index = 0; index < baselineFrameMarkers.Length; index++)
        {
            if (marker == baselineFrameMarkers[index])
            {
                return 0;
            }
        }
        for (int index = 0; index < standaloneMarkers.Length; index++)
        {
            if (marker == standaloneMarkers[index])
            {
                return 2;
            }
        }
        for (int index = 0; index < unsupportedFrameMarkers.Length; index++)
        {
            if (marker == unsupportedFrameMarkers[index])
            {
                return 1;
            }
        }
        return -1;
    }

    /// <summary>
    /// Any exception is swallowed, including the IOExceptions thrown here for a missing start
    /// marker, end of stream, a precision other than 8 or a rejected frame type. Fields keep
    /// whatever was read so far, and the ICC assembly after the try still runs.
    /// </summary>
    private void ParseHeader()
    {
        int key = 18;
        this.sourceStream.Position = 0L;
        try
        {
            // The first two bytes must be 0xFF 0xD8, the JPEG start-of-image marker.
            if (this.sourceStream.ReadByte() != 0xff)
            {
                throw new IOException(PdfNamedAction.b("\x000c", key));
            }
            if (this.sourceStream.ReadByte() != 0xd8)
            {
                throw new IOException(PdfNamedAction.b("\x000c", key));
            }
            // Only a leading 0xE0 segment is read as the header; the 0xE0 branch and the generic
            // branch clear this flag, while 0xEE, 0xE2 and 0xED segments leave it set.
            bool expectJfif = true;
            while (true)
            {
                int value = this.sourceStream.ReadByte();
                if (value < 0)
                {
                    throw new IOException(PdfNamedAction.b("\x000c", key));
                }
                // Bytes other than 0xFF are passed over one at a time, so the scan picks up again
                // at the next 0xFF.
                if (value != 0xff)
                {
                    continue;
                }
                int marker = this.sourceStream.ReadByte();
                if (expectJfif && (marker == 0xe0))
                {
                    expectJfif = false;
                    // The length counts its own two bytes, hence the -2 in each skip; a segment
                    // under 16 bytes is too short for the fields read below.
                    int length = StreamSkipper.alsg(this.sourceStream);
                    if (length < 16)
                    {
                        StreamSkipper.alsm(this.sourceStream, length - 2);
                        continue;
                    }
                    byte[] signature = new byte[jfifSignature.Length];
                    int read = this.sourceStream.Read(signature, 0, signature.Length);
                    if (read != signature.Length)
                    {
                        throw new IOException(PdfNamedAction.b("\x000c", key));
                    }
                    bool isJfif = true;
                    for (int index = 0; index < signature.Length; index++)
                    {
                        if (signature[index] != jfifSignature[index])
                        {
                            isJfif = false;
                            break;
                        }
                    }
                    if (!isJfif)
                    {
                        StreamSkipper.alsm(this.sourceStream, (length - 2) - signature.Length);
                        continue;
                    }
                    // Two bytes are skipped before the units byte and the two densities.
                    StreamSkipper.alsm(this.sourceStream, 2);
                    int units = this.sourceStream.ReadByte();
                    int xDensity = StreamSkipper.alsg(this.sourceStream);
                    int yDensity = StreamSkipper.alsg(this.sourceStream);
                    // Units 1 are taken as they are; any units value other than 1 or 2 leaves both
                    // resolutions unchanged.
                    if (units == 1)
                    {
                        this.horizontalResolution = xDensity;
                        this.verticalResolution = yDensity;
                    }
                    else if (units == 2)
                    {
                        // Dots per centimetre are converted to dots per inch.
                        this.horizontalResolution = (int) ((xDensity * 2.54f) + 0.5f);
                        // For example, a density of 72 becomes (int)(182.88 + 0.5) = 183.
                        this.verticalResolution = (int) ((yDensity * 2.54f) + 0.5f);
                    }
                    // The 7 covers the two skipped bytes, the units byte and the two 2-byte
                    // densities; a 16-byte segment leaves 16 - 2 - 5 - 7 = 2 bytes to skip.
                    StreamSkipper.alsm(this.sourceStream, ((length - 2) - signature.Length) - 7);
                }
                else if (marker == 0xee)
                {
                    // The segment is read byte by byte; a -1 from ReadByte at end of stream is
                    // stored as 0xFF and raises no error.
                    int length = StreamSkipper.alsg(this.sourceStream) - 2;
                    byte[] segment = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        segment[index] = (byte) this.sourceStream.ReadByte();
                    }
                    // Segments shorter than 12 bytes are ignored; otherwise only their first five
                    // bytes are compared.
                    if (segment.Length < 12)
                    {
                        continue;
                    }
                    string identifier = Encoding.ASCII.GetString(segment, 0, 5);
                    if (identifier.Equals(PdfNamedAction.b("\x000c", key), StringComparison.CurrentCultureIgnoreCase))
                    {
                        this.isAdobe = true;
                    }
                }
                else if (marker == 0xe2)
                {
                    int length = StreamSkipper.alsg(this.sourceStream) - 2;
                    byte[] segment = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        segment[index] = (byte) this.sourceStream.ReadByte();
                    }
                    // Bytes 0 to 10 are compared as the identifier, and bytes 12 and 13 are read
                    // as the sequence number and chunk count, so 14 bytes are needed.
                    if (segment.Length < 14)
                    {
                        continue;
                    }
                    string identifier = Encoding.ASCII.GetString(segment, 0, 11);
                    if (!identifier.Equals(PdfNamedAction.b("\x000c", key)))
                    {
                        continue;
                    }
                    int sequence = segment[12] & 0xff;
                    int count = segment[13] & 0xff;
                    // Zero values are raised to 1, so a lone chunk with unset numbers still lands
                    // in slot 0.
                    if (sequence < 1)
                    {
                        sequence = 1;
                    }
                    if (count < 1)
                    {
                        count = 1;
                    }
                    // The array is sized from the count of the first chunk seen; the counts of
                    // later chunks are not compared with it.
                    if (this.iccChunks == null)
                    {
                        this.iccChunks = new byte[count][];
                    }
                    // The whole segment is kept, header included; the assembly below strips the
                    // first 14 bytes of each chunk.
                    this.iccChunks[sequence - 1] = segment;
                }
                else if (marker == 0xed)
                {
                    int length = StreamSkipper.alsg(this.sourceStream) - 2;
                    byte[] segment = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        segment[index] = (byte) this.sourceStream.ReadByte();
                    }
                    // Tries each start offset up to, but not including, length minus the signature
                    // length.
                    int offset = 0;
                    while (offset < (length - resolutionInfoSignature.Length))
                    {
                        bool found = true;
                        for (int index = 0; index < resolutionInfoSignature.Length; index++)
                        {
                            if (segment[offset + index] != resolutionInfoSignature[index])
                            {
                                found = false;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                        offset++;
                    }
                    // When the signature is absent, the loop ends at that limit; adding the
                    // signature length then fails the check below, so the segment is dropped.
                    offset += resolutionInfoSignature.Length;
                    if (offset >= (length - resolutionInfoSignature.Length))
                    {
                        continue;
                    }
                    // A length-prefixed name follows, padded so that prefix plus name is even: a
                    // length of 0 gives 1 and then 2, and a length of 3 gives 4.
                    byte nameLength = segment[offset];
                    nameLength++;
                    if ((nameLength % 2) == 1)
                    {
                        nameLength++;
                    }
                    offset += nameLength;
                    // A four-byte block size follows, most significant byte first; only a size of
                    // 16 is read further.
                    int size = (((segment[offset] << 24) + (segment[offset + 1] << 16)) + (segment[offset + 2] << 8)) + segment[offset + 3];
                    if (size != 16)
                    {
                        continue;
                    }
                    // Each of the four values comes from the first two bytes of a 4-byte step: x
                    // resolution, x unit, y resolution, y unit.
                    offset += 4;
                    int xResolution = (segment[offset] << 8) + (segment[offset + 1] & 0xff);
                    offset += 4;
                    int xUnit = (segment[offset] << 8) + (segment[offset + 1] & 0xff);
                    offset += 4;
                    int yResolution = (segment[offset] << 8) + (segment[offset + 1] & 0xff);
                    offset += 4;
                    int yUnit = (segment[offset] << 8) + (segment[offset + 1] & 0xff);
                    // Unit 1 is used as it is, and unit 2 is multiplied by 2.54 and rounded, so
                    // 118 becomes 300. A value that differs from one already set is not stored.
                    if ((xUnit == 1) || (xUnit == 2))
                    {
                        if (xUnit == 2)
                        {
                            xResolution = (int) ((xResolution * 2.54f) + 0.5f);
                        }
                        if ((this.horizontalResolution == 0) || (this.horizontalResolution == xResolution))
                        {
                            this.horizontalResolution = xResolution;
                        }
                    }
                    if ((yUnit == 1) || (yUnit == 2))
                    {
                        if (yUnit == 2)
                        {
                            yResolution = (int) ((yResolution * 2.54f) + 0.5f);
                        }
                        if ((this.verticalResolution == 0) || (this.verticalResolution == yResolution))
                        {
                            this.verticalResolution = yResolution;
                        }
                    }
                }
                else
                {
                    expectJfif = false;
                    int kind = GetMarkerKind(marker);
                    // The length is skipped and the precision byte must be 8; height is read
                    // before width, then the component count, and parsing stops here.
                    if (kind == 0)
                    {
                        StreamSkipper.alsm(this.sourceStream, 2);
                        if (this.sourceStream.ReadByte() != 8)
                        {
                            throw new IOException(PdfNamedAction.b("\x000c", key));
                        }
                        this.frameHeight = StreamSkipper.alsg(this.sourceStream);
                        this.frameWidth = StreamSkipper.alsg(this.sourceStream);
                        this.componentCount = this.sourceStream.ReadByte();
                        this.bitsPerComponent = 8;
                        break;
                    }
                    if (kind == 1)
                    {
                        throw new IOException(PdfNamedAction.b("\x000c", key));
                    }
                    // Kind -1 segments are skipped by their length; kind 2 markers have no length
                    // to skip.
                    if (kind != 2)
                    {
                        StreamSkipper.alsm(this.sourceStream, StreamSkipper.alsg(this.sourceStream) - 2);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
        // Captured after parsing, whether it succeeded or not.
        this.originalWidth = base.Width;
        this.originalHeight = base.Height;
        if (this.iccChunks == null)
        {
            return;
        }
        int totalLength = 0;
        // A missing slot means an incomplete profile, and the whole profile is discarded.
        for (int index = 0; index < this.iccChunks.Length; index++)
        {
            if (this.iccChunks[index] == null)
            {
                this.iccChunks = null;
                return;
            }
            // Each chunk contributes its length minus its 14-byte header, so chunks of 100 and 50
            // bytes give 86 + 36 = 122 profile bytes.
            totalLength += this.iccChunks[index].Length - 14;
        }
        byte[] profile = new byte[totalLength];
        int position = 0;
        for (int index = 0; index < this.iccChunks.Length; index++)
        {
            Array.Copy(this.iccChunks[index], 14, profile, position, this.iccChunks[index].Length - 14);
            position += this.iccChunks[index].Length - 14;
        }
        // If ImageData.anje throws, iccProfile stays null and Save takes the branch without a
        // profile stream.
        try
        {
            ImageData data = ImageData.anje(profile, this.componentCount);
            this.iccProfile = data;
        }
        catch
        {
        }
        this.iccChunks = null;
    }

    /// <summary>
    /// With an ICC profile, a separate profile stream is wrapped in a two-element array that the
    /// image references. That stream's first name entry is picked from the component count: 1, 3 or
    /// anything else. Without a profile, one name entry on the image is picked the same way.
    /// </summary>
    internal override void Save()
    {
        int key = 1;
        if (this.isSaved)
        {
            return;
        }
        // Two name entries, then width, height and bits per component; every key and name comes
        // from PdfNamedAction.b.
        base.Stream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
        base.Stream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
        base.Stream.jvr(PdfNamedAction.b("", key), new PdfNumber(base.Width));
        base.Stream.jvr(PdfNamedAction.b("", key), new PdfNumber(base.Height));
        base.Stream.jvr(PdfNamedAction.b("", key), new PdfNumber(this.bitsPerComponent));
        if (this.iccProfile != null)
        {
            PdfArray colorSpace = new PdfArray();
            colorSpace.Add(new PdfNameObject(PdfNamedAction.b("", key)));
            // The profile bytes from iccProfile.anje() pass through alsl before becoming the
            // stream's data; the stream also gets their length and the value of iccProfile.anjf().
            byte[] profileData = StreamSkipper.alsl(this.iccProfile.anje());
            PdfStreamReader profileStream = new PdfStreamReader();
            profileStream.sso(profileData);
            switch (this.componentCount)
            {
                case 1:
                    profileStream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
                    break;

                case 3:
                    profileStream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
                    break;

                default:
                    profileStream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
                    break;
            }
            profileStream.jvr(PdfNamedAction.b("", key), new PdfNumber(profileData.Length));
            profileStream.jvr(PdfNamedAction.b("", key), new PdfNumber(this.iccProfile.anjf()));
            profileStream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
            profileStream.ssm(false);
            colorSpace.Add(new PdfReferenceHolder(profileStream));
            base.Stream.jvr(PdfNamedAction.b("", key), new PdfReferenceHolder(colorSpace));
        }
        else
        {
            switch (this.componentCount)
            {
                case 1:
                    base.Stream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
                    break;

                case 3:
                    base.Stream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
                    break;

                default:
                    base.Stream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
                    break;
            }
        }
        // Four-component images flagged by an 0xEE segment get an array of four 1,0 pairs, one
        // pair per component.
        if (this.isAdobe && (this.componentCount == 4))
        {
            base.Stream.jvr(PdfNamedAction.b("", key), new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
        }
        // The alsl result is kept only if it is strictly shorter than the current data. If not,
        // one name entry is written and the data stays as it is. For 10,000 bytes that yield
        // 9,000, the data becomes those 9,000 bytes and a two-name array is written.
        byte[] compressed = StreamSkipper.alsl(base.Stream.ssn());
        if (compressed.Length >= base.Stream.ssn().Length)
        {
            base.Stream.jvr(PdfNamedAction.b("", key), new PdfNameObject(PdfNamedAction.b("", key)));
        }
        else
        {
            base.Stream.sso(compressed);
            PdfArray filters = new PdfArray();
            filters.Add(new IPdfPrimitive[] { new PdfNameObject(PdfNamedAction.b("", key)), new PdfNameObject(PdfNamedAction.b("", key)) });
            base.Stream.jvr(PdfNamedAction.b("", key), filters);
        }
        // After this, the stream passed to the constructor is disposed.
        base.Stream.ssm(false);
        this.isSaved = true;
        this.ReleaseSource();
    }

    /// <summary>
    /// The mode argument is ignored; every mode saves the same way.
    /// </summary>
    internal override void Save(int mode)
    {
        this.Save();
    }

    /// <summary>
    /// Disposes the source stream and drops the ICC profile; the null checks make a repeated call
    /// harmless.
    /// </summary>
    private void ReleaseSource()
    {
        if (this.sourceStream != null)
        {
            this.sourceStream.Dispose();
            this.sourceStream = null;
        }
        if (this.iccProfile != null)
        {
            this.iccProfile = null;
        }
    }
}
