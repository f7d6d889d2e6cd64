using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Spire.CompoundFile.Doc;

[CLSCompliant(false)]
internal class ParagraphRecord : BinaryIoHelper
{
    protected ushort StyleIdValue;
    protected PropertyCollection SprmList = new PropertyCollection();
    /// <summary>
    /// Only the stream constructor sets this, and it does so before calling LoadFromStream. When
    /// true, WriteRange treats the whole range as property modifiers and reads no leading style id.
    /// </summary>
    private bool isRtf;


    /// <summary>
    /// Leaves the style id at 0 and the property collection empty, so WriteTo on a fresh record
    /// writes just two zero bytes plus whatever an empty collection writes.
    /// </summary>
    internal ParagraphRecord()
    {
    }

    /*--------------------------Constructor-------------------------*/
    /// <summary>
    /// Creates Group Record from the passed data
    /// </summary>
    /// <param name="data">The data to create the record from.</param>
    internal ParagraphRecord(byte[] data)
    {
        LoadFromBytes(data);
    }
    /// <summary>
    /// Creates Group Record from the passed data
    /// </summary>
    /// <param name="data">data source</param>
    /// <param name="offset">offset to start reading from</param>
    internal ParagraphRecord(byte[] data, int offset)
    {
        LoadFromBytesAt(data, offset);
    }

    /// <summary>
    /// Creates Group Record from the passed data
    /// </summary>
    /// <param name="data">data source</param>
    /// <param name="offset">offset to start reading from</param>
    /// <param name="size">(Max) Size of PropertyModifiers array.</param>
    internal ParagraphRecord(byte[] data, int offset, int size)
    {
        SprmList = new PropertyCollection();
        WriteRange(data, offset, size);
    }

	/// <summary>
    /// Creates Group Record from the passed inputstream
	/// </summary>
	/// <param name="stream">data source</param>
	/// <param name="offset">offset to start reading from</param>
	/// <param name="isRTF">boolean whether it is for RTF.</param>
	internal ParagraphRecord(Stream stream, int offset, bool isRTF)
	{
		// Assigned before LoadFromStream so that anything the load reaches already sees the RTF
		// flag.
		isRtf = isRTF;
		LoadFromStream(stream, offset);
	}

	/// <summary>
	/// Creates  Record from the passed PAP
	/// </summary>
	/// <param name="pap">PAP to create the record from</param>
	internal ParagraphRecord(ByteContainer pap)
	{
        SprmList = new PropertyCollection();
		byte[] _papx = pap.ToByteArray();
		WriteRange(_papx, 0, _papx.Length);
	}

