/*
 * Reads, sizes and writes one style record of a stylesheet, using the record buffer pfo for the
 * fixed part and separate fields for the name and the trailing property blocks. ReadStyle copies a
 * base block, whose length comes from the stylesheet context, into pfo. It then decodes a Unicode
 * name and a run of length-prefixed, even-aligned blocks that ReadUpxs maps to character or
 * paragraph formats. WriteTo updates pfo fields, writes the header padded to the context's base
 * length, then the name, then the blocks through WriteUpxs. ComputeSize and ComputeUpxSize must
 * predict exactly what WriteTo emits, and WriteUpxs throws when its byte count differs. A linked
 * index of 3 makes reading, sizing and writing pass the bytes after the name through reserveds
 * unchanged.
 */
using System;
using System.IO;
using System.Text;
using Spire.CompoundFile.Doc;
using WelriTec.Core.Biff_Records;

/// <summary>
/// [MS-DOC] — v20110331
/// 2.4.158 Std
/// </summary>
[CLSCompliant(false)]
internal partial class WordStyleRecord : BinaryIoHelper
{

    #region members
    const int StySEHIDUnusedStartPos = 0;
    const int StySEHIDUnusedEndPos = 4095;

    const int stdAllfStartPos = 12;
    const int stdAllfLengthPos = 13;
    const int nameStartPos = 14;

    const int stdStartPos = 15;
    const int stdLengthPos = 15;
    const int stdHeaderLength = 0;
    const int stdHeaderMask = 65520;
    const int stdBytesLength = 4;

    const int cbStdBaseStartPos = 15;
    const int cbStdBaseLengthPos = 0;
    const int cbStdBaseMask = 65520;
    const int cbStdBaseShift = 4;

    const int istdBaseIndent = 0;
    const int sgcNextIndent = 1;

    string m_Name;
    /// <summary>
    /// Holds one slot per block count read from pfo.pxi(); slots for zero-length blocks stay null.
    /// </summary>
    ByteContainer[] m_levels;
    PropertySet2 m_characterFormat;
    ParagraphRecord m_std;
    byte[] m_headerBytes;
    byte[] m_auxBytes;
    byte[] m_reservedBytes;
    byte[] m_padding;
    /// <summary>
    /// Raw bytes after the name, kept only when the linked index is 3 and written back as they are.
    /// </summary>
    byte[] reserveds;
    /// <summary>
    /// Supplies sii(), the base block length that reading, sizing and header padding all depend on;
    /// it must be set before ComputeSize or WriteTo runs.
    /// </summary>
    StyleSheetInfo m_context;
    #endregion

    #region accessors
    internal byte[] GetExtraData()
    {
        return reserveds;
    }

    internal void SetExtraData(byte[] value)
    {
        reserveds = value;
    }

    internal ushort GetStyleIndex()
    {
        return pfo.pwv();
    }

    internal void SetStyleIndex(ushort value)
    {
        pfo.pww(value);
    }

    internal bool GetPrimaryFlag()
    {
        return pfo.pwx();
    }

    internal void SetPrimaryFlag(bool value)
    {
        pfo.pww(value);
    }

    internal bool GetSecondaryFlag()
    {
        return pfo.pwy();
    }

    internal void SetSecondaryFlag(bool value)
    {
        pfo.pwz(value);
    }

    internal bool GetTertiaryFlag()
    {
        return pfo.pxa();
    }

    internal void SetTertiaryFlag(bool value)
    {
        pfo.pxb(value);
    }

    internal bool GetQuaternaryFlag()
    {
        return pfo.pxc();
    }

    internal void SetQuaternaryFlag(bool value)
    {
        pfo.pxd(value);
    }

    internal WordStyleType GetStyleType()
    {
        return (WordStyleType)pfo.pxe();
    }

    internal void SetStyleType(WordStyleType value)
    {
        // Choosing a paragraph style always replaces m_std with a new empty record. Leaving a
        // style whose type value is 1 drops it, and any other change keeps it.
        if (value == WordStyleType.ParagraphStyle)
            m_std = new ParagraphRecord();
        else if (pfo.pxe() == 1)
            m_std = null;
        pfo.pxf((ushort)value);
    }

    internal ushort GetBaseStyleIndex()
    {
        return pfo.pxg();
    }

    internal void SetBaseStyleIndex(ushort value)
    {
        pfo.pxh(value);
    }

    internal ushort GetNextStyleIndex()
    {
        return pfo.pxb();
    }

    internal void SetNextStyleIndex(ushort value)
    {
        pfo.pxd(value);
    }

    internal ushort GetLinkedIndex()
    {
        return pfo.pxi();
    }

    internal void SetLinkedIndex(ushort value)
    {
        pfo.pxb(value);
    }

