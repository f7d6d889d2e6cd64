/*
 * Holds the fields of an OS/2 font table, loads them from a stream and writes them back through a
 * big-endian writer. ReadTable starts by passing iwh() to the stream. It reads the fields in a
 * fixed order, takes further groups only when version is at least 1, 2 or 5, and then hands the
 * stream to base.iwg. When iwf() is true, WriteTable first overwrites most fields with fixed
 * values and then writes them in the same order under the same version gates. Otherwise the base
 * class supplies the bytes. The read and write sequences must stay matched field by field.
 */
using System;

internal class Os2Table3 : TableBase {
    public const string OS2Tag = "OS/2";

    public const string OS2TagLower = "os/2";

    /// <summary>
    /// Decides which field groups ReadTable and WriteTable touch: 3 after the FontFile3
    /// constructor, 0 after the other one until ReadTable runs.
    /// </summary>
    private ushort version;

    /// <summary>
    /// Signed fields are read with ixb, unsigned 16-bit ones with ixf and the 32-bit range words
    /// with ixg, so a field's type decides which reader ReadTable calls.
    /// </summary>
    private short avgCharWidth;

    private ushort weightClass;

    private ushort widthClass;

    private ushort fsType;

    private short subscriptXSize;

    private short subscriptYSize;

    private short subscriptXOffset;

    private short subscriptYOffset;

    private short superscriptXSize;

    private short superscriptYSize;

    private short superscriptXOffset;

    private short superscriptYOffset;

    private short strikeoutSize;

    private short strikeoutPosition;

    private short familyClass;

    /// <summary>
    /// These arrays are created once at their fixed sizes and filled in place by ReadTable and
    /// WriteTable; the fields are never reassigned.
    /// </summary>
    private byte[] panose = new byte[10];

    private uint[] unicodeRange = new uint[4];

    private byte[] vendorId = new byte[4];

    private ushort fsSelection;

    private ushort firstCharIndex;

    private ushort lastCharIndex;

    private short typoAscender;

    private short typoDescender;

    private short typoLineGap;

    private ushort winAscent;

    private ushort winDescent;

    private uint[] codePageRange = new uint[2];

    private short xHeight;

    private short capHeight;

    private ushort defaultChar;

    private ushort breakChar;

    private ushort maxContext;
    /// <summary>
    /// The optical point sizes are read or written only when version is 5 or higher, and they have
    /// no getters.
    /// </summary>
    private ushort lowerOpticalPointSize;
    private ushort upperOpticalPointSize;

    public ushort Version {
        get {
            return version;
        }
    }

    /// <summary>
    /// Builds a new one-element array holding 0 on each call; it does not reflect unicodeRange or
    /// codePageRange.
    /// </summary>
    public int[] RangeBuffer {
        get {
            return new int[1] { 0 };
        }
    }

    public short AvgCharWidth {
        get {
            return avgCharWidth;
        }
    }

    public ushort WeightClass {
        get {
            return weightClass;
        }
    }

    public ushort WidthClass {
        get {
            return widthClass;
        }
    }

    public ushort FsType {
        get {
            return fsType;
        }
    }

    public short SubscriptXSize {
        get {
            return subscriptXSize;
        }
    }

    public short SubscriptYSize {
        get {
            return subscriptYSize;
        }
    }

    public short SubscriptXOffset {
        get {
            return subscriptXOffset;
        }
    }

    public short SubscriptYOffset {
        get {
            return subscriptYOffset;
        }
    }

    public short SuperscriptXSize {
        get {
            return superscriptXSize;
        }
    }

    public short SuperscriptYSize {
        get {
            return superscriptYSize;
        }
    }

    public short SuperscriptXOffset {
        get {
            return superscriptXOffset;
        }
    }

    public short SuperscriptYOffset {
        get {
            return superscriptYOffset;
        }
    }

    public short StrikeoutSize {
        get {
            return strikeoutSize;
        }
    }

    public short StrikeoutPosition {
        get {
            return strikeoutPosition;
        }
    }

    public short FamilyClass {
        get {
            return familyClass;
        }
    }