	/// <summary>
	/// Creates the grop record data from the byte data
	/// </summary>
	/// <param name="data">The data to be read from</param>
	/// <param name="offset">Where to start reading from.</param>
	/// <param name="size">How many bytes to read?</param>
    internal override void WriteRange(byte[] data, int offset, int size)
    {
        if (data == null)
            throw new ArgumentNullException(ClipboardData.b("", 7));

        // An offset equal to data.Length passes this check but is then rejected by the size and
        // bounds checks, because size must be at least 2.
        if (offset < 0 || offset > data.Length)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 7));

        // The two-byte minimum applies even in RTF mode, where no style id is consumed.
        if (size < 2)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 7));

        if (offset + size > data.Length)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 7));

        // Example: with offset 4 and size 10, bytes 4 and 5 become the style id and bytes 6 to 13
        // (8 bytes) go to the property collection. In RTF mode all 10 bytes go to the collection.
        if (!isRtf)
        {
            StyleIdValue = BitConverter.ToUInt16(data, offset);
            offset += 2;
            size -= 2;
        }

        SprmList.WriteRange(data, offset, size);
    }

	/// <summary>
	/// Converts data members to byte array useful while saving.
	/// </summary>
	/// <param name="dataStream">The target stream to add to.</param>
	/// <returns>returns the total bytes.</returns>
    internal override int WriteTo(Stream dataStream)
    {
		int bytes;

		// The style id is always written first, whatever the isRtf flag, so the output always has
		// the two-byte prefix that non-RTF parsing expects.
		bytes = 2;
		dataStream.Write(BitConverter.GetBytes(StyleIdValue), 0, 2);

		// The Sprms setter accepts null, so a record can be written with only its style id.
		if (SprmList != null)
		{
			bytes += SprmList.WriteTo(dataStream);
		}

		return bytes;
	}

	/// <summary>
	/// Writes only the property modifiers.
	/// </summary>
	/// <param name="dataStream">Stream to save to.</param>
	/// <returns>returns the total bytes.</returns>
	internal int WriteSprms(Stream dataStream)
	{
        // Same as WriteTo without the two style id bytes. It returns 0 when there is no
        // collection.
        int bytes = 0;
        if (SprmList != null)
        {
            bytes += SprmList.WriteTo(dataStream);
        }
		return bytes;
	}

	/// <summary>
	/// Gets/Sets the stIstd, a identifier for this PAP.
	/// </summary>
	internal ushort StyleId
    {
        get
        {
            return StyleIdValue;
        }

        set
        {
            StyleIdValue = value;
        }
    }

    /// <summary>
    /// Gets/Sets the property modifiers.
    /// </summary>
    internal PropertyCollection Sprms
    {
        get
        {
            return SprmList;
        }

        set
        {
            SprmList = value;
        }
    }

    /// <summary>
    /// Gets the number of property modifiers.
    /// </summary>
    internal int SprmCount
    {
        get
        {
            return SprmList.Count;
        }
    }

    /// <summary>
    /// Gets the size of the sprm.
    /// </summary>
    internal override int ComputeSize()
    {
        // Matches the layout WriteTo produces: two bytes of style id followed by the collection's
        // bytes.
        return 2 + SprmList.ComputeSize();
    }

	internal ushort ListOverrideId
    {
        get
        {
            // A record without this entry reports 0.
            return SprmList.GetUShortOrDefault(17920, 0);
        }
    }

    internal void SetListOverrideId(ushort value)
    {
        // The comparison uses the getter's default of 0, so setting 0 on a record that lacks the
        // entry adds nothing to the collection.
        if (ListOverrideId != value)
        {
            SprmList.__n5feceb66ffc86f38d952786c(17920, value);
        }
    }

    /// <summary>
    /// Gets the Alignment.
    /// </summary>
    internal WelriTec.Core.Biff_Records.ParagraphJustify Justification
    {
        get
        {
            // The stored byte is cast straight to the enum. An absent entry gives the enum member
            // whose value is 0.
            return (WelriTec.Core.Biff_Records.ParagraphJustify)SprmList.GetByteOrDefault(9219, 0);
        }
    }

    /// <summary>
    /// Sets the Alignment.
    /// </summary>
    internal void SetJustification(WelriTec.Core.Biff_Records.ParagraphJustify value)
    {
        SprmList.__n5feceb66ffc86f38d952786c(9219, (byte)value);
    }

    internal bool KeepLinesTogether
    {
        get
        {
            return SprmList.GetBoolOrDefault(9221, false);
        }
    }

    internal void SetKeepLinesTogether(bool value)
    {
        SprmList.__n5feceb66ffc86f38d952786c(9221, value);
    }

    internal bool PageBreakBefore
    {
        get
        {
            return SprmList.GetBoolOrDefault(9222, false);
        }

        set
        {
            SprmList.__n5feceb66ffc86f38d952786c(9222, value);
        }
    }


    /// <summary>
    /// Reads the same entry (9222) as PageBreakBefore, so a change through either member is seen by
    /// both.
    /// </summary>
    internal bool PageBreakBeforeFlag
    {
        get
        {
            return SprmList.GetBoolOrDefault(9222, false);
        }
    }

    internal void SetPageBreakBeforeFlag(bool value)
    {
        SprmList.__n5feceb66ffc86f38d952786c(9222, value);
    }
}

[CLSCompliant(false)]
internal class ParagraphSprmRecord : ParagraphRecord
{
    /// <summary>
    /// Gets the size of the record including the count byte and the padding byte.
    /// </summary>
    internal override int ComputeSize()
    {
        // Example: a 6-byte collection is even, giving 2 + 2 + 6 = 10 (padding byte, count byte,
        // style id, collection). A 5-byte collection gives 1 + 2 + 5 = 8 (count byte, style id,
        // collection).
        return (IsSizeEven ? 2 : 1) + 2 + SprmList.ComputeSize();
    }

    protected bool IsSizeEven
    {
        get
        {
            // Recomputed from the collection on each call, so it follows later changes to the
            // modifiers.
            return SprmList.ComputeSize() % 2 == 0;
        }
    }

    internal ParagraphSprmRecord()
    {
    }

    /// <summary>
    /// The collection is shared by reference, not copied, so edits through either record affect
    /// both.
    /// </summary>
    internal ParagraphSprmRecord(ParagraphRecord record)
    {
        StyleIdValue = record.StyleId;
        SprmList = record.Sprms;
    }

    internal ParagraphSprmRecord(byte[] data, int offset) : base(data, offset)
    {
    }