    internal ushort GetUserIndex()
    {
        return pfo.pxd();
    }

    internal void SetUserIndex(ushort value)
    {
        pfo.pxc(value);
    }

    internal bool GetLockedFlag()
    {
        return pfo.pxj();
    }

    internal void SetLockedFlag(bool value)
    {
        pfo.pxg(value);
    }

    internal bool GetVisibleFlag()
    {
        return pfo.pxh();
    }

    internal void SetVisibleFlag(bool value)
    {
        pfo.pxc(value);
    }

    internal string GetStyleName()
    {
        return m_Name;
    }

    internal void SetStyleName(string value)
    {
        // Null and empty names are rejected here, but the constructors assign m_Name directly
        // without these checks.
        if (value == null)
            throw new ArgumentNullException(ClipboardData.b("", 5));
        if (value.Length == 0)
            throw new ArgumentException(ClipboardData.b("", 5));
        m_Name = value;
    }

    internal ByteContainer[] GetLevels()
    {
        return m_levels;
    }

    internal PropertySet2 GetCharacterFormat()
    {
        return m_characterFormat;
    }

    internal void SetCharacterFormat(PropertySet2 value)
    {
        m_characterFormat = value;
    }

    internal ParagraphRecord GetParagraphFormat()
    {
        return m_std;
    }

    internal void SetParagraphFormat(ParagraphRecord value)
    {
        m_std = value;
    }

    protected override ByteBlock CreateBlock()
    {
        return pfo;
    }

    internal byte[] GetHeaderBytes()
    {
        return m_headerBytes;
    }

    internal byte[] GetAuxBytes()
    {
        return m_auxBytes;
    }

    internal byte[] GetReservedBytes()
    {
        return m_reservedBytes;
    }

    internal byte[] GetPadding()
    {
        return m_padding;
    }

    internal ushort GetFlagsWord()
    {
        return pfo.pxk();
    }

    internal void SetFlagsWord(ushort value)
    {
        pfo.pxg(value);
    }

    internal bool GetExtendedFlag()
    {
        return pfo.pxf();
    }

    internal void SetExtendedFlag(bool value)
    {
        pfo.pxh(value);
    }

    internal bool GetMarkFlag()
    {
        return pfo.pxm();
    }

    internal void SetKeyFlag(bool value)
    {
        pfo.pxk(value);
    }

    internal bool GetSecondaryKeyFlag()
    {
        return pfo.pxl();
    }

    internal void SetEmphasisFlag(bool value)
    {
        pfo.pxf(value);
    }
    #endregion

    #region Utilities
    internal override int ComputeSize()
    {
        // Starts from the larger of the context base length and the header length, rounded up to
        // even so the name starts on an even offset. For example, a base of 10 and a header of 9
        // stays 10, while 11 becomes 12.
        int count = Math.Max(m_context.sii(), pfo.__n5feceb66ffc86f38d952786c());
        if (count % 2 != 0)
            count++;

        // The name is counted as UTF-16, two bytes per character.
        if (m_Name != null)
            count += Encoding.Unicode.GetByteCount(m_Name);

        count += 4;

        // A raw tail replaces every block, so its length ends the count early.
        if (reserveds != null && GetLinkedIndex() == 3)
        {
            count += reserveds.Length;
            return count;
        }

        // Sums the blocks that were read. Only a null m_levels, as left by the first constructor
        // or ResetState, falls back to ComputeUpxSize; an empty array adds nothing.
        if (m_levels != null && m_levels.Length > 0)
        {
            for (int i = 0; i < m_levels.Length; i++)
            {
                count += m_levels[i].ComputeSize();
            }
        }

        if (m_levels == null)
            count += ComputeUpxSize();

        return count;
    }
    #endregion

