/*
 * Reads and writes three record types derived from RecordBase, each overriding ReadBody and
 * WriteBody with the same field order so that a written body reads back. CodeRecord stores one
 * integer between fixed values, which reading checks. AnchorRecord stores nine 16-bit values,
 * three of which are ignored on read and written as constants. ContainerRecord reads a header, a
 * root section and a pages section, then optional sections that are read only when
 * ObjectHeader.uyy accepts that section's template against the reader. On write it emits the same
 * sequence, then seeks back to rewrite the root with the measured body length.
 */
using System;
using System.IO;

internal partial class CodeRecord : RecordBase
{
    /// <summary>
    /// Code is exposed as a getter and setter method pair with the same name, the pattern every
    /// accessor in this file follows.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int Code()
    {
        return aivu;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Code(int value)
    {
        aivu = value;
    }
    /// <summary>
    /// Expects five integers in the order 0, the code, 64, 0, 10, and throws on the first fixed
    /// value that differs. A mismatch after the second integer leaves aivu already overwritten.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        int lead = StreamHelper.hya(reader);
        if (lead != 0)
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
        aivu = StreamHelper.hya(reader);
        int kind = StreamHelper.hya(reader);
        if (kind != 64)
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
        int padding = StreamHelper.hya(reader);
        if (padding != 0)
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
        int tail = StreamHelper.hya(reader);
        if (tail != 10)
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }
    /// <summary>
    /// Writes the same five-integer layout that ReadBody checks, so a code of 7 goes out as 0, 7,
    /// 64, 0, 10.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        StreamHelper.hxy(writer, 0);
        StreamHelper.hxy(writer, aivu);
        StreamHelper.hxy(writer, 64);
        StreamHelper.hxy(writer, 0);
        StreamHelper.hxy(writer, 10);
    }
    public CodeRecord()
    {
    }
}
internal partial class AnchorRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort FirstField()
    {
        return aivw;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void FirstField(ushort value)
    {
        aivw = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort SecondField()
    {
        return aivx;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ushort ThirdField()
    {
        return aivy;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void ThirdField(ushort value)
    {
        aivy = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal short Offset()
    {
        return aivz;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Offset(short value)
    {
        aivz = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal short Length()
    {
        return aiwa;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Length(short value)
    {
        aiwa = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal short Extent()
    {
        return aiwb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Extent(short value)
    {
        aiwb = value;
    }
    /// <summary>
    /// Reads nine 16-bit values; the third, fifth and sixth are read only to advance the reader and
    /// are discarded. SecondField has no setter, so its field is assigned directly here.
    /// </summary>
    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        FirstField(reader.ReadUInt16());
        aivx = reader.ReadUInt16();
        reader.ReadUInt16();
        ThirdField(reader.ReadUInt16());
        reader.ReadUInt16();
        reader.ReadUInt16();
        Offset(reader.ReadInt16());
        Length(reader.ReadInt16());
        Extent(reader.ReadInt16());
    }
    /// <summary>
    /// Follows ReadBody's order and writes the constants 1, 15 and 0 where ReadBody discards
    /// values, so a read followed by a write replaces whatever the source held in those slots.
    /// </summary>
    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        writer.Write(FirstField());
        writer.Write(SecondField());
        writer.Write((short)1);
        writer.Write(ThirdField());
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(Offset());
        writer.Write(Length());
        writer.Write(Extent());
    }
    public AnchorRecord()
    {
    }
}
internal partial class ContainerRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public HeaderWriter Root()
    {
        return aiwq;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Root(HeaderWriter value)
    {
        aiwq = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr891 Forms()
    {
        return aiwr;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Forms(spr891 value)
    {
        aiwr = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr6054 Pages()
    {
        return aiws;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Pages(spr6054 value)
    {
        aiws = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr3109 Links()
    {
        return aiwt;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Links(spr3109 value)
    {
        aiwt = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr3559 Fonts()
    {
        return aiwu;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Fonts(spr3559 value)
    {
        aiwu = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr5759 Images()
    {
        return aiwv;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Images(spr5759 value)
    {
        aiwv = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr5619 Outlines()
    {
        return aiww;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Outlines(spr5619 value)
    {
        aiww = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr2625 Widgets()
    {
        return aiwx;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Widgets(spr2625 value)
    {
        aiwx = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr489 Destinations()
    {
        return aiwy;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Destinations(spr489 value)
    {
        aiwy = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public belsarel55 Streams()
    {
        return aiwz;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Streams(belsarel55 value)
    {
        aiwz = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr5782 Colors()
    {
        return aixa;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Colors(spr5782 value)
    {
        aixa = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr5759 Shadings()
    {
        return aixb;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Shadings(spr5759 value)
    {
        aixb = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public spr5619 Metadata()
    {
        return aixc;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Metadata(spr5619 value)
    {
        aixc = value;
    }
    /// <summary>
    /// Builds the header template that ReadBody matches first and that WriteBody turns into the
    /// root through uyz(). Changing these values changes both what is accepted and what is written.
    /// </summary>
    public static ObjectHeader CreateDefault()
    {
        ObjectHeader header = new ObjectHeader();
        header.uzb(15);
        header.uyz((short)0);
        header.uyz(61444);
        return header;
    }
    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        int messageIndex = 14;
        // A stream that fails this template check throws before any section is read into the
        // record.
        if (!ObjectHeader.uyy(CreateDefault(), reader))
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageIndex));
        // Root is not created here; reading relies on the constructor having set aiwq.
        Root().__n5feceb66ffc86f38d952786c(reader);
        if (ObjectHeader.uyy(spr891.adkm(), reader))
        {
            this.Forms(new spr891());
            Forms().__n5feceb66ffc86f38d952786c(reader);
        }
        // Pages is read with no header check, so it is a required section, and like Root it comes
        // from the constructor.
        Pages().__n5feceb66ffc86f38d952786c(reader);
        // Links is read only when the pages object reports ahcd() true and ahca() false, not
        // through a header test.
        if (Pages().ahcd() && !Pages().ahca())
        {
            this.Links(new spr3109());
            Links().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(spr3559.ahcq(), reader))
        {
            this.Fonts(new spr3559());
            Fonts().__n5feceb66ffc86f38d952786c(reader);
        }
        // Images and Shadings share the spr5759.qaa() template, and Outlines and Metadata share
        // spr5619.hwv(). Which field receives a section therefore depends on where its check sits
        // in this sequence, so the order must not change.
        if (ObjectHeader.uyy(spr5759.qaa(), reader))
        {
            this.Images(new spr5759());
            Images().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(spr5619.hwv(), reader))
        {
            Outlines(new spr5619());
            Outlines().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(spr2625.uzu(), reader))
        {
            this.Widgets(new spr2625());
            Widgets().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(spr489.adkx(), reader))
        {
            this.Destinations(new spr489());
            Destinations().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(belsarel55.afkr(), reader))
        {
            this.Streams(new belsarel55());
            Streams().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(spr5782.afko(), reader))
        {
            this.Colors(new spr5782());
            Colors().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(spr5759.qaa(), reader))
        {
            Shadings(new spr5759());
            Shadings().__n5feceb66ffc86f38d952786c(reader);
        }
        if (ObjectHeader.uyy(spr5619.hwv(), reader))
        {
            this.Metadata(new spr5619());
            Metadata().__n5feceb66ffc86f38d952786c(reader);
        }
    }
    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        // Root is replaced on every write, so a value set through the Root setter is not what gets
        // written.
        this.Root(CreateDefault().uyz());
        // The start position is kept so the root can be rewritten once the size of everything
        // after it is known; this needs a seekable stream.
        long start = writer.BaseStream.Position;
        Root().__n06de973bb45531d52cdbd483(writer);
        // Optional sections go out in the same order ReadBody checks them, and null ones are
        // skipped.
        if (Forms() != null)
            Forms().__n06de973bb45531d52cdbd483(writer);
        Pages().__n06de973bb45531d52cdbd483(writer);
        if (Links() != null)
            Links().__n06de973bb45531d52cdbd483(writer);
        if (Fonts() != null)
            Fonts().__n06de973bb45531d52cdbd483(writer);
        if (Images() != null)
            Images().__n06de973bb45531d52cdbd483(writer);
        if (Outlines() != null)
            Outlines().__n06de973bb45531d52cdbd483(writer);
        if (Widgets() != null)
            Widgets().__n06de973bb45531d52cdbd483(writer);
        if (Destinations() != null)
            Destinations().__n06de973bb45531d52cdbd483(writer);
        if (Streams() != null)
            Streams().__n06de973bb45531d52cdbd483(writer);
        if (Colors() != null)
            Colors().__n06de973bb45531d52cdbd483(writer);
        if (Shadings() != null)
            Shadings().__n06de973bb45531d52cdbd483(writer);
        if (Metadata() != null)
            Metadata().__n06de973bb45531d52cdbd483(writer);
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // The stored length excludes 8 bytes; for example, a start of 100 and an end of 160 give
        // 52.
        Root().xgp(end - start - 8L);
        // The root is written over its first copy, so it must take the same number of bytes both
        // times or it would spill into the first section.
        Root().__n06de973bb45531d52cdbd483(writer);
        // Moves back to the end so later writes follow the body instead of landing after the root.
        writer.BaseStream.Position = end;
    }
    /// <summary>
    /// Root and Pages are created here because ReadBody and WriteBody use them without null checks.
    /// The other sections stay null until they are read or set.
    /// </summary>
    public ContainerRecord()
    {
        aiwq = new HeaderWriter();
        aiws = new spr6054();
    }
}
