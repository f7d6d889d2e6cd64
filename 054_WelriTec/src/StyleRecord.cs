/*
 * Reads and writes one style record of a binary style sheet: header fields reached through pgd,
 * then a Unicode name, then a run of length-prefixed property blocks (UPX). Read, which the stream
 * constructor calls, parses the header and name, then hands the rest to ParseUpx. ParseUpx turns
 * the blocks into character properties, paragraph properties or, when the count is 3, one raw
 * table block. pgs writes the record back by setting the count and size fields, then writing the
 * padded header, the name and WriteUpx's blocks. The size method, UpxSize and WriteUpx must agree
 * on byte counts, and WriteUpx throws StyleException when they don't.
 */
using System;
using System.Text;
using System.IO;

using WelriTec.Core.Biff_Records;

[CLSCompliant(false)]
internal partial class StyleRecord : BinaryHelper
{
    #region Fields
    private const int StiOffset = 0;
    private const int StiMask = 4095;
    private const int ScratchBit = 12;
    private const int InvalidHeightBit = 13;
    private const int HasUpeBit = 14;
    private const int MassCopyBit = 15;
    private const int StyleKindMask = 15;
    private const int StyleKindOffset = 0x0000;
    private const int BaseStyleMask = 0xFFF0;
    private const int BaseStyleOffset = 0x0004;
    private const int UpxCountMask = 0x000F;
    private const int UpxCountOffset = 0x0000;
    private const int NextStyleMask = 0xFFF0;
    private const int NextStyleOffset = 0x0004;
    private const int AutoRedefineBit = 0x0000;
    private const int HiddenBit = 0x0001;

    private string name;
    private ByteBuffer[] upxBuffers;
    private SprmCollection2 characterProperties;
    private FormatSource paragraphProperties;
    private byte[] extraData1;
    private byte[] extraData2;
    private byte[] extraData3;
    private byte[] extraData4;
    private byte[] rawUpx;
    /// <summary>
    /// Gives the minimum header length through six(). The size method and pgs pad the header up to
    /// it, and the stream constructor passes the same object to Read.
    /// </summary>
    private BufferContext context;
    #endregion

    #region Properties
    internal byte[] RawUpx()
    {
        return rawUpx;
    }

    internal void RawUpx(byte[] value)
    {
        this.rawUpx = value;
    }

    internal ushort StyleId()
    {
        return this.pgd.pxk();
    }

    internal void StyleId(ushort value)
    {
        this.pgd.pxl(value);
    }

    internal bool IsScratch()
    {
        return this.pgd.pxm();
    }

    internal void IsScratch(bool value)
    {
        this.pgd.pxl(value);
    }

    internal bool IsInvalidHeight()
    {
        return this.pgd.pxn();
    }

    internal void IsInvalidHeight(bool value)
    {
        this.pgd.pxo(value);
    }

    internal bool HasUpe()
    {
        return this.pgd.pxp();
    }

    internal void HasUpe(bool value)
    {
        this.pgd.pxq(value);
    }

    internal bool IsMassCopy()
    {
        return this.pgd.pxr();
    }

    internal void IsMassCopy(bool value)
    {
        this.pgd.pxs(value);
    }

    internal WordStyleType StyleType()
    {
        return (WordStyleType)this.pgd.pxt();
    }

    /// <summary>
    /// Switching to ParagraphStyle always installs a new, empty FormatSource, even if the style
    /// already was a paragraph style. Switching from ParagraphStyle to any other type drops the
    /// paragraph properties. Other changes leave them as they are.
    /// </summary>
    internal void StyleType(WordStyleType value)
    {
        if (value == WordStyleType.ParagraphStyle)
        {
            this.paragraphProperties = new FormatSource();
        }
        else if (this.StyleType() == WordStyleType.ParagraphStyle)
        {
            this.paragraphProperties = null;
        }
        this.pgd.pxu((ushort)value);
    }

    internal ushort BaseStyleIndex()
    {
        return this.pgd.pxv();
    }

    internal void BaseStyleIndex(ushort value)
    {
        this.pgd.pxw(value);
    }

    internal ushort UpxEndOffset()
    {
        return this.pgd.pxq();
    }

    internal void UpxEndOffset(ushort value)
    {
        this.pgd.pxs(value);
    }

    internal ushort UpxCount()
    {
        return this.pgd.pxx();
    }

    internal void UpxCount(ushort value)
    {
        this.pgd.pxq(value);
    }

    internal ushort NextStyleIndex()
    {
        return this.pgd.pxs();
    }

    internal void NextStyleIndex(ushort value)
    {
        this.pgd.pxr(value);
    }

    internal bool IsAutoRedefine()
    {
        return this.pgd.pxy();
    }

    internal void IsAutoRedefine(bool value)
    {
        this.pgd.pxv(value);
    }