    #region read / write
    internal void ReadStyle(Stream stream, int size, StyleSheetInfo context)
    {
        // Clears the earlier name and blocks first, so a size of 0 leaves an empty record.
        ResetState();
        if (size == 0) return;
        if (stream == null)
            throw new ArgumentNullException(ClipboardData.b("", 1));
        if (context == null)
            throw new ArgumentNullException(ClipboardData.b("", 1));
        if (size < 0)
            throw new StyleException(ClipboardData.b("", 19));

        byte[] grpStyles = new byte[size];
        stream.Read(grpStyles, 0, size);
        // Rewinds so the base block below is read again from the start of the record.
        stream.Position -= size; // reset position for next records

        int cbStdBase_Length = context.sii();
        // The base length must lie in 0..size, or the slices below would run past the record.
        if (cbStdBase_Length < 0 || cbStdBase_Length > size)
            throw new StyleException(ClipboardData.b("", 19));
        // The buffer is at least 12 bytes, so a shorter base block is zero-filled. A base of 10
        // gives a 12-byte buffer whose last 2 bytes are zero when WriteRange copies it into the
        // record.
        int rglwLength = Math.Max(cbStdBase_Length, 12);

        // Allocate STD header + STD fixed bytes.
        grpStyles = new byte[rglwLength];
        stream.Read(grpStyles, 0, cbStdBase_Length);
        this.WriteRange(grpStyles, 0, rglwLength);

        // Bytes left for the name and blocks. An odd base length skips one pad byte: size 40 with
        // base 11 skips 1 and leaves 28.
        int lengthHeader = size - cbStdBase_Length;
        if (cbStdBase_Length % 2 != 0)
        {
            stream.Position += 1;
            lengthHeader--;
        }

        if (lengthHeader < 0)
            throw new StyleException(ClipboardData.b("", 19));

        byte[] nameAndUpxs = new byte[lengthHeader];
        stream.Read(nameAndUpxs, 0, lengthHeader);

        int nameLength;
        // nameLength is the offset just past the name, where ReadUpxs starts.
        this.m_Name = BinaryIoHelper.ReadUnicodeStringAndEnd(nameAndUpxs, 0, out nameLength);

        ReadUpxs(nameAndUpxs, nameLength);
    }

    internal void ResetState()
    {
        pfo.pwz();
        // Clearing m_levels makes ComputeSize estimate the blocks from the current formats instead
        // of summing read blocks.
        m_levels = null;
        m_Name = null;
    }

    internal override int WriteTo(Stream stream)
    {
        long streamPos = stream.Position;

        if (reserveds != null && GetStyleType() == WordStyleType.TableStyle)
        {
            // Sets the field that SetLinkedIndex writes to 3, the value that makes ComputeUpxSize
            // and WriteUpxs emit the raw tail.
            pfo.pxb(3);
        }
        else
        {
            RecordBuffer buffer = pfo;
            buffer.pxb((ushort)(m_characterFormat != null ? 1 : 0));
        }

        // A style with this fixed name is forced to list style and gets 40 through pxd; any other
        // name stores ComputeSize through pxd.
        if (m_Name == ClipboardData.b("", 15))
        {
            SetStyleType(WordStyleType.ListStyle);
            pfo.pxd(40);
        }
        else
        {
            pfo.pxd((ushort)ComputeSize());
        }

        if (pfo.pxi() > 0)
        {
            RecordBuffer buffer = pfo;
            ushort upxCount = buffer.pxi();
            // Adds one to the count when a paragraph format exists.
            buffer.pxb((ushort)(upxCount + (ushort)(m_std != null ? 1 : 0)));
        }

        byte[] header = new byte[pfo.__n5feceb66ffc86f38d952786c()];
        base.CopyToBuffer(header, 0);
        stream.Write(header, 0, header.Length);

        // Zero-fills up to the context base length so the name lands where ReadStyle looks for it.
        if (m_context.sii() > header.Length)
        {
            int padding = m_context.sii() - header.Length;
            stream.Write(new byte[padding], 0, padding);
        }

        #region name
        byte[] name = BinaryIoHelper.EncodeUnicodeString(m_Name);
        stream.Write(name, 0, name.Length);
        #endregion

        if (pfo.pxi() > 0)
            WriteUpxs(stream);

        // Returns the total bytes written by this call, header through blocks.
        return (int)(stream.Position - streamPos);
    }
    #endregion

    #region Constructors
    internal WordStyleRecord(string name, ushort styleIndex, StyleSheetInfo context)
    {
        pfo = new RecordBuffer();
        m_Name = name;

        // Sets the field SetBaseStyleIndex writes to 4095, the same value as StySEHIDUnusedEndPos.
        pfo.pxh(4095);
        pfo.pxb(false);
        pfo.pxc(0);
        pfo.pww(styleIndex);
        SetStyleType(WordStyleType.CharacterStyle);

        // An empty character format gives WriteUpxs a block to write, since it reads
        // m_characterFormat without a null check.
        m_characterFormat = new PropertySet2();
        m_context = context;
    }

    internal WordStyleRecord(byte[] bytes, int offset, int lenght, StyleSheetInfo context)
        : base(bytes, offset, lenght)
    {
        pfo = new RecordBuffer();
        m_context = context;
    }

    internal WordStyleRecord(Stream stream, int size, StyleSheetInfo context)
    {
        pfo = new RecordBuffer();
        m_context = context;
        ReadStyle(stream, size, context);
    }
    #endregion