    /// <summary>
    /// Reads a count byte. A zero is taken as a padding byte and the next byte is used as the
    /// count. The count gives the number of two-byte units that hold the style id and the
    /// modifiers. Example: bytes 00 03 give count 3, that is 6 bytes: a 2-byte style id followed by
    /// 4 bytes of modifiers.
    /// </summary>
    internal int ParseFromBytes(byte[] data, int offset)
    {
        if (data == null)
            throw new ArgumentNullException(ClipboardData.b("", 12));

        int length = data.Length;

        if (offset < 0 || offset >= length)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 12));

        byte count = data[offset];
        offset++;

        if (count == 0)
        {
            if (offset >= length)
                throw new ArgumentOutOfRangeException(ClipboardData.b("", 12));

            count = data[offset++];
        }

        // The size covers the style id and the modifiers together. The count byte and padding byte
        // are not included.
        int size = count * 2;

        if (offset + size > length)
            throw new ArgumentOutOfRangeException(ClipboardData.b("", 12));

        StyleIdValue = BitConverter.ToUInt16(data, offset);
        offset += 2;
        size -= 2;
        SprmList.WriteRange(data, offset, size);
        // The returned offset points just past the style id, not past the end of the record.
        return offset;
    }

    internal override int CopyToBuffer(byte[] data, int offset)
    {
        int start = offset;
        // The size here is the style id plus the modifiers. The leading padding or count bytes are
        // excluded.
        int size = ComputeSize() - (IsSizeEven ? 2 : 1);

        // The padding zero goes before the count byte, which is the case ParseFromBytes detects by
        // reading a zero count.
        if (IsSizeEven)
        {
            data[offset++] = 0;
        }

        // Rounds up to whole two-byte units. Example: 5 bytes of modifiers give a size of 7 and a
        // count of 4. 6 bytes give a size of 8 and a count of 4, with a padding byte in front.
        byte count = (byte)((size + 1) / 2);
        data[offset++] = count;
        BitConverter.GetBytes(StyleIdValue).CopyTo(data, offset);
        offset += 2;
        offset += SprmList.CopyToBuffer(data, offset);
        return offset - start;
    }

    /// <summary>
    /// Writes the same layout as CopyToBuffer through the writer. BinaryWriter writes the style id
    /// as two little-endian bytes.
    /// </summary>
    internal void WriteRecord(BinaryWriter writer, Stream stream)
    {
        int size = ComputeSize() - (IsSizeEven ? 2 : 1);

        if (IsSizeEven)
        {
            writer.Write((byte)0);
        }

        byte count = (byte)((size + 1) / 2);
        writer.Write(count);
        writer.Write(StyleIdValue);

        if (SprmList != null)
        {
            SprmList.Save(writer, stream);
        }
    }
}

internal class ListLevel2 : BinaryIoHelper
{
	internal int StartAt;
	internal WelriTec.Documents.ListPatternType NumberFormat;
	internal WelriTec.Documents.ListNumberAlignment Alignment;
	internal bool IsLegalNumbering;
	internal bool SuppressRestart;
	internal bool IsNumberBold;
	internal bool IsNumberItalic;
	internal bool IsNumberHidden;
	internal bool IsNumberAligned;

	//LVLF data
	internal byte[] ReservedBytes;
	internal WelriTec.Documents.FollowCharacterType FollowCharacter;
    internal int LeftIndent;
	internal int FirstLineIndent;
    internal int TabPosition;
	internal BookmarkRef CharacterProps;
	internal ParagraphProperties2 ParagraphProps;
	internal string ListName;

	internal ListLevel2()
	{
		// Allocates zeroed reserved bytes so that WriteToStream can write them. CharacterProps and
		// ParagraphProps stay null, so they must be assigned before writing.
		ReservedBytes = new byte[9];
	}

	internal ListLevel2(Stream stream)
	{
		ReadFromStream(stream);
	}

