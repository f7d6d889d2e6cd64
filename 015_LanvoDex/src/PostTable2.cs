/*
 * Holds a font's post table: a fixed header of version, italic angle, underline metrics, a
 * fixed-pitch flag and four memory-size values, plus glyph-name lookups in both directions.
 * ReadContent seeks to the table's offset and reads the header. For version 2.0 or 4.0 it then
 * fills two hashtables, one mapping glyph index to name and one mapping name to index. The public
 * getters and the two lookup methods call EnsureLoaded first and then answer from those fields and
 * maps. ReadRawTable either defers to the base class or, when SourceOnly is set, writes the header
 * fields back into a byte buffer.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal class PostTable2 : FontTable
{
    public const string TableTag = "post";
    public const string LegacyTableTag = "post";

    #region Constructors
    /// <summary>
    /// Builds the table from an action collection with version 3 and isFixedPitch 0. The glyph-name
    /// hashtables are not created here, only in the other constructor.
    /// </summary>
    public PostTable2(ActionCollection2 source)
        : base(source)
    {
        version = 3f;
        isFixedPitch = 0;
    }

    /// <summary>
    /// Builds the table from its directory entry (owner, checksum, offset, length) and creates the
    /// two empty maps that ReadContent fills. For versions other than 2.0 and 4.0 they stay empty.
    /// </summary>
    public PostTable2(LinkedNode owner, uint checkSum, uint offset, uint length)
        : base(owner, checkSum, offset, length)
    {
        this.glyphIndexByName = new Hashtable();
        this.glyphNameByIndex = new Hashtable();
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Every getter in this region calls EnsureLoaded before returning its backing field.
    /// </summary>
    public float Version
    {
        get { EnsureLoaded(); return version; }
    }

    public float ItalicAngle
    {
        get { EnsureLoaded(); return italicAngle; }
    }

    public short UnderlinePosition
    {
        get { EnsureLoaded(); return underlinePosition; }
    }

    public short UnderlineThickness
    {
        get { EnsureLoaded(); return underlineThickness; }
    }

    public uint IsFixedPitch
    {
        get { EnsureLoaded(); return isFixedPitch; }
    }

    public uint MinMemType42
    {
        get { EnsureLoaded(); return minMemType42; }
    }

    public uint MaxMemType42
    {
        get { EnsureLoaded(); return maxMemType42; }
    }

    public uint MinMemType1
    {
        get { EnsureLoaded(); return minMemType1; }
    }

    public uint MaxMemType1
    {
        get { EnsureLoaded(); return maxMemType1; }
    }

    public string GetGlyphName(int index)
    {
        EnsureLoaded();
        // A name from the table takes priority, and only an index the table did not name falls
        // back to the standard list. For example, index 3 with no map entry returns
        // StandardMacGlyphNames[3].
        if (!glyphNameByIndex.ContainsKey(index) && index < StandardMacGlyphNames.Length)
            return StandardMacGlyphNames[index];
        if (glyphNameByIndex.ContainsKey(index))
            return (string)glyphNameByIndex[index];
        // An index that is neither named by the table nor inside the standard list gets this fixed
        // fallback string.
        return PdfNamedAction.b("", 9);
    }

    /// <summary>
    /// Returns 0 for a name the table does not contain, so an unknown name gives the same result as
    /// glyph 0. When several glyphs share a name, the one read last (the highest index) wins,
    /// because ReadContent overwrites earlier entries.
    /// </summary>
    public int GetGlyphIndex(string name)
    {
        EnsureLoaded();
        if (!glyphIndexByName.ContainsKey(name))
        {
            return 0;
        }
        return (int)glyphIndexByName[name];
    }
    #endregion

    internal override void ReadTable(BigEndianReader reader)
    {
        base.ReadTable(reader);
    }

    protected override void ReadContent(BigEndianReader reader)
    {
        base.ReadContent(reader);
        // Seeking to Offset after the base read makes the header parse start at this table,
        // wherever the base left the reader.
        reader.Seek(Offset);
        // The header is 32 bytes: two 4-byte Fixed values, two 2-byte signed values, then five
        // 4-byte unsigned values.
        version = reader.ReadFixed();
        italicAngle = reader.ReadFixed();
        underlinePosition = reader.ReadInt16();
        underlineThickness = reader.ReadInt16();
        isFixedPitch = reader.ReadUInt32();
        minMemType42 = reader.ReadUInt32();
        maxMemType42 = reader.ReadUInt32();
        minMemType1 = reader.ReadUInt32();
        maxMemType1 = reader.ReadUInt32();

        // The float version must equal 2.0 or 4.0 exactly. Any other value, such as the 3.0 set by
        // the first constructor, leaves both name maps empty.
        if (version == 2.0)
        {
            ushort glyphCount = reader.ReadUInt16();
            // A count that differs from the parent's glyph count does not stop the read. This
            // table's own glyphCount drives both loops below.
            if (glyphCount != Source.Parent.NumGlyphs)
            {
                NoOpHelper.DoNothing(PdfNamedAction.b("", 9));
            }

            ushort[] nameIndices = new ushort[glyphCount];
            ushort maxIndex = 0;
            for (int k = 0; k < glyphCount; k++)
            {
                ushort nameIndex = reader.ReadUInt16();
                // Name indices of 32768 or more are replaced by 0, so those glyphs resolve to
                // standard name 0.
                if (nameIndex >= 32768)
                {
                    NoOpHelper.DoNothing(string.Format(PdfNamedAction.b("", 9), k, nameIndex));
                    nameIndex = 0;
                }
                nameIndices[k] = nameIndex;
                // maxIndex decides how many custom name strings follow the index array.
                if (nameIndex > maxIndex)
                {
                    maxIndex = nameIndex;
                }
            }

            // Indices 0 to 257 refer to standard names, so only indices above 257 need custom
            // strings. For example, maxIndex 260 gives customCount 3, and maxIndex 200 gives 0 and
            // reads no strings.
            int customCount = maxIndex > 257 ? maxIndex - 257 : 0;
            string[] customNames = new string[customCount];
            for (int n = 0; n < customCount; n++)
            {
                // Each custom name is stored as a length byte followed by that many bytes, read in
                // sequence right after the index array.
                byte length = reader.ReadByte();
                customNames[n] = reader.ReadEncodedString((int)length, PdfNamedAction.b("", 9));
            }

            for (int l = 0; l < glyphCount; l++)
            {
                int nameIndex = nameIndices[l];
                // Keeps the lookup inside customNames. With customCount 3, the accepted name
                // indices run from 0 to 260.
                if (nameIndex >= 258 + customCount)
                    continue;
                // Subtracting 257 and then 1 maps index 258 to customNames[0] and 260 to
                // customNames[2].
                if (nameIndex > 257)
                    glyphNameByIndex[l] = customNames[nameIndex - 257 - 1];
                else
                    glyphNameByIndex[l] = StandardMacGlyphNames[nameIndex];
                // The reverse map is overwritten when names repeat, leaving the last glyph index
                // for that name.
                glyphIndexByName[glyphNameByIndex[l]] = l;
            }
        }
        else if (version == 4.0)
        {
            // Version 4.0 holds one 16-bit value per glyph, counted by the parent's NumGlyphs
            // rather than a count in the table. Each name is built by formatting that value.
            for (int t = 0; t < Source.Parent.NumGlyphs; t++)
            {
                glyphNameByIndex[t] = string.Format(PdfNamedAction.b("", 9), reader.ReadUInt16());
                glyphIndexByName[glyphNameByIndex[t]] = t;
            }
        }
    }

    #region Override Methods

    internal override void ReadRawTable(out byte[] data, out uint checkSum, out uint length)
    {
        // Without SourceOnly the base class supplies the bytes. Otherwise the header is rebuilt
        // from this object's fields.
        if (!SourceOnly)
        {
            base.ReadRawTable(out data, out checkSum, out length);
            return;
        }
        using (MemoryStream ms = new MemoryStream())
        {
            using (BigEndianWriter3 ndata = new BigEndianWriter3(ms, true))
            {
                // Writes the header fields in the same order ReadContent reads them. No glyph-name
                // data is appended after maxMemType1.
                ndata.WriteSingle(version);
                ndata.WriteSingle(italicAngle);
                ndata.WriteInt16(underlinePosition);
                ndata.WriteInt16(underlineThickness);
                ndata.WriteUInt32(isFixedPitch);
                ndata.WriteUInt32(minMemType42);
                ndata.WriteUInt32(maxMemType42);
                ndata.WriteUInt32(minMemType1);
                ndata.WriteUInt32(maxMemType1);
                // Passes the writer and its stream to WriteTable, which fills the three out
                // parameters.
                WriteTable(ndata, ms, out data, out checkSum, out length);
            }
        }
    }
    #endregion

    #region Fields

    private float version;
    private float italicAngle;
    private short underlinePosition;
    private short underlineThickness;
    private uint isFixedPitch;
    private uint minMemType42;
    private uint maxMemType42;
    private uint minMemType1;
    private uint maxMemType1;
    /// <summary>
    /// Maps a name to its glyph index. It is filled only by ReadContent for versions 2.0 and 4.0
    /// and is read by GetGlyphIndex.
    /// </summary>
    private Hashtable glyphIndexByName;
    /// <summary>
    /// Maps a glyph index to its name. GetGlyphName checks it before the standard list.
    /// </summary>
    private Hashtable glyphNameByIndex;

    /// <summary>
    /// Standard names addressed by name indices 0 to 257 in version 2.0 tables, and used by
    /// GetGlyphName for indices the table leaves unnamed.
    /// </summary>
    internal static readonly string[] StandardMacGlyphNames = {
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
        PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8), PdfNamedAction.b("", 8),
    };
    #endregion
}