    #region private Methods
    private int ComputeUpxSize()
    {
        // The fixed-name style always has a 4-byte block area.
        if (m_Name == ClipboardData.b("", 15))
            return 4;

        if (GetLinkedIndex() == 3 && reserveds != null)
            return reserveds.Length;

        // 2 bytes for the character block's length prefix. A paragraph adds its own prefix plus
        // its content, rounded to even. Paragraph 5 gives 2+2+5=9, then 10; character 7 gives 17,
        // then 18, matching WriteUpxs: 2+5+1 pad+2+7+1.
        int size = 2;
        if (m_std != null)
        {
            size += 2 + m_std.ComputeSize();
            if (size % 2 != 0)
                size++;
        }

        if (m_characterFormat != null)
            size += m_characterFormat.Buffer.ComputeSize();

        if (size % 2 != 0)
            size++;

        return size;
    }

    private void ReadUpxs(byte[] data, int offset)
    {
        // The array is sized from the count before any offset check, so m_levels exists even when
        // this throws.
        m_levels = new ByteContainer[pfo.pxi()];

        if (offset < 0 || offset > data.Length)
            throw new StyleException(ClipboardData.b("", 19));

        // With linked index 3 everything after the name is copied into reserveds and the style
        // becomes a table style; no blocks are parsed.
        if (GetLinkedIndex() == 3)
        {
            reserveds = new byte[data.Length - offset];
            SetStyleType(WordStyleType.TableStyle);
            System.Buffer.BlockCopy(data, offset, reserveds, 0, data.Length - offset);
            return;
        }

        for (int i = 0; i < pfo.pxi(); i++)
        {
            // Each block begins at an even offset with a 2-byte length, and the prefix must fit
            // inside the data.
            offset = AlignToEven(offset);
            if (offset > data.Length - 2)
                throw new StyleException(ClipboardData.b("", 19));
            ushort length = BitConverter.ToUInt16(data, offset);
            offset += 2;

            // A zero-length block leaves its slot null; only the prefix is consumed.
            if (length == 0)
                continue;

            if (length > data.Length - offset)
                throw new StyleException(ClipboardData.b("", 19));

            m_levels[i] = new ByteContainer(data, offset, length);

            // A single block is the character format. With two blocks, the first is the paragraph
            // format; the second becomes the character format only when the linked index is 2.
            if (pfo.pxi() == 1 || (GetLinkedIndex() == 2 && i == 1))
                m_characterFormat = new PropertySet2(m_levels[i]);
            else if (pfo.pxi() == 2 && i == 0)
                m_std = new ParagraphRecord(m_levels[i]);

            offset += length;
            offset = AlignToEven(offset);
        }
    }

    /// <summary>
    /// Rounds up to even: 7 gives 8, and 8 stays 8.
    /// </summary>
    private int AlignToEven(int value)
    {
        if (value % 2 == 0)
            return value;
        return value + 1;
    }

    private void WriteUpxs(Stream stream)
    {
        long streamPos = stream.Position;

        // The raw tail is written as stored, with no length prefix.
        if (GetLinkedIndex() == 3 && reserveds != null)
        {
            stream.Write(reserveds, 0, reserveds.Length);
        }
        else if (m_Name == ClipboardData.b("", 19))
        {
            // Writes a 2-byte length of 2, then the style index as 2 bytes, 4 bytes in all.
            byte[] upxLength = new byte[2];
            upxLength[0] = 2;
            stream.Write(upxLength, 0, 2);
            stream.Write(BitConverter.GetBytes(GetStyleIndex()), 0, 2);
        }
        else
        {
            if (m_std != null)
            {
                // Each block is a 2-byte length followed by its content. The written count must
                // equal the declared size, and an odd size gets a zero pad byte.
                ushort paragraphSize = (ushort)m_std.ComputeSize();
                byte[] paragraphSizeBytes = BitConverter.GetBytes(paragraphSize);
                stream.Write(paragraphSizeBytes, 0, paragraphSizeBytes.Length);
                int paragraphWritten = m_std.WriteTo(stream);
                if (paragraphSize != paragraphWritten)
                    throw new StyleException(ClipboardData.b("", 19));
                if (paragraphSize % 2 != 0)
                    stream.WriteByte(0);
            }

            ushort characterSize = (ushort)m_characterFormat.Buffer.ComputeSize();
            byte[] characterSizeBytes = BitConverter.GetBytes(characterSize);
            stream.Write(characterSizeBytes, 0, characterSizeBytes.Length);
            int characterWritten = m_characterFormat.Buffer.WriteTo(stream);
            if (characterSize != characterWritten)
                throw new StyleException(ClipboardData.b("", 19));
            if (characterSize % 2 != 0)
                stream.WriteByte(0);
        }

        // Checks the bytes written against ComputeUpxSize so the size stored in the header matches
        // the stream.
        if (stream.Position - streamPos != ComputeUpxSize())
            throw new StyleException(ClipboardData.b("", 19));
    }
    #endregion
}