	internal void WriteToStream(Stream stream)
	{
		long oldPos = stream.Position;

		BinaryIoHelper.WriteInt32(stream, StartAt);
        stream.WriteByte((byte)NumberFormat);

		// Bits 0 and 1 hold the alignment and bits 2 to 7 hold the flags. The alignment is not
		// masked, so it must be below 4 to leave the flag bits untouched.
		int _proper_byte = 0;
		_proper_byte |= (byte)(Alignment);
		_proper_byte |= (IsLegalNumbering ? 1 : 0) << 2;
		_proper_byte |= (SuppressRestart ? 1 : 0) << 3;
		_proper_byte |= (IsNumberBold ? 1 : 0) << 4;
		_proper_byte |= (IsNumberItalic ? 1 : 0) << 5;
		_proper_byte |= (IsNumberHidden ? 1 : 0) << 6;
		_proper_byte |= (IsNumberAligned ? 1 : 0) << 7;
		stream.WriteByte((byte)_proper_byte);

		stream.Write(ReservedBytes, 0, ReservedBytes.Length);
		
		stream.WriteByte((byte)FollowCharacter);

		BinaryIoHelper.WriteInt32(stream, LeftIndent);
		BinaryIoHelper.WriteInt32(stream, FirstLineIndent);

		// The two size bytes come character size first, then paragraph size. The blocks themselves
		// are then written in the opposite order, paragraph first, and ReadFromStream mirrors
		// this.
		stream.WriteByte((byte)(CharacterProps.eel().ComputeSize()));
		stream.WriteByte((byte)(ParagraphProps.Sprms.ComputeSize()));

		// The tab position is cut to 16 bits.
		BinaryIoHelper.WriteUInt16(stream, (ushort)TabPosition);

		ParagraphProps.Sprms.WriteTo(stream);
		CharacterProps.eel().WriteTo(stream);

        BinaryIoHelper.WriteUnicodeString(stream, ListName);
	}

	private void ReadFromStream(Stream stream)
	{
		long _start = stream.Position;
		ReservedBytes = new byte[9];

		// The unsigned value is cast to int, so values above int.MaxValue come back negative with
		// the same bit pattern.
		StartAt = (int)BinaryIoHelper.ReadUInt32(stream);
		NumberFormat = (WelriTec.Documents.ListPatternType)stream.ReadByte();

		int _proper_byte = stream.ReadByte();

		// Decodes the bits in the same order WriteToStream packs them.
		Alignment = (WelriTec.Documents.ListNumberAlignment)(byte)((_proper_byte) & 3);
		IsLegalNumbering = ((_proper_byte & 4) == 0) ? false : true;
		SuppressRestart = ((_proper_byte & 8) == 0) ? false : true;
		IsNumberBold = ((_proper_byte & 16) == 0) ? false : true;
		IsNumberItalic = ((_proper_byte & 32) == 0) ? false : true;
		IsNumberHidden = ((_proper_byte & 64) == 0) ? false : true;
		IsNumberAligned = ((_proper_byte & 128) == 0) ? false : true;

		ReservedBytes = this.ReadBytes(stream, 9);

		FollowCharacter = (WelriTec.Documents.FollowCharacterType)stream.ReadByte();
		
		LeftIndent = (int)BinaryIoHelper.ReadUInt32(stream);
	    FirstLineIndent = (int)BinaryIoHelper.ReadUInt32(stream);

		// The first byte is the character block size and the second is the paragraph block size,
		// in the order WriteToStream writes them.
		int _one_was, _two_was;
		_one_was = stream.ReadByte();
		_two_was = stream.ReadByte();
		TabPosition = BinaryIoHelper.ReadUInt16(stream);

		CharacterProps = new BookmarkRef(null);
		ParagraphProps = new ParagraphProperties2();

		// The paragraph block is read first because it comes first in the stream, even though its
		// size byte came second.
		ReadSprms(_two_was, stream, false);
		ReadSprms(_one_was, stream, true);
	  			
		ListName = BinaryIoHelper.ReadUnicodeString(stream);
	}

	/// <summary>
	/// Despite the parameter name, true fills the character collection and false fills the
	/// paragraph collection.
	/// </summary>
	private void ReadSprms(int size, Stream stream, bool is_pap)
	{
		PropertyCollection _modifierArray;
		int _start = 0;

		// A zero size reads nothing from the stream and leaves the chosen collection empty.
		if (size != 0)
		{
            if (is_pap)
                _modifierArray = CharacterProps.eel();
            else
                _modifierArray = ParagraphProps.Sprms;

			byte[] sprm = new byte[size];
			stream.Read(sprm, 0, size);

            // Parsing continues while at least two bytes remain, so a single trailing byte is left
            // unparsed. Each ReadFromBuffer returns the offset where the next modifier starts.
            while (size - _start > 1)
            {
                WordSprm _propMod = new WordSprm();
                try
                {
                    _start = _propMod.ReadFromBuffer(sprm, _start);
                }
                catch
                {
                    // On a parse failure the offset jumps to the end, which stops the loop. The
                    // modifier that failed is still added below.
                    _start = size;
                }

                _modifierArray.Add(_propMod);
            }
		}
	}
}