    /// <summary>
    /// Returns the stored array itself, so a caller's changes persist in the table, and the same
    /// holds for UnicodeRange, VendorId and CodePageRange; elements WriteTable does not reset, such
    /// as panose entries other than 0 and 2, reach its output.
    /// </summary>
    public byte[] Panose {
        get {
            return panose;
        }
    }

    public uint[] UnicodeRange {
        get {
            return unicodeRange;
        }
    }

    public byte[] VendorId {
        get {
            return vendorId;
        }
    }

    public ushort FsSelection {
        get {
            return fsSelection;
        }
    }

    public ushort FirstCharIndex {
        get {
            return firstCharIndex;
        }
    }

    public ushort LastCharIndex {
        get {
            return lastCharIndex;
        }
    }

    public short TypoAscender {
        get {
            return typoAscender;
        }
    }

    public short TypoDescender {
        get {
            return typoDescender;
        }
    }

    public short TypoLineGap {
        get {
            return typoLineGap;
        }
    }

    public ushort WinAscent {
        get {
            return winAscent;
        }
    }

    public ushort WinDescent {
        get {
            return winDescent;
        }
    }

    public uint[] CodePageRange {
        get {
            return codePageRange;
        }
    }

    public short XHeight {
        get {
            return xHeight;
        }
    }

    public short CapHeight {
        get {
            return capHeight;
        }
    }

    public ushort DefaultChar {
        get {
            return defaultChar;
        }
    }

    public ushort BreakChar {
        get {
            return breakChar;
        }
    }

    public ushort MaxContext {
        get {
            return maxContext;
        }
    }

    /// <summary>
    /// With version fixed at 3, WriteTable emits the code page and x-height groups but not the
    /// optical sizes; the other fields keep default values until ReadTable or WriteTable assigns
    /// them.
    /// </summary>
    public Os2Table3(FontFile3 fontFile) : base(fontFile) {
        version = 3;
    }

    /// <summary>
    /// Version stays 0 until ReadTable runs, so writing before reading emits only the ungated
    /// fields.
    /// </summary>
    public Os2Table3(FontFile fontFile, uint checksum, uint offset, uint length) : base(fontFile, checksum, offset, length) {
    }

    internal override void ReadTable(BinaryStream stream) {
        stream.iwt(iwh());
        version = stream.ixf();
        // version is unsigned, so this test always passes and the base fields are read for every
        // version.
        if (version >= 0) {
            avgCharWidth = stream.ixb();
            weightClass = stream.ixf();
            widthClass = stream.ixf();
            fsType = stream.ixf();
            subscriptXSize = stream.ixb();
            subscriptYSize = stream.ixb();
            subscriptXOffset = stream.ixb();
            subscriptYOffset = stream.ixb();
            superscriptXSize = stream.ixb();
            superscriptYSize = stream.ixb();
            superscriptXOffset = stream.ixb();
            superscriptYOffset = stream.ixb();
            strikeoutSize = stream.ixb();
            strikeoutPosition = stream.ixb();
            familyClass = stream.ixb();
            // The counts 10 and 4 equal the sizes of panose and vendorId, which are filled in
            // place.
            stream.iwt(10, panose, 0);
            unicodeRange[0] = stream.ixg();
            unicodeRange[1] = stream.ixg();
            unicodeRange[2] = stream.ixg();
            unicodeRange[3] = stream.ixg();
            stream.iwt(4, vendorId, 0);
            fsSelection = stream.ixf();
            firstCharIndex = stream.ixf();
            lastCharIndex = stream.ixf();
            typoAscender = stream.ixb();
            typoDescender = stream.ixb();
            typoLineGap = stream.ixb();
            winAscent = stream.ixf();
            winDescent = stream.ixf();
        }
        if (version >= 1) {
            codePageRange[0] = stream.ixg();
            codePageRange[1] = stream.ixg();
        } else {
            codePageRange[0] = 0u;
            codePageRange[1] = 0u;
        }
        if (version >= 2) {
            xHeight = stream.ixb();
            capHeight = stream.ixb();
            defaultChar = stream.ixf();
            breakChar = stream.ixf();
            maxContext = stream.ixf();
        }
        // For example, version 3 reads the groups gated at 1 and 2 and skips this one; version 1
        // adds only the code page ranges.
        if (version >= 5) {
            lowerOpticalPointSize = stream.ixf();
            upperOpticalPointSize = stream.ixf();
        }
        base.iwg(stream);
    }

