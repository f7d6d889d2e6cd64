/*
 * Reads and writes the OS/2 metrics table, and the version number decides which trailing field
 * groups exist. ReadTable consumes fields in one fixed order and BuildTable writes them back in
 * that same order, so the two methods must change together. The getters return the stored values,
 * arrays included by reference. When iel() is true, BuildTable first replaces most metrics with
 * fixed constants and then serializes them; otherwise it hands output to the base class.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// OS/2 metrics table. Fields that appear only in later versions are read and written only when the
/// version number allows them. (Named Os2MetricsTable here: the name Os2Table2 is 024 Os2Table2.cs, the OS/2
/// reader of TrueTypeFontParser/FontInfo, another class.)
/// </summary>
internal class Os2MetricsTable : TableBase
{
    /// <summary>
    /// TagLowerCase holds the same four characters as Tag in lower case.
    /// </summary>
    public const string Tag = "OS/2";
    public const string TagLowerCase = "os/2";
    /// <summary>
    /// Decides which optional groups ReadTable and BuildTable touch: 1 adds codePageRange, 2 adds
    /// xHeight through maxContext, and 5 adds the optical point sizes; 3 and 4 follow the version 2
    /// layout here.
    /// </summary>
    private ushort version;
    private short xAvgCharWidth;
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
    /// These arrays are allocated once and reused, and their lengths of 10, 4, 4 and 2 fix how many
    /// entries are read and written.
    /// </summary>
    private byte[] panose = new byte[10];
    private uint[] unicodeRange = new uint[4];
    private byte[] vendorId = new byte[4];
    private ushort selection;
    private ushort firstCharIndex;
    private ushort lastCharIndex;
    private short typoAscender;
    private short typoDescender;
    private short typoLineGap;
    private ushort winAscent;
    private ushort winDescent;
    /// <summary>
    /// ReadTable sets both entries to zero for version 0 tables.
    /// </summary>
    private uint[] codePageRange = new uint[2];
    private short xHeight;
    private short capHeight;
    private ushort defaultChar;
    private ushort breakChar;
    private ushort maxContext;
    /// <summary>
    /// Read and written only for version 5 and later, and no getter returns them.
    /// </summary>
    private ushort lowerOpticalPointSize;
    private ushort upperOpticalPointSize;

    /// <summary>
    /// A table built from a record starts at version 3, so BuildTable writes codePageRange and the
    /// version 2 group but not the optical sizes.
    /// </summary>
    public Os2MetricsTable(TableRecord record) : base(record)
    {
        version = 3;
    }

    /// <summary>
    /// Version stays 0 until ReadTable runs, so building before reading emits only the version 0
    /// field set.
    /// </summary>
    public Os2MetricsTable(FontSource source, uint checksum, uint offset, uint length) : base(source, checksum, offset, length)
    {
    }

    [SpecialName]
    public ushort Version()
    {
        return version;
    }

    [SpecialName]
    public int[] Reserved()
    {
        // Returns a new one-element array on each call; nothing is stored.
        return new int[1];
    }

    [SpecialName]
    public short XAvgCharWidth()
    {
        return xAvgCharWidth;
    }

    [SpecialName]
    public ushort WeightClass()
    {
        return weightClass;
    }

    [SpecialName]
    public ushort WidthClass()
    {
        return widthClass;
    }

    [SpecialName]
    public ushort FsType()
    {
        return fsType;
    }

    [SpecialName]
    public short SubscriptXSize()
    {
        return subscriptXSize;
    }

    [SpecialName]
    public short SubscriptYSize()
    {
        return subscriptYSize;
    }

    [SpecialName]
    public short SubscriptXOffset()
    {
        return subscriptXOffset;
    }

    [SpecialName]
    public short SubscriptYOffset()
    {
        return subscriptYOffset;
    }

    [SpecialName]
    public short SuperscriptXSize()
    {
        return superscriptXSize;
    }

    [SpecialName]
    public short SuperscriptYSize()
    {
        return superscriptYSize;
    }

    [SpecialName]
    public short SuperscriptXOffset()
    {
        return superscriptXOffset;
    }

    [SpecialName]
    public short SuperscriptYOffset()
    {
        return superscriptYOffset;
    }

    [SpecialName]
    public short StrikeoutSize()
    {
        return strikeoutSize;
    }

    [SpecialName]
    public short StrikeoutPosition()
    {
        return strikeoutPosition;
    }

    [SpecialName]
    public short FamilyClass()
    {
        return familyClass;
    }

    [SpecialName]
    public byte[] Panose()
    {
        // The stored array itself is returned, so changes made by the caller show up in what
        // BuildTable later writes.
        return panose;
    }

    [SpecialName]
    public uint[] UnicodeRange()
    {
        return unicodeRange;
    }

    [SpecialName]
    public byte[] VendorId()
    {
        return vendorId;
    }

    [SpecialName]
    public ushort Selection()
    {
        return selection;
    }

    [SpecialName]
    public ushort FirstCharIndex()
    {
        return firstCharIndex;
    }

    [SpecialName]
    public ushort LastCharIndex()
    {
        return lastCharIndex;
    }

    [SpecialName]
    public short TypoAscender()
    {
        return typoAscender;
    }

    [SpecialName]
    public short TypoDescender()
    {
        return typoDescender;
    }

    [SpecialName]
    public short TypoLineGap()
    {
        return typoLineGap;
    }

    [SpecialName]
    public ushort WinAscent()
    {
        return winAscent;
    }

    [SpecialName]
    public ushort WinDescent()
    {
        return winDescent;
    }

    [SpecialName]
    public uint[] CodePageRange()
    {
        return codePageRange;
    }

    [SpecialName]
    public short XHeight()
    {
        return xHeight;
    }

    [SpecialName]
    public short CapHeight()
    {
        return capHeight;
    }

    [SpecialName]
    public ushort DefaultChar()
    {
        return defaultChar;
    }

    [SpecialName]
    public ushort BreakChar()
    {
        return breakChar;
    }

    [SpecialName]
    public ushort MaxContext()
    {
        return maxContext;
    }

    internal override void ReadTable(ByteSource source)
    {
        // Called with ien() before the first field; every read below follows in the table's fixed
        // order.
        source.iez((long)ien());
        // Version has to be read first because the branches further down test it.
        version = source.ifl();
        // Signed 16-bit fields come from ifi, unsigned 16-bit fields from ifl and 32-bit values
        // from ifm, matching each field's declared type.
        xAvgCharWidth = source.ifi();
        weightClass = source.ifl();
        widthClass = source.ifl();
        fsType = source.ifl();
        subscriptXSize = source.ifi();
        subscriptYSize = source.ifi();
        subscriptXOffset = source.ifi();
        subscriptYOffset = source.ifi();
        superscriptXSize = source.ifi();
        superscriptYSize = source.ifi();
        superscriptXOffset = source.ifi();
        superscriptYOffset = source.ifi();
        strikeoutSize = source.ifi();
        strikeoutPosition = source.ifi();
        familyClass = source.ifi();
        source.iez(10, panose, 0);
        // The four 32-bit entries are filled in place, element by element.
        for (int j = 0; j < 4; j++)
        {
            unicodeRange[j] = source.ifm();
        }
        source.iez(4, vendorId, 0);
        selection = source.ifl();
        firstCharIndex = source.ifl();
        lastCharIndex = source.ifl();
        typoAscender = source.ifi();
        typoDescender = source.ifi();
        typoLineGap = source.ifi();
        winAscent = source.ifl();
        winDescent = source.ifl();
        // Example: a version 1 table reads codePageRange but skips the version 2 group, so xHeight
        // through maxContext keep their earlier values, which are zero on a fresh object.
        if (version >= 1)
        {
            codePageRange[0] = source.ifm();
            codePageRange[1] = source.ifm();
        }
        else
        {
            codePageRange[0] = 0u;
            codePageRange[1] = 0u;
        }
        // Versions 3 and 4 read this same group and then skip the optical sizes.
        if (version >= 2)
        {
            xHeight = source.ifi();
            capHeight = source.ifi();
            defaultChar = source.ifl();
            breakChar = source.ifl();
            maxContext = source.ifl();
        }
        if (version >= 5)
        {
            lowerOpticalPointSize = source.ifl();
            upperOpticalPointSize = source.ifl();
        }
        // Runs only after every field for this version has been consumed.
        base.iem(source);
    }

    internal override void BuildTable(out byte[] data, out uint length, out uint checksum)
    {
        // When iel() is false, the base class supplies data, length and checksum, and no field
        // here is overwritten or written.
        if (!iel())
        {
            base.iem(out data, out length, out checksum);
            return;
        }
        MemoryStream memoryStream = new MemoryStream();
        // The writer fills an in-memory stream and is disposed in the finally block even if a
        // write throws.
        TableWriter2 writer = new TableWriter2(memoryStream, true);
        try
        {
            // These assignments overwrite whatever ReadTable stored, so after a build the getters
            // return the constants. Version, vendorId, the panose bytes other than 0 and 2,
            // unicodeRange[2] and [3] and the optical sizes keep their current values.
            selection = 64;
            fsType = 8;
            capHeight = 1434;
            familyClass = 0;
            typoAscender = 1434;
            typoDescender = -410;
            typoLineGap = 205;
            xHeight = 1024;
            breakChar = 32;
            defaultChar = 0;
            firstCharIndex = 32;
            lastCharIndex = 64258;
            maxContext = 0;
            weightClass = 400;
            widthClass = 5;
            winAscent = 1716;
            winDescent = 418;
            xAvgCharWidth = 1072;
            strikeoutPosition = 530;
            strikeoutSize = 102;
            subscriptXOffset = 0;
            subscriptXSize = 1434;
            subscriptYOffset = 283;
            subscriptYSize = 1331;
            superscriptXOffset = 0;
            superscriptXSize = 1434;
            superscriptYOffset = 977;
            superscriptYSize = 1331;
            // Assigned even for version 0, where they are never written.
            codePageRange[0] = 536871185u;
            codePageRange[1] = 1090519040u;
            unicodeRange[0] = 2147483815u;
            unicodeRange[1] = 1342177354u;
            panose[0] = 2;
            panose[2] = 5;
            // Order must mirror ReadTable exactly; kzh takes the unsigned 16-bit fields and kzj
            // takes the signed, 32-bit and byte-array ones.
            writer.kzh(version);
            writer.kzj(xAvgCharWidth);
            writer.kzh(weightClass);
            writer.kzh(widthClass);
            writer.kzh(fsType);
            writer.kzj(subscriptXSize);
            writer.kzj(subscriptYSize);
            writer.kzj(subscriptXOffset);
            writer.kzj(subscriptYOffset);
            writer.kzj(superscriptXSize);
            writer.kzj(superscriptYSize);
            writer.kzj(superscriptXOffset);
            writer.kzj(superscriptYOffset);
            writer.kzj(strikeoutSize);
            writer.kzj(strikeoutPosition);
            writer.kzj(familyClass);
            writer.kzj(panose);
            writer.kzj(unicodeRange[0]);
            writer.kzj(unicodeRange[1]);
            writer.kzj(unicodeRange[2]);
            writer.kzj(unicodeRange[3]);
            writer.kzj(vendorId);
            writer.kzh(selection);
            writer.kzh(firstCharIndex);
            writer.kzh(lastCharIndex);
            writer.kzj(typoAscender);
            writer.kzj(typoDescender);
            writer.kzj(typoLineGap);
            writer.kzh(winAscent);
            writer.kzh(winDescent);
            // Uses the same version gates as ReadTable; for example, version 3 writes the two code
            // page entries and the five version 2 fields, then stops.
            if (version >= 1)
            {
                writer.kzj(codePageRange[0]);
                writer.kzj(codePageRange[1]);
            }
            if (version >= 2)
            {
                writer.kzj(xHeight);
                writer.kzj(capHeight);
                writer.kzh(defaultChar);
                writer.kzh(breakChar);
                writer.kzh(maxContext);
            }
            if (version >= 5)
            {
                writer.kzh(lowerOpticalPointSize);
                writer.kzh(upperOpticalPointSize);
            }
            // iem turns the written stream into the out values, and it runs inside the try so the
            // writer is disposed afterward.
            iem(writer, memoryStream, out data, out length, out checksum);
        }
        finally
        {
            if (writer != null)
            {
                ((IDisposable)writer).Dispose();
            }
        }
    }
}