    internal bool IsHidden()
    {
        return this.pgd.pxw();
    }

    internal void IsHidden(bool value)
    {
        this.pgd.pxr(value);
    }

    internal string Name()
    {
        return this.name;
    }

    internal void Name(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        else if (value.Length == 0)
        {
            throw new ArgumentException("value");
        }
        this.name = value;
    }

    internal ByteBuffer[] UpxBuffers()
    {
        return this.upxBuffers;
    }

    internal SprmCollection2 CharacterProperties()
    {
        return this.characterProperties;
    }

    internal void CharacterProperties(SprmCollection2 value)
    {
        this.characterProperties = value;
    }

    internal FormatSource ParagraphProperties()
    {
        return this.paragraphProperties;
    }

    internal void ParagraphProperties(FormatSource value)
    {
        this.paragraphProperties = value;
    }

    protected override BinaryHelper2 __n9400f1b21cb527d7fa3d3eab()
    {
        return this.pgd;
    }

    /// <summary>
    /// Rounds the larger of the context header size and the pgd header size up to even, then adds
    /// the name's UTF-16 bytes, 4 fixed bytes and the block bytes. For example, a 10-byte header
    /// and the name "Heading" give 10 + 14 + 4 = 28, plus the blocks.
    /// </summary>
    internal override int __n7902699be42c8a8e46fbbb45()
    {
        int size = Math.Max(this.context.six(), this.pgd.__n5feceb66ffc86f38d952786c());
        if (size % 2 != 0)
        {
            size++;
        }
        if (this.name != null)
        {
            size += Encoding.Unicode.GetByteCount(this.name);
        }
        size += 4;
        // Raw table blocks count at their stored length and skip both branches below.
        if (this.rawUpx != null && this.UpxCount() == 3)
        {
            size += this.rawUpx.Length;
            return size;
        }
        // Records parsed from a stream sum their stored buffers. Records built in code have none
        // and use UpxSize instead.
        if (this.upxBuffers != null)
        {
            for (int i = 0; i < this.upxBuffers.Length; i++)
            {
                size += this.upxBuffers[i].__n7902699be42c8a8e46fbbb45();
            }
        }
        else
        {
            size += this.UpxSize();
        }
        return size;
    }

    internal byte[] ExtraData1()
    {
        return this.extraData1;
    }

    internal byte[] ExtraData2()
    {
        return this.extraData2;
    }

    internal byte[] ExtraData3()
    {
        return this.extraData3;
    }

    internal byte[] ExtraData4()
    {
        return this.extraData4;
    }

    internal ushort LinkedStyleIndex()
    {
        return this.pgd.pxz();
    }

    internal void LinkedStyleIndex(ushort value)
    {
        this.pgd.pxv(value);
    }

    internal bool IsLocked()
    {
        return this.pgd.pxu();
    }

    internal void IsLocked(bool value)
    {
        this.pgd.pxw(value);
    }

    internal bool IsPersonal()
    {
        return this.pgd.pyb();
    }

    internal void IsPersonal(bool value)
    {
        this.pgd.pxz(value);
    }

    internal bool IsSemiHidden()
    {
        return this.pgd.pya();
    }

    internal void IsSemiHidden(bool value)
    {
        this.pgd.pxu(value);
    }

