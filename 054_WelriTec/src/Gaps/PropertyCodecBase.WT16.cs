// Written from its subclasses (CharacterFormatWriter.2, TableReader.2, SectionPropertyHandler.2): the one base of the .doc
// property (sprm) codecs. Writing turns a format into a grpprl, reading sets a format from one Prl at a time; a Prl is the
// two-byte sprm (ispmd, fSpec, sgc, spra: spra gives the operand size) followed by its operand ([MS-DOC] 2.2.5.1, 2.6.1).
using System;
using System.IO;
using WelriTec.Formatting;

internal abstract class PropertyCodecBase
{
    private readonly MemoryStream buffer = new MemoryStream();

    private readonly SprmWriter writer;

    // The string table of the file (authors of revision marks); null when the codec was made for a document.
    protected readonly StringTable Strings;

    // The operand reader of the Prl being read; set by each subclass's read callback.
    protected BinaryReader Reader;

    // The format being written, or the one the Prls being read are set on.
    protected WordAttrCollection Format;

    // The context of the table codec; null for the others.
    protected readonly DocumentContext DocContext;

    protected PropertyCodecBase(StringTable strings)
    {
        writer = new SprmWriter(buffer);
        Strings = strings;
    }

    protected PropertyCodecBase(DocumentContext context)
    {
        writer = new SprmWriter(buffer);
        DocContext = context;
    }

    protected SprmWriter Writer
    {
        get { return writer; }
    }

    // The document new formats, borders and columns belong to: that of the format in hand.
    protected WelriTec.Document TargetDocument
    {
        get { return Format != null ? Format.Document : null; }
    }

    /// <summary>
    /// Writes the format's properties as a grpprl from the start of the buffer and returns it.
    /// </summary>
    internal byte[] Serialize(WordAttrCollection format)
    {
        buffer.SetLength(0L);
        Format = format;
        WriteCurrentAttributes();
        return ToArray();
    }

    protected void WriteCurrentAttributes()
    {
        WriteAttributes();
    }

    // Writes the Prls of Format.
    protected abstract void WriteAttributes();

    // Writes a property that is not one stored key (a subclass lists the keys it writes so).
    protected virtual void WriteVirtualAttribute(int key)
    {
        throw new InvalidOperationException(string.Format("Invalid virtual key {0}.", key));
    }

    protected void ProcessVirtualKeys(int[] keys)
    {
        foreach (int key in keys)
        {
            WriteVirtualAttribute(key);
        }
    }

    // The bytes written since the buffer was last rewound (a rewind without truncation keeps later old bytes out).
    protected byte[] ToArray()
    {
        byte[] data = new byte[writer.BaseStream.Position];
        Array.Copy(buffer.GetBuffer(), data, data.Length);
        return data;
    }

    // The table codec reads cell sprms into a cell format, row sprms into a row format.
    protected bool IsCellContext()
    {
        return Format is WelriTec.Formatting.CellFormat;
    }

    private void WriteCode<TSprm>(TSprm sprm) where TSprm : struct, Enum
    {
        writer.Write(Convert.ToUInt16(sprm));
    }

    // Value forms: a null value writes nothing.

    protected void WriteBoolean<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        if (value == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write((byte)((bool)value ? 1 : 0));
    }

    protected void WriteByte<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        if (value == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write((byte)Convert.ToInt32(value));
    }

    protected void WriteInt16<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        if (value == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write((short)Convert.ToInt32(value));
    }

    protected void WriteInt32<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        if (value == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write(Convert.ToInt32(value));
    }

