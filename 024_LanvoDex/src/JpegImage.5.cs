/*
 * Reads a JPEG stream's marker segments once, at construction, to get its dimensions, resolution
 * and some embedded data, then writes these as entries of a PDF image stream when saved. All
 * constructors end in the Stream overload, which keeps the source stream, wraps what
 * DictionaryReader.pki reads from it in a MetadataStream, and calls ReadHeader. ReadHeader walks
 * the markers until one listed in aeyu gives height, width and aexy. On the way it collects
 * resolution from markers 224 and 237, a flag from marker 238, and ordered chunks from marker 226,
 * which it joins and passes to ImageDecoder2. Save turns these fields into dictionary entries and
 * then disposes the source stream, so it does its work only once.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Graphics;

internal sealed partial class JpegImage : PdfImage
{
    /// <summary>
    /// Reads the whole file into memory first, then goes through the byte-array overload and its
    /// MemoryStream.
    /// </summary>
    public JpegImage(string fileName) : this(File.ReadAllBytes(fileName))
    {
    }

    public JpegImage(byte[] data) : this(new MemoryStream(data))
    {
    }

    /// <summary>
    /// The stream must be readable and seekable, because ReadHeader sets its Position. Ownership
    /// passes to this object, since ReleaseSource disposes it after Save.
    /// </summary>
    public JpegImage(Stream imageStream)
    {
        aexq = float.NaN;
        aexr = float.NaN;
        aexw = -1;
        aexy = -1;
        aexz = 1;
        aeye = LanvoDex.Actions.PdfNamedAction.b(@"5SGn1117rqx", 2);
        aeyf = Guid.Empty;
        aeys = 100F;
        // aexm has to be set before ReadHeader runs, because ReadHeader reads from it.
        aexm = imageStream;
        // pki reads from imageStream first; ReadHeader then seeks back to position 0 and scans the
        // same bytes again.
        Stream = new MetadataStream(DictionaryReader.pki(imageStream));
        ReadHeader();
    }

    public override float GetHorizontalResolution()
    {
        // aeyg stays at its default unless a marker 224 or 237 segment had units 1 or 2, so a
        // value of 0 or less falls back to PdfUnitConvertor.clz.
        return (this.aeyg <= 0) ? LanvoDex.Graphics.PdfUnitConvertor.clz : ((float)this.aeyg);
    }

    public override float GetVerticalResolution()
    {
        return (this.aeyh <= 0) ? LanvoDex.Graphics.PdfUnitConvertor.cma : ((float)this.aeyh);
    }

    public override int GetWidth()
    {
        // Truncating cast of aexu, which ReadHeader fills from the segment of a marker listed in
        // aeyu.
        return (int)this.aexu;
    }

    public override int GetHeight()
    {
        return (int)this.aexv;
    }

    internal override Image GetThumbnail()
    {
        return null;
    }

    /// <summary>
    /// Returns 0 for markers in aeyu, 2 for markers in aeyw, 1 for markers in aeyv, and -1 for any
    /// other marker. The three tables share no value, so the order of the checks does not change
    /// the result.
    /// </summary>
    private static int GetMarkerKind(int marker)
    {
        for (int index = 0; index < aeyu.Length; index++)
        {
            if (marker == aeyu[index])
            {
                return 0;
            }
        }
        for (int index = 0; index < aeyw.Length; index++)
        {
            if (marker == aeyw[index])
            {
                return 2;
            }
        }
        for (int index = 0; index < aeyv.Length; index++)
        {
            if (marker == aeyv[index])
            {
                return 1;
            }
        }
        return -1;
    }

    private void ReadHeader()
    {
        int key = 6;
        this.aexm.Position = 0L;
        try
        {
            // Any IOException thrown inside this try, including this one for a stream that does
            // not start with 255, 216, is caught below. It ends the scan instead of reaching the
            // caller.
            if (this.aexm.ReadByte() != 255 || this.aexm.ReadByte() != 216)
            {
                throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            // Only marker 224 and the generic branch clear this flag. A marker 224 that follows
            // markers 238, 226 or 237 is therefore still read as the first one.
            bool firstMarker = true;
            while (true)
            {
                // Bytes between segments that are not 255 are skipped one at a time. Reaching the
                // end of the stream throws, which ends the scan.
                int value = this.aexm.ReadByte();
                if (value < 0)
                {
                    throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
                if (value != 255)
                {
                    continue;
                }
                int marker = this.aexm.ReadByte();
                if (firstMarker && marker == 224)
                {
                    firstMarker = false;
                    int length = CompressionHelper.alld(this.aexm);
                    // A segment shorter than 16 cannot hold the identifier and the density fields,
                    // so its remaining length - 2 bytes are skipped.
                    if (length < 16)
                    {
                        CompressionHelper.allj(this.aexm, length - 2);
                        continue;
                    }
                    byte[] identifier = new byte[aeyx.Length];
                    int read = this.aexm.Read(identifier, 0, identifier.Length);
                    if (read != identifier.Length)
                    {
                        throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                    }
                    bool isJfif = true;
                    for (int index = 0; index < identifier.Length; index++)
                    {
                        if (identifier[index] != aeyx[index])
                        {
                            isJfif = false;
                            break;
                        }
                    }
                    if (!isJfif)
                    {
                        CompressionHelper.allj(this.aexm, length - 2 - identifier.Length);
                        continue;
                    }
                    // After the identifier, two bytes are skipped, then one unit byte and two
                    // 16-bit densities are read: 7 bytes in all.
                    CompressionHelper.allj(this.aexm, 2);
                    int units = this.aexm.ReadByte();
                    int horizontalDensity = CompressionHelper.alld(this.aexm);
                    int verticalDensity = CompressionHelper.alld(this.aexm);
                    // Units 1 keep the densities as they are. Units 2 scale them by 2.54 and
                    // round, so 118 becomes (int)(299.72 + 0.5) = 300. Any other unit leaves aeyg
                    // and aeyh unchanged.
                    if (units == 1)
                    {
                        this.aeyg = horizontalDensity;
                        this.aeyh = verticalDensity;
                    }
                    else if (units == 2)
                    {
                        this.aeyg = (int)(horizontalDensity * 2.54f + 0.5f);
                        this.aeyh = (int)(verticalDensity * 2.54f + 0.5f);
                    }
                    // Skips what is left of the segment. For length 16 this is 16 - 2 - 5 - 7 = 2
                    // bytes.
                    CompressionHelper.allj(this.aexm, length - 2 - identifier.Length - 7);
                }
                else if (marker == 238)
                {
                    // Reads the whole payload. If there are at least 12 bytes and the first 5
                    // match the decoded text, ignoring case, aexn is set; Save uses it when aexy
                    // is 4.
                    int length = CompressionHelper.alld(this.aexm) - 2;
                    byte[] segment = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        segment[index] = (byte)this.aexm.ReadByte();
                    }
                    if (segment.Length >= 12)
                    {
                        string text = Encoding.ASCII.GetString(segment, 0, 5);
                        if (text.Equals(LanvoDex.Actions.PdfNamedAction.b(@"6zQdm111prux", key), StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.aexn = true;
                        }
                    }
                }
                else if (marker == 226)
                {
                    // Payloads of at least 14 bytes whose first 11 ASCII bytes match are kept
                    // whole. Byte 12 is the 1-based chunk index and byte 13 is the chunk count;
                    // both are clamped to at least 1.
                    int length = CompressionHelper.alld(this.aexm) - 2;
                    byte[] chunk = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        chunk[index] = (byte)this.aexm.ReadByte();
                    }
                    if (chunk.Length >= 14)
                    {
                        string text = Encoding.ASCII.GetString(chunk, 0, 11);
                        if (text.Equals(LanvoDex.Actions.PdfNamedAction.b("", key)))
                        {
                            int chunkIndex = chunk[12] & 255;
                            int chunkCount = chunk[13] & 255;
                            if (chunkIndex < 1)
                            {
                                chunkIndex = 1;
                            }
                            if (chunkCount < 1)
                            {
                                chunkCount = 1;
                            }
                            // The first matching chunk fixes the array size; later counts are
                            // ignored. A chunk whose index exceeds that size is dropped, and a
                            // repeated index overwrites the earlier chunk.
                            if (this.aeyz == null)
                            {
                                this.aeyz = new byte[chunkCount][];
                            }
                            if (chunkIndex <= this.aeyz.Length)
                            {
                                this.aeyz[chunkIndex - 1] = chunk;
                            }
                        }
                    }
                }
                else if (marker == 237)
                {
                    // Searches the payload for the aeyy pattern, then reads the resolution block
                    // that follows it.
                    int length = CompressionHelper.alld(this.aexm) - 2;
                    byte[] segment = new byte[length];
                    for (int index = 0; index < length; index++)
                    {
                        segment[index] = (byte)this.aexm.ReadByte();
                    }
                    int offset = 0;
                    while (offset < length - aeyy.Length)
                    {
                        bool found = true;
                        for (int index = 0; index < aeyy.Length; index++)
                        {
                            if (segment[offset + index] != aeyy[index])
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
                    // If the pattern was not found, the search stops at length - 6, and adding 6
                    // gives length. The check below then skips the segment.
                    offset += aeyy.Length;
                    if (offset >= length - aeyy.Length)
                    {
                        continue;
                    }
                    // Skips a name whose length byte is counted together with itself and padded to
                    // an even size: 0 becomes 2, 3 becomes 4 and 4 becomes 6.
                    byte nameLength = segment[offset];
                    nameLength++;
                    if (nameLength % 2 == 1)
                    {
                        nameLength++;
                    }
                    offset += nameLength;
                    // The 18 bytes cover a 4-byte big-endian size followed by 14 bytes of fields.
                    // Blocks whose size is not 16 are ignored.
                    if (offset + 18 > length)
                    {
                        continue;
                    }
                    int size = (segment[offset] << 24) + (segment[offset + 1] << 16) + (segment[offset + 2] << 8) + segment[offset + 3];
                    if (size != 16)
                    {
                        continue;
                    }
                    offset += 4;
                    // Relative to the size field, the code reads 16-bit big-endian values at
                    // offsets 4, 8, 12 and 16 and skips two bytes after each of the first three.
                    int horizontal = (segment[offset] << 8) + (segment[offset + 1] & 255);
                    offset += 2;
                    offset += 2;
                    int horizontalUnit = (segment[offset] << 8) + (segment[offset + 1] & 255);
                    offset += 2;
                    offset += 2;
                    int vertical = (segment[offset] << 8) + (segment[offset + 1] & 255);
                    offset += 2;
                    offset += 2;
                    int verticalUnit = (segment[offset] << 8) + (segment[offset + 1] & 255);
                    if (horizontalUnit == 1 || horizontalUnit == 2)
                    {
                        horizontal = (horizontalUnit == 2) ? (int)(horizontal * 2.54f + 0.5f) : horizontal;
                        // A resolution already taken from marker 224 wins. This block sets aeyg
                        // only while it is 0, or when it gives the same value.
                        if (this.aeyg == 0 || this.aeyg == horizontal)
                        {
                            this.aeyg = horizontal;
                        }
                    }
                    if (verticalUnit == 1 || verticalUnit == 2)
                    {
                        vertical = (verticalUnit == 2) ? (int)(vertical * 2.54f + 0.5f) : vertical;
                        if (this.aeyh == 0 || this.aeyh == vertical)
                        {
                            this.aeyh = vertical;
                        }
                    }
                }
                else
                {
                    firstMarker = false;
                    int kind = GetMarkerKind(marker);
                    if (kind == 0)
                    {
                        // Skips the 2-byte length and requires the next byte to be 8. It then
                        // reads height into aexv, width into aexu, and the following byte into
                        // aexy.
                        CompressionHelper.allj(this.aexm, 2);
                        if (this.aexm.ReadByte() != 8)
                        {
                            throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                        }
                        this.aexv = CompressionHelper.alld(this.aexm);
                        this.aexu = CompressionHelper.alld(this.aexm);
                        this.aexy = this.aexm.ReadByte();
                        this.aexz = 8;
                        // The scan stops here, so marker 226, 237 or 238 segments placed after
                        // this marker are never read.
                        break;
                    }
                    if (kind == 1)
                    {
                        // A marker in aeyv throws, which ends the scan. aexu, aexv and aexy then
                        // keep the values they had before.
                        throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", key));
                    }
                    // Markers in aeyw carry no length and nothing is skipped. Every other unknown
                    // marker has its length - 2 payload bytes skipped.
                    if (kind != 2)
                    {
                        CompressionHelper.allj(this.aexm, CompressionHelper.alld(this.aexm) - 2);
                    }
                }
            }
        }
        catch (Exception)
        {
        }

        // This runs whether the scan ended by break or by a caught exception.
        this.aexs = this.Width;
        this.aext = this.Height;
        if (this.aeyz == null)
        {
            return;
        }
        // Joins the chunks in index order after stripping each 14-byte header. Chunks of 1000 and
        // 514 bytes give 986 + 500 = 1486 bytes.
        int total = 0;
        for (int index = 0; index < this.aeyz.Length; index++)
        {
            // If any index between 1 and the count never arrived, all chunks are discarded and
            // aeyk stays unset.
            if (this.aeyz[index] == null)
            {
                this.aeyz = null;
                return;
            }
            total += this.aeyz[index].Length - 14;
        }
        byte[] profile = new byte[total];
        int position = 0;
        for (int index = 0; index < this.aeyz.Length; index++)
        {
            Array.Copy(this.aeyz[index], 14, profile, position, this.aeyz[index].Length - 14);
            position += this.aeyz[index].Length - 14;
        }
        try
        {
            // A failure in ImageDecoder2.ancd is swallowed, leaving aeyk as it was, and Save then
            // takes the branch without it.
            ImageDecoder2 decoder = ImageDecoder2.ancd(profile, this.aexy);
            this.aeyk = decoder;
        }
        catch
        {
        }
        this.aeyz = null;
    }

    internal override void Save()
    {
        int key = 5;
        // aeza is set at the end of the first Save, and the source stream is released there. Every
        // later call returns at once.
        if (this.aeza)
        {
            return;
        }
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(Width));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(Height));
        Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(this.aexz));
        // Without aeyk, a single name chosen by aexy (1, 3 or any other value) is written. With
        // aeyk, an array is written instead: a name plus a reference to a separate stream holding
        // the alli output of aeyk.ancd().
        if (this.aeyk == null)
        {
            switch (this.aexy)
            {
                case 1:
                    Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
                case 3:
                    Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
                default:
                    Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
            }
        }
        else
        {
            PdfArray colorSpace = new PdfArray();
            colorSpace.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
            byte[] profile = CompressionHelper.alli(this.aeyk.ancd());
            MetadataStream profileStream = new MetadataStream();
            profileStream.smz(profile);
            // The profile stream records the same aexy-based choice, the byte length of the alli
            // output, and aeyk.ance().
            switch (this.aexy)
            {
                case 1:
                    profileStream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
                case 3:
                    profileStream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
                default:
                    profileStream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
                    break;
            }
            profileStream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(profile.Length));
            profileStream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(this.aeyk.ance()));
            profileStream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
            profileStream.smx(false);
            colorSpace.Add(new PdfReference(profileStream));
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfReference(colorSpace));
        }
        // The eight-number array is written only when marker 238 matched and aexy is 4.
        if (this.aexn && this.aexy == 4)
        {
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfArray(new int[] { 1, 0, 1, 0, 1, 0, 1, 0 }));
        }
        // If the alli output is not shorter than the current data, the data is kept and one name
        // entry is written. Otherwise the data is replaced and a two-name array is written under
        // the key.
        byte[] compressed = CompressionHelper.alli(Stream.smy());
        if (compressed.Length >= Stream.smy().Length)
        {
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)));
        }
        else
        {
            Stream.smz(compressed);
            PdfArray filters = new PdfArray();
            filters.Add(new PdfObject[]
            {
                new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)),
                new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key))
            });
            Stream.jqj(LanvoDex.Actions.PdfNamedAction.b("", key), filters);
        }
        Stream.smx(false);
        this.aeza = true;
        // Runs last because everything above still uses aeyk; after this, only the values cached
        // in fields remain.
        this.ReleaseSource();
    }

    internal override void Save(int index)
    {
        // The index is ignored; every call goes to the single Save.
        Save();
    }

    /// <summary>
    /// Releases the source stream and the decoder object so they are not held after saving.
    /// </summary>
    private void ReleaseSource()
    {
        if (this.aexm != null)
        {
            this.aexm.Dispose();
            this.aexm = null;
        }
        if (this.aeyk != null)
        {
            this.aeyk = null;
        }
    }

    /// <summary>
    /// aeyu, aeyv and aeyw are the marker tables for GetMarkerKind's kinds 0, 1 and 2. aeyx is the
    /// identifier compared at the start of a marker 224 payload, and aeyy is the pattern searched
    /// for in marker 237 payloads.
    /// </summary>
    static JpegImage()
    {
        aeyd = 0L;
        aeyu = new int[]
        {
            192,
            193,
            194
        };
        aeyv = new int[]
        {
            195,
            197,
            198,
            199,
            200,
            201,
            202,
            203,
            205,
            206,
            207
        };
        aeyw = new int[]
        {
            208,
            209,
            210,
            211,
            212,
            213,
            214,
            215,
            216,
            1
        };
        aeyx = new byte[]
        {
            74,
            70,
            73,
            70,
            0
        };
        aeyy = new byte[]
        {
            56,
            66,
            73,
            77,
            3,
            237
        };
    }
}