    /// <summary>
    /// A length of 0 only clears the record. Otherwise the stream must hold at least length bytes
    /// past its position, and the header size from the context must fit inside length.
    /// </summary>
    internal void Read(Stream stream, int length, BufferContext context)
    {
        this.Clear();
        if (length != 0)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (context == null)
            {
                throw new ArgumentNullException("drawingGroup");
            }
            if (length < 0 || length > stream.Length - stream.Position)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            byte[] header = new byte[length];
            // Reads the full record and then rewinds, so the stream is back at the record start
            // for the header read below.
            stream.Read(header, 0, length);
            stream.Position -= length;
            int headerSize = context.six();
            if (headerSize < 0 || headerSize > length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            // The buffer is at least 12 bytes, but only headerSize bytes come from the stream. A
            // shorter header is therefore zero-extended before dvw parses it.
            int bufferSize = Math.Max(headerSize, 12);
            header = new byte[bufferSize];
            stream.Read(header, 0, headerSize);
            this.dvw(header, 0, bufferSize);
            int remaining = length - headerSize;
            // An odd-sized header is followed by one pad byte, which is skipped and subtracted
            // from what remains.
            if (headerSize % 2 != 0)
            {
                stream.Position += 1L;
                remaining--;
            }
            if (remaining < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            byte[] data = new byte[remaining];
            stream.Read(data, 0, remaining);
            int offset;
            // The name is parsed from the start of the remaining bytes, and offset comes back
            // pointing just past it, where the UPX blocks begin.
            this.name = BinaryHelper.dvw(data, 0, out offset);
            this.ParseUpx(data, offset);
        }
    }

    /// <summary>
    /// Resets the pgd fields, the parsed buffers and the name; rawUpx and both property objects are
    /// kept.
    /// </summary>
    internal void Clear()
    {
        this.pgd.pxo();
        this.upxBuffers = null;
        this.name = null;
    }

    internal override int pgs(Stream stream)
    {
        long position = stream.Position;
        // The count has to be set before the size is computed below, because the size method
        // checks for count 3 to use the raw table block length.
        if (this.rawUpx != null && this.StyleType() == WordStyleType.TableStyle)
        {
            this.pgd.pxq((ushort)3);
        }
        else
        {
            StyleSheetData data = this.pgd;
            data.pxq((ushort)((this.characterProperties != null) ? 1 : 0));
        }
        // This entry gets list style type and a fixed size of 40 instead of the computed size. If
        // it was a paragraph style, the StyleType call also drops its paragraph properties, so the
        // count step below adds nothing for them.
        if (this.name == "Document Map")
        {
            this.StyleType(WordStyleType.ListStyle);
            this.pgd.pxs((ushort)40);
        }
        else
        {
            this.pgd.pxs((ushort)this.__n7902699be42c8a8e46fbbb45());
        }
        // Paragraph properties add one block to a nonzero count. For example, a paragraph style
        // with character properties goes from 1 to 2, the two-block layout ParseUpx reads as
        // paragraph then character.
        if (this.pgd.pxx() > 0)
        {
            StyleSheetData data = this.pgd;
            ushort count = data.pxx();
            data.pxq((ushort)(count + ((this.paragraphProperties != null) ? 1 : 0)));
        }
        byte[] header = new byte[this.pgd.__n5feceb66ffc86f38d952786c()];
        base.dvw(header, 0);
        stream.Write(header, 0, header.Length);
        // Zero bytes fill the header up to the context header size, matching the larger of the two
        // sizes that the size method uses.
        if (this.context.six() > header.Length)
        {
            int padding = this.context.six() - header.Length;
            stream.Write(new byte[padding], 0, padding);
        }
        byte[] nameBytes = BinaryHelper.dvw(this.name);
        stream.Write(nameBytes, 0, nameBytes.Length);
        // A count of 0 writes no blocks, so the record ends after the name.
        if (this.pgd.pxx() > 0)
        {
            this.WriteUpx(stream);
        }
        // Returns the bytes written by this call, measured from the stream position at entry.
        return (int)(stream.Position - position);
    }

    /// <summary>
    /// Builds a character style with an empty property collection, so pgs has character properties
    /// to write. The name is stored without the null and empty checks that the Name setter applies.
    /// </summary>
    internal StyleRecord(string name, ushort styleId, BufferContext context)
    {
        pgd = new StyleSheetData();

        this.name = name;
        this.pgd.pxw(4095);
        this.pgd.pxq(false);
        this.pgd.pxr(0);
        this.pgd.pxl(styleId);
        this.StyleType(WordStyleType.CharacterStyle);
        this.characterProperties = new SprmCollection2();
        this.context = context;
    }

    /// <summary>
    /// Only the base type receives the bytes. The name, blocks and properties stay unset until Read
    /// runs.
    /// </summary>
    internal StyleRecord(byte[] data, int offset, int length, BufferContext context) : base(data, offset, length)
    {
        pgd = new StyleSheetData();

        this.context = context;
    }

    internal StyleRecord(Stream stream, int length, BufferContext context)
    {
        pgd = new StyleSheetData();

        this.context = context;
        this.Read(stream, length, context);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Must equal what WriteUpx writes. Otherwise it starts with 2 bytes for the character length
    /// prefix, adds the paragraph prefix and bytes padded to even, then the character bytes, and
    /// pads the total to even. For example, 5 paragraph bytes and 7 character bytes give 2 + 2 + 5
    /// = 9, padded to 10, then 17, padded to 18.
    /// </summary>
    private int UpxSize()
    {
        if (this.name == "Document Map")
        {
            return 4;
        }
        if (this.UpxCount() == 3 && this.rawUpx != null)
        {
            return this.rawUpx.Length;
        }
        int size = 2;
        if (this.paragraphProperties != null)
        {
            size += 2 + this.paragraphProperties.__n7902699be42c8a8e46fbbb45();
            if (size % 2 != 0)
            {
                size++;
            }
        }
        if (this.characterProperties != null)
        {
            size += this.characterProperties.Sprms.__n7902699be42c8a8e46fbbb45();
        }
        if (size % 2 != 0)
        {
            size++;
        }
        return size;
    }

    /// <summary>
    /// One slot is allocated per counted block. Slots whose length prefix is 0 stay null.
    /// </summary>
    private void ParseUpx(byte[] data, int offset)
    {
        if (offset < 0 || offset > data.Length)
        {
            throw new ArgumentOutOfRangeException("offset");
        }
        this.upxBuffers = new ByteBuffer[(int)this.pgd.pxx()];
        // Count 3 copies everything after the name as one raw block and marks the style as a table
        // style, which also drops paragraph properties if the style was a paragraph style.
        if (this.UpxCount() == 3)
        {
            int len = data.Length - offset;
            this.rawUpx = new byte[len];
            this.StyleType(WordStyleType.TableStyle);
            Buffer.BlockCopy(data, offset, this.rawUpx, 0, len);
            return;
        }
        for (int i = 0; i < (int)this.pgd.pxx(); i++)
        {
            // Each length prefix starts on an even offset, and two bytes must remain to read it.
            // For example, a name ending at offset 5 puts the prefix at 6 and the data at 8.
            offset = this.AlignToEven(offset);
            if (offset > data.Length - 2)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            ushort length = BitConverter.ToUInt16(data, offset);
            offset += 2;
            if ((int)length > data.Length - offset)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            // A zero-length block neither fills its slot nor advances past anything beyond its
            // prefix.
            if (length != 0)
            {
                this.upxBuffers[i] = new ByteBuffer(data, offset, (int)length);
                // One block is character properties. With two blocks, the first is paragraph
                // properties and the second is character properties. Any other count keeps the
                // buffers without interpreting them.
                if (this.pgd.pxx() == 1)
                {
                    this.characterProperties = new SprmCollection2(this.upxBuffers[i]);
                }
                else if (this.UpxCount() == 2)
                {
                    if (i == 0)
                    {
                        this.paragraphProperties = new FormatSource(this.upxBuffers[i]);
                    }
                    else if (i == 1)
                    {
                        this.characterProperties = new SprmCollection2(this.upxBuffers[i]);
                    }
                }
                offset += (int)length;
                offset = this.AlignToEven(offset);
            }
        }
    }

    /// <summary>
    /// Rounds an odd offset up by one, so 7 becomes 8 while 8 stays 8.
    /// </summary>
    private int AlignToEven(int offset)
    {
        if (offset % 2 == 0)
        {
            return offset;
        }
        return ++offset;
    }

    /// <summary>
    /// Writes one of three layouts: the raw table block, the fixed Document Map block, or paragraph
    /// and character blocks. Each paragraph or character block has a length prefix and is padded to
    /// even.
    /// </summary>
    private void WriteUpx(Stream stream)
    {
        long position = stream.Position;
        if (this.UpxCount() == 3 && this.rawUpx != null)
        {
            stream.Write(this.rawUpx, 0, this.rawUpx.Length);
        }
        else if (this.name == "Document Map")
        {
            // This block is a length prefix of 2 followed by the two-byte style id, giving the 4
            // bytes UpxSize reports for this name.
            stream.Write(new byte[]
            {
                2,
                0
            }, 0, 2);
            stream.Write(BitConverter.GetBytes(this.StyleId()), 0, 2);
        }
        else
        {
            // The length prefix is written before the block, and the bytes the block writes must
            // match it exactly, or StyleException is thrown.
            if (this.paragraphProperties != null)
            {
                ushort paragraphSize = (ushort)this.paragraphProperties.__n7902699be42c8a8e46fbbb45();
                byte[] sizeBytes = BitConverter.GetBytes(paragraphSize);
                stream.Write(sizeBytes, 0, sizeBytes.Length);
                int written = this.paragraphProperties.__n4b227777d4dd1fc61c6f884f(stream);
                if (written != (int)paragraphSize)
                {
                    throw new StyleException("Document Map");
                }
                if (paragraphSize % 2 != 0)
                {
                    stream.WriteByte(0);
                }
            }
            // Character properties must be set on this path, because they are written without a
            // null check, even for a record that has only paragraph properties.
            ushort characterSize = (ushort)this.characterProperties.Sprms.__n7902699be42c8a8e46fbbb45();
            byte[] characterSizeBytes = BitConverter.GetBytes(characterSize);
            stream.Write(characterSizeBytes, 0, characterSizeBytes.Length);
            int characterWritten = this.characterProperties.Sprms.__n4b227777d4dd1fc61c6f884f(stream);
            if (characterWritten != (int)characterSize)
            {
                throw new StyleException("Document Map");
            }
            if (characterSize % 2 != 0)
            {
                stream.WriteByte(0);
            }
        }
        // The total written, prefixes and padding included, must equal UpxSize. Otherwise the size
        // already stored by pgs would not match the record.
        if (stream.Position - position != (long)this.UpxSize())
        {
            throw new StyleException("Document Map");
        }
    }
    #endregion
}