    // A measure in points written in the file's unit, e.g. twips (scale 20) or half-points (scale 2).
    protected void WriteScaled<TSprm>(TSprm sprm, object value, float scale) where TSprm : struct, Enum
    {
        if (value == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write((short)Math.Round(Convert.ToSingle(value) * scale));
    }

    protected void WriteScaled<TSprm>(TSprm sprm, int key, float scale) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteScaled(sprm, Format.GetDirectValue(key), scale);
        }
    }

    protected void WriteScaledUnsigned<TSprm>(TSprm sprm, int key, float scale) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteCode(sprm);
            writer.Write((ushort)Math.Round(Convert.ToSingle(Format.GetDirectValue(key)) * scale));
        }
    }

    // An index into a table (the colour table of a highlight).
    protected void WriteIndex<TSprm>(TSprm sprm, int index) where TSprm : struct, Enum
    {
        WriteCode(sprm);
        writer.Write((byte)index);
    }

    // A colour as its Ico, the index of the 16-colour palette ([MS-DOC] 2.9.119).
    protected void WriteColorIndex<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        if (value == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write((byte)BinaryRecord2.FindColorIndex((System.Drawing.Color)value));
    }

    // A colour as a COLORREF ([MS-DOC] 2.9.43).
    protected void WriteColor<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        if (value == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write(NamedColor.ToPacked((System.Drawing.Color)value));
    }

    protected void WriteColor<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteColor(sprm, Format.GetDirectValue(key));
        }
    }

    // Shd80: the colours as palette indexes and the pattern in two bytes ([MS-DOC] 2.9.249).
    protected void WriteShading80<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        ShadingInfo shading = value as ShadingInfo;
        if (shading == null)
        {
            return;
        }
        WriteCode(sprm);
        writer.Write(ToShadingRecord(shading).ToInt16());
    }

    // Shd: two COLORREFs and the pattern, ten bytes after the operand's size byte ([MS-DOC] 2.9.248).
    protected void WriteShading<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        ShadingInfo shading = value as ShadingInfo;
        if (shading == null)
        {
            return;
        }
        byte[] operand = ToShadingRecord(shading).ToBytes();
        WriteCode(sprm);
        writer.Write((byte)operand.Length);
        writer.Write(operand);
    }

    protected void WriteShading<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteShading(sprm, Format.GetDirectValue(key));
        }
    }

    // Brc80: four bytes, the line width in eighths of a point ([MS-DOC] 2.9.16).
    protected void WriteBorder80<TSprm>(TSprm sprm, object value, float scale) where TSprm : struct, Enum
    {
        WelriTec.Formatting.Border border = value as WelriTec.Formatting.Border;
        if (border == null)
        {
            return;
        }
        BorderRecord record = new BorderRecord();
        SprmWriter.WriteBorder(record, border);
        if (!border.IsDefault)
        {
            record.SetLineWidth((byte)Math.Round(border.LineWidth * scale));
        }
        byte[] operand = new byte[4];
        record.WriteCompact(operand, 0);
        WriteCode(sprm);
        writer.Write(operand);
    }

    // Brc: eight bytes after the operand's size byte ([MS-DOC] 2.9.15).
    protected void WriteBorder<TSprm>(TSprm sprm, object value) where TSprm : struct, Enum
    {
        WelriTec.Formatting.Border border = value as WelriTec.Formatting.Border;
        if (border == null)
        {
            return;
        }
        BorderRecord record = new BorderRecord();
        SprmWriter.WriteBorder(record, border);
        byte[] operand = new byte[8];
        record.WriteExtended(operand, 0);
        WriteCode(sprm);
        writer.Write((byte)operand.Length);
        writer.Write(operand);
    }

    protected void WriteBorder<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteBorder(sprm, Format.GetDirectValue(key));
        }
    }

    // Key forms: the value Format holds itself under the key; nothing when it holds none.

    protected void WriteBoolAttr<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteBoolean(sprm, (bool)Format.GetDirectValue(key));
        }
    }

    // For the flags the file stores inverted (a stored 1 reads as false).
    protected void WriteNegatedBoolAttr<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteBoolean(sprm, !(bool)Format.GetDirectValue(key));
        }
    }

    protected void WriteByteAttr<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteByte(sprm, Format.GetDirectValue(key));
        }
    }

    protected void WriteShortAttr<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteInt16(sprm, Format.GetDirectValue(key));
        }
    }

    protected void WriteIntAttr<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (Format.HasKey(key))
        {
            WriteInt32(sprm, Format.GetDirectValue(key));
        }
    }

    // The text flow of sprmSTextFlow/sprmTTextFlow: 1 is vertical right to left, 4 horizontal rotated, 0 horizontal
    // (the readers' mapping).
    protected void WriteTextFlow<TSprm>(TSprm sprm, int key) where TSprm : struct, Enum
    {
        if (!Format.HasKey(key))
        {
            return;
        }
        WelriTec.Documents.TextDirection direction = (WelriTec.Documents.TextDirection)Format.GetDirectValue(key);
        int flow = direction == WelriTec.Documents.TextDirection.RightToLeft ? 1 : (direction == WelriTec.Documents.TextDirection.TopToBottomRotated ? 4 : 0);
        WriteInt16(sprm, flow);
    }

    // Readers: the operand of the Prl in hand, from Reader, into Format under the key.

    protected void ReadBorder80(int key)
    {
        BorderRecord record = new BorderRecord(Reader.ReadBytes(4), 0);
        SprmWriter.ReadBorder(record, GetBorder(key));
    }

    protected void ReadBorder(int key)
    {
        BorderRecord record = new BorderRecord();
        record.ReadExtended(Reader.ReadBytes(8), 0);
        SprmWriter.ReadBorder(record, GetBorder(key));
    }

    protected void ReadShading80(int key)
    {
        SetShading(key, new ShadingRecord(Reader.ReadInt16()));
    }

    protected void ReadShading(int key)
    {
        ShadingRecord record = new ShadingRecord();
        record.Parse(Reader.ReadBytes(10), 0);
        SetShading(key, record);
    }

    private WelriTec.Formatting.Border GetBorder(int key)
    {
        WelriTec.Formatting.Border border = Format.GetDirectValue(key) as WelriTec.Formatting.Border;
        if (border == null)
        {
            border = new WelriTec.Formatting.Border(Format, key);
            Format.SetAttr(key, border);
        }
        return border;
    }

    private void SetShading(int key, ShadingRecord record)
    {
        ShadingInfo shading = Format.GetDirectValue(key) as ShadingInfo;
        if (shading == null)
        {
            shading = new ShadingInfo(Format, key);
            Format.SetAttr(key, shading);
        }
        shading.SetForeColor(record.GetForeColor());
        shading.SetPatternColor(record.GetBackColor());
        shading.SetTexture(record.GetTexture());
    }

    private static ShadingRecord ToShadingRecord(ShadingInfo shading)
    {
        ShadingRecord record = new ShadingRecord();
        record.SetForeColor(shading.ForeColor());
        record.SetBackColor(shading.PatternColor());
        record.SetTexture(shading.Texture());
        return record;
    }
}