    internal override void WriteTable(out byte[] data, out uint length, out uint checksum) {
        System.IO.MemoryStream memoryStream = null;
        BigEndianWriter writer = null;
        // When iwf() is false nothing is rebuilt, and base.iwg fills data, length and checksum
        // instead.
        if (iwf()) {
            try {
                memoryStream = new System.IO.MemoryStream();
                writer = new BigEndianWriter(memoryStream, true);
                // These assignments change the object itself, so after WriteTable the getters
                // return these fixed values rather than what ReadTable loaded. Version, vendorId,
                // unicodeRange[2] and [3], panose entries other than 0 and 2, and the optical
                // sizes are left as they were.
                avgCharWidth = 1072;
                weightClass = 400;
                widthClass = 5;
                fsType = 8;
                subscriptXSize = 1434;
                subscriptYSize = 1331;
                subscriptXOffset = 0;
                subscriptYOffset = 283;
                superscriptXSize = 1434;
                superscriptYSize = 1331;
                superscriptXOffset = 0;
                superscriptYOffset = 977;
                strikeoutSize = 102;
                strikeoutPosition = 530;
                familyClass = 0;
                panose[0] = 2;
                panose[2] = 5;
                unicodeRange[0] = 2147483815u;
                unicodeRange[1] = 1342177354u;
                fsSelection = 64;
                firstCharIndex = 32;
                lastCharIndex = 64258;
                typoAscender = 1434;
                typoDescender = -410;
                typoLineGap = 205;
                winAscent = 1716;
                winDescent = 418;
                codePageRange[0] = 536871185u;
                codePageRange[1] = 1090519040u;
                xHeight = 1024;
                capHeight = 1434;
                defaultChar = 0;
                breakChar = 32;
                maxContext = 0;
                // version is written unchanged, so it alone decides which gated groups follow and
                // what a later ReadTable of these bytes expects.
                writer.lqp(version);
                writer.lqp(avgCharWidth);
                writer.lqp(weightClass);
                writer.lqp(widthClass);
                writer.lqp(fsType);
                writer.lqp(subscriptXSize);
                writer.lqp(subscriptYSize);
                writer.lqp(subscriptXOffset);
                writer.lqp(subscriptYOffset);
                writer.lqp(superscriptXSize);
                writer.lqp(superscriptYSize);
                writer.lqp(superscriptXOffset);
                writer.lqp(superscriptYOffset);
                writer.lqp(strikeoutSize);
                writer.lqp(strikeoutPosition);
                writer.lqp(familyClass);
                writer.lqn(panose);
                writer.lqn(unicodeRange[0]);
                writer.lqn(unicodeRange[1]);
                writer.lqn(unicodeRange[2]);
                writer.lqn(unicodeRange[3]);
                writer.lqn(vendorId);
                writer.lqp(fsSelection);
                writer.lqp(firstCharIndex);
                writer.lqp(lastCharIndex);
                writer.lqp(typoAscender);
                writer.lqp(typoDescender);
                writer.lqp(typoLineGap);
                writer.lqp(winAscent);
                writer.lqp(winDescent);
                // With version 1, for example, the two code page ranges are written but the
                // x-height group is not, even though its fields were just assigned.
                if (version >= 1) {
                    writer.lqn(codePageRange[0]);
                    writer.lqn(codePageRange[1]);
                }
                if (version >= 2) {
                    writer.lqp(xHeight);
                    writer.lqp(capHeight);
                    writer.lqp(defaultChar);
                    writer.lqp(breakChar);
                    writer.lqp(maxContext);
                }
                if (version >= 5) {
                    writer.lqp(lowerOpticalPointSize);
                    writer.lqp(upperOpticalPointSize);
                }
                // The out values come from iwg, which is called before the finally disposes the
                // writer, so the buffered output is collected while the writer is still open.
                iwg(writer, memoryStream, out data, out length, out checksum);
            } finally {
                if (writer != null) {
                    ((IDisposable)writer).Dispose();
                }
            }
        } else {
            base.iwg(out data, out length, out checksum);
        }
    }
}
