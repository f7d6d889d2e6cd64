/*
 * Reads one fixed-layout binary record into fields and writes it back in the same order and
 * widths. Read and Write walk the same blocks: a header, three 16-bit counts that each precede a
 * block, a run of 186 value slots, and then up to four more blocks. Which of those last blocks
 * appear depends on FormatVersion, taken from the header. Write depends on state left by Read: the
 * private byte arrays get values only there, and FormatVersion decides the layout. Between the two
 * calls, IsPreloaded edits one flag bit and AdvanceTimers shifts a fixed set of value slots that
 * lie past a threshold.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal class TimingRecord : RecordBase
{
	/// <summary>
	/// First value taken from the stream. Nothing in this class checks it, so whatever was read is
	/// written back unchanged.
	/// </summary>
	public int HeaderTag;

	/// <summary>
	/// Decides which optional groups Read consumes and Write emits: 217 adds the 30 extra slots,
	/// 257 the 56 tail slots, 268 the 56 extended slots and 274 the 152-byte reserved block.
	/// Changing it between Read and Write changes the written layout but not what was read.
	/// </summary>
	public int FormatVersion;

	/// <summary>
	/// Private and only round-tripped, so WriteHeader can emit the exact value ReadHeader consumed
	/// in this position.
	/// </summary>
	private int HeaderReserved;

	public int HeaderCount;

	public int HeaderOffset;

	/// <summary>
	/// Whole 16-bit flag word from the header. IsPreloaded reads and edits only bit 0x200 (512),
	/// and WriteHeader writes back whatever value the field holds at that moment.
	/// </summary>
	private int Flags;

	public int HeaderSize;

	public int HeaderExtra;

	private byte HeaderByte1;

	private byte HeaderByte2;

	/// <summary>
	/// Holds the 12 bytes that close the header. It stays null until ReadHeader runs, and
	/// WriteHeader passes it straight to BinaryWriter.Write, which throws ArgumentNullException for
	/// a null array.
	/// </summary>
	private byte[] HeaderPadding;

	/// <summary>
	/// Read just before the payload block but not consulted by ReadPayload, which always takes 26
	/// bytes plus one 16-bit value. Editing it changes only the count that gets written, not the
	/// size of the block.
	/// </summary>
	public int PayloadCount;

	/// <summary>
	/// Opaque 26-byte run kept as read so WritePayload can reproduce it. If the stream ends early,
	/// BinaryReader.ReadBytes returns a shorter array, and the rewritten record is shorter by the
	/// same amount.
	/// </summary>
	private byte[] PayloadBytes;

	private int PayloadTail;

	/// <summary>
	/// Like PayloadCount, this is written back as stored and never sizes the index block, which
	/// ReadIndex always reads with one fixed shape.
	/// </summary>
	public int IndexCount;

	/// <summary>
	/// Read through the 32-bit unsigned helper into a long, so every 32-bit unsigned value fits and
	/// stays non-negative.
	/// </summary>
	public long IndexBase;

	private byte[] IndexReserved;

	public int IndexSize;

	public int IndexEntry1;

	public int IndexEntry2;

	public int IndexEntry3;

	public int IndexEntry4;

	public int IndexEntry5;

	public int IndexEntry6;

	public int IndexEntry7;

	private byte[] IndexPadding;

	/// <summary>
	/// Third count, read directly before the value slots. ReadValueSlots takes 186 slots whatever
	/// this holds.
	/// </summary>
	public int TertiaryCount;

	/// <summary>
	/// Start of the 186 value slots, ValueSlot001 to ValueSlot186, filled in numeric order by
	/// ReadValueSlots. Private slots here can change only inside this class: through Read or, for
	/// ValueSlot041, through AdvanceTimers. All the others pass from Read to Write untouched.
	/// </summary>
	private long ValueSlot001;

	private long ValueSlot002;

	/// <summary>
	/// Public slots such as this one can be edited by callers between Read and Write, and Write
	/// sends whatever they then hold.
	/// </summary>
	public long ValueSlot003;

	public long ValueSlot004;

	public long ValueSlot005;

	public long ValueSlot006;

	public long ValueSlot007;

	public long ValueSlot008;

	public long ValueSlot009;

	public long ValueSlot010;

	public long ValueSlot011;

	public long ValueSlot012;

	public long ValueSlot013;

	public long ValueSlot014;

	private long ValueSlot015;

	private long ValueSlot016;

	public long ValueSlot017;

	public long ValueSlot018;

	public long ValueSlot019;

	public long ValueSlot020;

	public long ValueSlot021;

	public long ValueSlot022;

	public long ValueSlot023;

	public long ValueSlot024;

	public long ValueSlot025;

	public long ValueSlot026;

	/// <summary>
	/// First of the 44 odd-numbered slots that AdvanceTimers may shift. That set includes every odd
	/// slot from ValueSlot031 through ValueSlot067, while ValueSlot029 and every even slot stay
	/// outside it.
	/// </summary>
	public long ValueSlot027;

	public long ValueSlot028;

	private long ValueSlot029;

	private long ValueSlot030;

	public long ValueSlot031;

	public long ValueSlot032;

	public long ValueSlot033;

	public long ValueSlot034;

	public long ValueSlot035;

	public long ValueSlot036;

	public long ValueSlot037;

	public long ValueSlot038;

	public long ValueSlot039;

	public long ValueSlot040;

	private long ValueSlot041;

	private long ValueSlot042;

	public long ValueSlot043;

	public long ValueSlot044;

	public long ValueSlot045;

	public long ValueSlot046;

	public long ValueSlot047;

	public long ValueSlot048;

	public long ValueSlot049;

	public long ValueSlot050;

	private long ValueSlot051;

	private long ValueSlot052;

	private long ValueSlot053;

	private long ValueSlot054;

	public long ValueSlot055;

	public long ValueSlot056;

	public long ValueSlot057;

	public long ValueSlot058;

	public long ValueSlot059;

	public long ValueSlot060;

	public long ValueSlot061;

	public long ValueSlot062;

	public long ValueSlot063;

	public long ValueSlot064;

	public long ValueSlot065;

	public long ValueSlot066;

	public long ValueSlot067;

	public long ValueSlot068;

	private long ValueSlot069;

	private long ValueSlot070;

	private long ValueSlot071;

	private long ValueSlot072;

	public long ValueSlot073;

	public long ValueSlot074;

	public long ValueSlot075;

	public long ValueSlot076;

	private long ValueSlot077;

	private long ValueSlot078;

	private long ValueSlot079;

	private long ValueSlot080;

	public long ValueSlot081;

	public long ValueSlot082;

	public long ValueSlot083;

	public long ValueSlot084;

	public long ValueSlot085;

	public long ValueSlot086;

	public long ValueSlot087;

	public long ValueSlot088;

	public long ValueSlot089;

	public long ValueSlot090;

	private long ValueSlot091;

	private long ValueSlot092;

	public long ValueSlot093;

	public long ValueSlot094;

	public long ValueSlot095;

	public long ValueSlot096;

	public long ValueSlot097;

	public long ValueSlot098;

	private long ValueSlot099;

	private long ValueSlot100;

	public long ValueSlot101;

	public long ValueSlot102;

	public long ValueSlot103;

	public long ValueSlot104;

	public long ValueSlot105;

	public long ValueSlot106;

	public long ValueSlot107;

	public long ValueSlot108;

	public long ValueSlot109;

	public long ValueSlot110;

	public long ValueSlot111;

	public long ValueSlot112;

	public long ValueSlot113;

	public long ValueSlot114;

	public long ValueSlot115;

	public long ValueSlot116;

	public long ValueSlot117;

	public long ValueSlot118;

	public long ValueSlot119;

	public long ValueSlot120;

	public long ValueSlot121;

	public long ValueSlot122;

	public long ValueSlot123;

	public long ValueSlot124;

	public long ValueSlot125;

	public long ValueSlot126;

	public long ValueSlot127;

	public long ValueSlot128;

	public long ValueSlot129;

	public long ValueSlot130;

	public long ValueSlot131;

	public long ValueSlot132;

	public long ValueSlot133;

	public long ValueSlot134;

	public long ValueSlot135;

	public long ValueSlot136;

	public long ValueSlot137;

	public long ValueSlot138;

	private long ValueSlot139;

	private long ValueSlot140;

	public long ValueSlot141;

	public long ValueSlot142;

	public long ValueSlot143;

	public long ValueSlot144;

	public long ValueSlot145;

	public long ValueSlot146;

	public long ValueSlot147;

	public long ValueSlot148;

	public long ValueSlot149;

	public long ValueSlot150;

	public long ValueSlot151;

	public long ValueSlot152;

	public long ValueSlot153;

	public long ValueSlot154;

	public long ValueSlot155;

	public long ValueSlot156;

	public long ValueSlot157;

	public long ValueSlot158;

	public long ValueSlot159;

	public long ValueSlot160;

	public long ValueSlot161;

	public long ValueSlot162;

	public long ValueSlot163;

	public long ValueSlot164;

	public long ValueSlot165;

	public long ValueSlot166;

	public long ValueSlot167;

	public long ValueSlot168;

	public long ValueSlot169;

	public long ValueSlot170;

	public long ValueSlot171;

	public long ValueSlot172;

	public long ValueSlot173;

	public long ValueSlot174;

	public long ValueSlot175;

	public long ValueSlot176;

	public long ValueSlot177;

	public long ValueSlot178;

	public long ValueSlot179;

	public long ValueSlot180;

	public long ValueSlot181;

	public long ValueSlot182;

	public long ValueSlot183;

	public long ValueSlot184;

	public long ValueSlot185;

	public long ValueSlot186;

	/// <summary>
	/// The 30 extra slots exist in the stream only when FormatVersion is at least 217. For older
	/// records Read leaves them at zero and Write skips them, so values assigned to them on such a
	/// record are never written.
	/// </summary>
	public long ExtraSlot001;

	public long ExtraSlot002;

	public long ExtraSlot003;

	public long ExtraSlot004;

	public long ExtraSlot005;

	public long ExtraSlot006;

	public long ExtraSlot007;

	public long ExtraSlot008;

	public long ExtraSlot009;

	public long ExtraSlot010;

	public long ExtraSlot011;

	public long ExtraSlot012;

	public long ExtraSlot013;

	public long ExtraSlot014;

	public long ExtraSlot015;

	public long ExtraSlot016;

	public long ExtraSlot017;

	public long ExtraSlot018;

	public long ExtraSlot019;

	public long ExtraSlot020;

	public long ExtraSlot021;

	public long ExtraSlot022;

	public long ExtraSlot023;

	public long ExtraSlot024;

	public long ExtraSlot025;

	public long ExtraSlot026;

	public long ExtraSlot027;

	public long ExtraSlot028;

	public long ExtraSlot029;

	public long ExtraSlot030;

	/// <summary>
	/// The 56 tail slots are present only from FormatVersion 257. TailSlot001, TailSlot002,
	/// TailSlot047 and TailSlot048 are the private ones, and they are only round-tripped.
	/// </summary>
	private long TailSlot001;

	private long TailSlot002;

	public long TailSlot003;

	public long TailSlot004;

	public long TailSlot005;

	public long TailSlot006;

	public long TailSlot007;

	public long TailSlot008;

	public long TailSlot009;

	public long TailSlot010;

	public long TailSlot011;

	public long TailSlot012;

	public long TailSlot013;

	public long TailSlot014;

	public long TailSlot015;

	public long TailSlot016;

	public long TailSlot017;

	public long TailSlot018;

	public long TailSlot019;

	public long TailSlot020;

	public long TailSlot021;

	public long TailSlot022;

	public long TailSlot023;

	public long TailSlot024;

	public long TailSlot025;

	public long TailSlot026;

	public long TailSlot027;

	public long TailSlot028;

	public long TailSlot029;

	public long TailSlot030;

	public long TailSlot031;

	public long TailSlot032;

	public long TailSlot033;

	public long TailSlot034;

	public long TailSlot035;

	public long TailSlot036;

	public long TailSlot037;

	public long TailSlot038;

	public long TailSlot039;

	public long TailSlot040;

	public long TailSlot041;

	public long TailSlot042;

	public long TailSlot043;

	public long TailSlot044;

	public long TailSlot045;

	public long TailSlot046;

	private long TailSlot047;

	private long TailSlot048;

	public long TailSlot049;

	public long TailSlot050;

	public long TailSlot051;

	public long TailSlot052;

	public long TailSlot053;

	public long TailSlot054;

	public long TailSlot055;

	public long TailSlot056;

	/// <summary>
	/// The 56 extended slots need FormatVersion 268 or higher. ExtendedSlot019 and ExtendedSlot020
	/// are the private members of this group and only pass through.
	/// </summary>
	public long ExtendedSlot001;

	public long ExtendedSlot002;

	public long ExtendedSlot003;

	public long ExtendedSlot004;

	public long ExtendedSlot005;

	public long ExtendedSlot006;

	public long ExtendedSlot007;

	public long ExtendedSlot008;

	public long ExtendedSlot009;

	public long ExtendedSlot010;

	public long ExtendedSlot011;

	public long ExtendedSlot012;

	public long ExtendedSlot013;

	public long ExtendedSlot014;

	public long ExtendedSlot015;

	public long ExtendedSlot016;

	public long ExtendedSlot017;

	public long ExtendedSlot018;

	private long ExtendedSlot019;

	private long ExtendedSlot020;

	public long ExtendedSlot021;

	public long ExtendedSlot022;

	public long ExtendedSlot023;

	public long ExtendedSlot024;

	public long ExtendedSlot025;

	public long ExtendedSlot026;

	public long ExtendedSlot027;

	public long ExtendedSlot028;

	public long ExtendedSlot029;

	public long ExtendedSlot030;

	public long ExtendedSlot031;

	public long ExtendedSlot032;

	public long ExtendedSlot033;

	public long ExtendedSlot034;

	public long ExtendedSlot035;

	public long ExtendedSlot036;

	public long ExtendedSlot037;

	public long ExtendedSlot038;

	public long ExtendedSlot039;

	public long ExtendedSlot040;

	public long ExtendedSlot041;

	public long ExtendedSlot042;

	public long ExtendedSlot043;

	public long ExtendedSlot044;

	public long ExtendedSlot045;

	public long ExtendedSlot046;

	public long ExtendedSlot047;

	public long ExtendedSlot048;

	public long ExtendedSlot049;

	public long ExtendedSlot050;

	public long ExtendedSlot051;

	public long ExtendedSlot052;

	public long ExtendedSlot053;

	public long ExtendedSlot054;

	public long ExtendedSlot055;

	public long ExtendedSlot056;

	/// <summary>
	/// 152 opaque bytes, present from FormatVersion 274. It stays null when the record was read at
	/// a lower version, so raising FormatVersion to 274 or more before Write makes
	/// WriteReservedBlock pass null to BinaryWriter.Write, which throws.
	/// </summary>
	private byte[] ReservedBlock;

	public int TrailerValue1;

	public int TrailerValue2;

	public int TrailerValue3;

	public int TrailerValue4;

	public int TrailerValue5;

	public int TrailerValue6;

	/// <summary>
	/// Reports whether bit 512 (0x200) of Flags is set by masking that bit and comparing with it.
	/// For Flags 0x0201 the mask gives 0x0200 and the result is true; for 0x0001 it gives 0 and the
	/// result is false.
	/// </summary>
	[SpecialName]
	public bool IsPreloaded()
	{
		return (this.Flags & 512) == 512;
	}

	/// <summary>
	/// Sets or clears bit 0x200 of Flags and leaves the other low 16 bits alone. Setting ORs in
	/// 512, so 0x0001 becomes 0x0201. Clearing ANDs with 65023 (0xFDFF), so 0x0203 becomes 0x0003,
	/// and any bit above the low 16 is dropped too. The change reaches the stream only when Write
	/// runs.
	/// </summary>
	[SpecialName]
	public void IsPreloaded(bool A_0)
	{
		if (A_0)
		{
			this.Flags |= 512;
		}
		else
		{
			this.Flags &= 65023;
		}
	}

	/// <summary>
	/// Consumes the header in a fixed order: seven 16-bit values through BinaryHelper, one signed
	/// 32-bit value, two single bytes, and 12 bytes of padding. FormatVersion is the second value,
	/// which lets Read branch on it once this call returns.
	/// </summary>
	private void ReadHeader(BinaryReader A_0)
	{
		this.HeaderTag = BinaryHelper.ReadUInt16(A_0);
		this.FormatVersion = BinaryHelper.ReadUInt16(A_0);
		this.HeaderReserved = BinaryHelper.ReadUInt16(A_0);
		this.HeaderCount = BinaryHelper.ReadUInt16(A_0);
		this.HeaderOffset = BinaryHelper.ReadUInt16(A_0);
		// This is the only place Flags is read, so IsPreloaded reflects this value until its
		// setter changes it.
		this.Flags = BinaryHelper.ReadUInt16(A_0);
		this.HeaderSize = BinaryHelper.ReadUInt16(A_0);
		// Uses BinaryReader.ReadInt32, which is little-endian and signed, unlike the helper-read
		// fields before it. It throws EndOfStreamException when fewer than four bytes remain.
		this.HeaderExtra = A_0.ReadInt32();
		this.HeaderByte1 = A_0.ReadByte();
		this.HeaderByte2 = A_0.ReadByte();
		// ReadBytes(12) does not throw at end of stream. It returns whatever bytes are left,
		// possibly an empty array, and WriteHeader then writes that array back with the same
		// length.
		this.HeaderPadding = A_0.ReadBytes(12);
	}

	/// <summary>
	/// Emits the header fields in ReadHeader's exact order and widths. Reordering either method
	/// alone would shift every later field of the record.
	/// </summary>
	private void WriteHeader(BinaryWriter A_0)
	{
		BinaryHelper.WriteUInt16(A_0, this.HeaderTag);
		BinaryHelper.WriteUInt16(A_0, this.FormatVersion);
		BinaryHelper.WriteUInt16(A_0, this.HeaderReserved);
		BinaryHelper.WriteUInt16(A_0, this.HeaderCount);
		BinaryHelper.WriteUInt16(A_0, this.HeaderOffset);
		// Writes Flags as it stands, including any change made through the IsPreloaded setter.
		BinaryHelper.WriteUInt16(A_0, this.Flags);
		BinaryHelper.WriteUInt16(A_0, this.HeaderSize);
		A_0.Write(this.HeaderExtra);
		A_0.Write(this.HeaderByte1);
		A_0.Write(this.HeaderByte2);
		// Needs ReadHeader to have run first, because nothing else assigns HeaderPadding. The
		// array's own length, normally 12, decides how many bytes are written.
		A_0.Write(this.HeaderPadding);
	}

	/// <summary>
	/// Takes a fixed 26-byte run and one trailing 16-bit value, whatever PayloadCount held when
	/// Read read it just before this call.
	/// </summary>
	private void ReadPayload(BinaryReader A_0)
	{
		this.PayloadBytes = A_0.ReadBytes(26);
		this.PayloadTail = BinaryHelper.ReadUInt16(A_0);
	}

	/// <summary>
	/// Mirrors ReadPayload byte for byte. PayloadBytes must be non-null, which holds only after
	/// ReadPayload has run.
	/// </summary>
	private void WritePayload(BinaryWriter A_0)
	{
		A_0.Write(this.PayloadBytes);
		BinaryHelper.WriteUInt16(A_0, this.PayloadTail);
	}

	/// <summary>
	/// Reads IndexBase through the helper, then 8 reserved bytes, then IndexSize and seven entries
	/// as signed 32-bit values, then 44 padding bytes. None of these lengths depend on IndexCount
	/// or IndexSize.
	/// </summary>
	private void ReadIndex(BinaryReader A_0)
	{
		this.IndexBase = BinaryHelper.ReadUInt32(A_0);
		this.IndexReserved = A_0.ReadBytes(8);
		// IndexSize is stored as read and does not limit how many entries follow; the seven
		// entries are always read.
		this.IndexSize = A_0.ReadInt32();
		this.IndexEntry1 = A_0.ReadInt32();
		this.IndexEntry2 = A_0.ReadInt32();
		this.IndexEntry3 = A_0.ReadInt32();
		this.IndexEntry4 = A_0.ReadInt32();
		this.IndexEntry5 = A_0.ReadInt32();
		this.IndexEntry6 = A_0.ReadInt32();
		this.IndexEntry7 = A_0.ReadInt32();
		// The trailing 44 bytes are kept as one opaque array for WriteIndex to emit unchanged.
		this.IndexPadding = A_0.ReadBytes(44);
	}

	/// <summary>
	/// Writes the sequence ReadIndex consumed, in the same order. IndexReserved and IndexPadding
	/// must both be non-null, which holds only after ReadIndex has run.
	/// </summary>
	private void WriteIndex(BinaryWriter A_0)
	{
		// IndexBase is a long but goes out through the 32-bit unsigned helper. Keep it within 0 to
		// 4294967295, the only range ReadIndex can produce.
		BinaryHelper.WriteUInt32(A_0, this.IndexBase);
		A_0.Write(this.IndexReserved);
		A_0.Write(this.IndexSize);
		A_0.Write(this.IndexEntry1);
		A_0.Write(this.IndexEntry2);
		A_0.Write(this.IndexEntry3);
		A_0.Write(this.IndexEntry4);
		A_0.Write(this.IndexEntry5);
		A_0.Write(this.IndexEntry6);
		A_0.Write(this.IndexEntry7);
		A_0.Write(this.IndexPadding);
	}

	/// <summary>
	/// Fills all 186 value slots in numeric order, one 32-bit unsigned read per slot, storing each
	/// in a long so it stays non-negative. This block is read at every FormatVersion.
	/// </summary>
	private void ReadValueSlots(BinaryReader A_0)
	{
		this.ValueSlot001 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot002 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot003 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot004 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot005 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot006 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot007 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot008 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot009 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot010 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot011 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot012 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot013 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot014 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot015 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot016 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot017 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot018 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot019 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot020 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot021 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot022 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot023 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot024 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot025 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot026 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot027 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot028 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot029 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot030 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot031 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot032 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot033 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot034 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot035 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot036 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot037 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot038 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot039 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot040 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot041 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot042 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot043 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot044 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot045 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot046 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot047 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot048 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot049 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot050 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot051 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot052 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot053 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot054 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot055 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot056 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot057 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot058 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot059 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot060 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot061 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot062 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot063 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot064 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot065 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot066 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot067 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot068 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot069 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot070 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot071 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot072 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot073 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot074 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot075 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot076 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot077 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot078 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot079 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot080 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot081 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot082 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot083 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot084 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot085 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot086 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot087 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot088 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot089 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot090 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot091 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot092 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot093 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot094 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot095 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot096 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot097 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot098 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot099 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot100 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot101 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot102 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot103 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot104 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot105 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot106 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot107 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot108 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot109 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot110 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot111 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot112 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot113 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot114 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot115 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot116 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot117 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot118 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot119 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot120 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot121 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot122 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot123 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot124 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot125 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot126 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot127 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot128 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot129 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot130 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot131 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot132 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot133 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot134 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot135 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot136 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot137 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot138 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot139 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot140 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot141 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot142 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot143 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot144 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot145 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot146 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot147 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot148 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot149 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot150 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot151 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot152 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot153 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot154 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot155 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot156 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot157 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot158 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot159 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot160 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot161 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot162 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot163 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot164 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot165 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot166 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot167 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot168 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot169 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot170 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot171 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot172 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot173 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot174 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot175 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot176 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot177 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot178 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot179 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot180 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot181 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot182 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot183 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot184 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot185 = BinaryHelper.ReadUInt32(A_0);
		this.ValueSlot186 = BinaryHelper.ReadUInt32(A_0);
	}

	/// <summary>
	/// Writes the 186 slots in the same numeric order ReadValueSlots uses. Each slot's position in
	/// the stream is fixed by its number, so the two methods must keep the same order.
	/// </summary>
	private void WriteValueSlots(BinaryWriter A_0)
	{
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot001);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot002);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot003);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot004);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot005);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot006);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot007);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot008);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot009);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot010);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot011);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot012);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot013);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot014);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot015);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot016);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot017);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot018);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot019);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot020);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot021);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot022);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot023);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot024);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot025);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot026);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot027);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot028);
		// Private slots such as ValueSlot029 and ValueSlot030 are written exactly as read, since
		// nothing else in the class assigns them.
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot029);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot030);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot031);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot032);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot033);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot034);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot035);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot036);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot037);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot038);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot039);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot040);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot041);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot042);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot043);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot044);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot045);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot046);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot047);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot048);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot049);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot050);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot051);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot052);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot053);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot054);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot055);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot056);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot057);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot058);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot059);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot060);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot061);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot062);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot063);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot064);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot065);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot066);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot067);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot068);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot069);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot070);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot071);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot072);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot073);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot074);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot075);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot076);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot077);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot078);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot079);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot080);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot081);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot082);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot083);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot084);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot085);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot086);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot087);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot088);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot089);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot090);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot091);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot092);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot093);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot094);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot095);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot096);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot097);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot098);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot099);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot100);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot101);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot102);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot103);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot104);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot105);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot106);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot107);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot108);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot109);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot110);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot111);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot112);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot113);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot114);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot115);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot116);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot117);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot118);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot119);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot120);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot121);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot122);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot123);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot124);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot125);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot126);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot127);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot128);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot129);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot130);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot131);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot132);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot133);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot134);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot135);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot136);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot137);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot138);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot139);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot140);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot141);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot142);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot143);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot144);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot145);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot146);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot147);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot148);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot149);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot150);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot151);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot152);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot153);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot154);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot155);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot156);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot157);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot158);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot159);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot160);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot161);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot162);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot163);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot164);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot165);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot166);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot167);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot168);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot169);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot170);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot171);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot172);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot173);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot174);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot175);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot176);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot177);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot178);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot179);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot180);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot181);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot182);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot183);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot184);
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot185);
		// After the last value slot, Write appends whichever optional groups the current
		// FormatVersion enables.
		BinaryHelper.WriteUInt32(A_0, this.ValueSlot186);
	}

	/// <summary>
	/// Reads the 30 extra slots in order. Read calls this only when FormatVersion is 217 or higher,
	/// directly after the value slots.
	/// </summary>
	private void ReadExtraSlots(BinaryReader A_0)
	{
		this.ExtraSlot001 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot002 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot003 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot004 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot005 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot006 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot007 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot008 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot009 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot010 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot011 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot012 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot013 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot014 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot015 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot016 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot017 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot018 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot019 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot020 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot021 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot022 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot023 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot024 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot025 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot026 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot027 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot028 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot029 = BinaryHelper.ReadUInt32(A_0);
		this.ExtraSlot030 = BinaryHelper.ReadUInt32(A_0);
	}

	/// <summary>
	/// Counterpart of ReadExtraSlots, called under the same version test so the written length
	/// matches what was read.
	/// </summary>
	private void WriteExtraSlots(BinaryWriter A_0)
	{
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot001);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot002);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot003);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot004);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot005);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot006);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot007);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot008);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot009);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot010);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot011);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot012);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot013);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot014);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot015);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot016);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot017);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot018);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot019);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot020);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot021);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot022);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot023);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot024);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot025);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot026);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot027);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot028);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot029);
		BinaryHelper.WriteUInt32(A_0, this.ExtraSlot030);
	}

	/// <summary>
	/// Reads the 56 tail slots. Read reaches this only when FormatVersion is 257 or more, which
	/// means the extra slots have already been read before it.
	/// </summary>
	private void ReadTailSlots(BinaryReader A_0)
	{
		this.TailSlot001 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot002 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot003 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot004 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot005 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot006 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot007 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot008 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot009 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot010 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot011 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot012 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot013 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot014 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot015 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot016 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot017 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot018 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot019 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot020 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot021 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot022 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot023 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot024 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot025 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot026 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot027 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot028 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot029 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot030 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot031 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot032 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot033 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot034 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot035 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot036 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot037 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot038 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot039 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot040 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot041 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot042 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot043 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot044 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot045 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot046 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot047 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot048 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot049 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot050 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot051 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot052 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot053 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot054 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot055 = BinaryHelper.ReadUInt32(A_0);
		this.TailSlot056 = BinaryHelper.ReadUInt32(A_0);
	}

	/// <summary>
	/// Writes the tail slots in read order. Write calls it under the same 257 threshold, after the
	/// extra slots.
	/// </summary>
	private void WriteTailSlots(BinaryWriter A_0)
	{
		BinaryHelper.WriteUInt32(A_0, this.TailSlot001);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot002);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot003);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot004);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot005);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot006);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot007);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot008);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot009);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot010);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot011);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot012);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot013);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot014);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot015);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot016);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot017);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot018);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot019);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot020);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot021);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot022);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot023);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot024);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot025);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot026);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot027);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot028);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot029);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot030);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot031);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot032);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot033);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot034);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot035);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot036);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot037);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot038);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot039);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot040);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot041);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot042);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot043);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot044);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot045);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot046);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot047);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot048);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot049);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot050);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot051);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot052);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot053);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot054);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot055);
		BinaryHelper.WriteUInt32(A_0, this.TailSlot056);
	}

	/// <summary>
	/// Reads the 56 extended slots. This runs only from FormatVersion 268, after both the extra and
	/// the tail groups.
	/// </summary>
	private void ReadExtendedSlots(BinaryReader A_0)
	{
		this.ExtendedSlot001 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot002 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot003 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot004 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot005 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot006 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot007 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot008 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot009 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot010 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot011 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot012 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot013 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot014 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot015 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot016 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot017 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot018 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot019 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot020 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot021 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot022 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot023 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot024 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot025 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot026 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot027 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot028 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot029 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot030 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot031 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot032 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot033 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot034 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot035 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot036 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot037 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot038 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot039 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot040 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot041 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot042 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot043 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot044 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot045 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot046 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot047 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot048 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot049 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot050 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot051 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot052 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot053 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot054 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot055 = BinaryHelper.ReadUInt32(A_0);
		this.ExtendedSlot056 = BinaryHelper.ReadUInt32(A_0);
	}

	/// <summary>
	/// Mirrors ReadExtendedSlots and is gated by the same 268 threshold in Write.
	/// </summary>
	private void WriteExtendedSlots(BinaryWriter A_0)
	{
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot001);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot002);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot003);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot004);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot005);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot006);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot007);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot008);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot009);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot010);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot011);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot012);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot013);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot014);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot015);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot016);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot017);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot018);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot019);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot020);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot021);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot022);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot023);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot024);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot025);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot026);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot027);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot028);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot029);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot030);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot031);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot032);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot033);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot034);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot035);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot036);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot037);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot038);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot039);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot040);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot041);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot042);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot043);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot044);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot045);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot046);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot047);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot048);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot049);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot050);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot051);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot052);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot053);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot054);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot055);
		BinaryHelper.WriteUInt32(A_0, this.ExtendedSlot056);
	}

	/// <summary>
	/// Takes the 152 reserved bytes as one array, only for FormatVersion 274 or higher. At end of
	/// stream, ReadBytes returns a shorter array instead of throwing.
	/// </summary>
	private void ReadReservedBlock(BinaryReader A_0)
	{
		this.ReservedBlock = A_0.ReadBytes(152);
	}

	/// <summary>
	/// Writes the array at its stored length. It must be non-null, which holds only when the record
	/// was read at FormatVersion 274 or higher.
	/// </summary>
	private void WriteReservedBlock(BinaryWriter A_0)
	{
		A_0.Write(this.ReservedBlock);
	}

	/// <summary>
	/// Walks the record in stream order: header, three count-and-block pairs, the value slots, then
	/// the optional groups. The version thresholds rise in order, so each newer version includes
	/// every older group. For FormatVersion 260, the extra and tail slots are read but not the
	/// extended slots or the reserved block; for 216, only the fixed part is read.
	/// </summary>
	protected override void Read(BinaryReader A_0)
	{
		this.ReadHeader(A_0);
		// Each count sits in the stream just before its block. It is stored as read and does not
		// change how much the next block consumes.
		this.PayloadCount = BinaryHelper.ReadUInt16(A_0);
		this.ReadPayload(A_0);
		this.IndexCount = BinaryHelper.ReadUInt16(A_0);
		this.ReadIndex(A_0);
		this.TertiaryCount = BinaryHelper.ReadUInt16(A_0);
		// The 186 value slots follow the third count at every version.
		this.ReadValueSlots(A_0);
		// The tests use >=, so a record at exactly 217 already includes the extra slots. Below
		// 217, those fields keep their default of zero.
		if (this.FormatVersion >= 217)
		{
			this.ReadExtraSlots(A_0);
		}
		if (this.FormatVersion >= 257)
		{
			this.ReadTailSlots(A_0);
		}
		if (this.FormatVersion >= 268)
		{
			this.ReadExtendedSlots(A_0);
		}
		// The reserved block is the last group. Any bytes after it stay unread by this method.
		if (this.FormatVersion >= 274)
		{
			this.ReadReservedBlock(A_0);
		}
	}

	/// <summary>
	/// Emits the record in Read's order and under the same version tests. An unedited record read
	/// from a stream with enough bytes is written back with the same layout. The groups written
	/// follow the current FormatVersion, not the one that was read.
	/// </summary>
	protected override void Write(BinaryWriter A_0)
	{
		this.WriteHeader(A_0);
		// Counts are written from the fields as stored and are not recomputed from the blocks that
		// follow them.
		BinaryHelper.WriteUInt16(A_0, this.PayloadCount);
		this.WritePayload(A_0);
		BinaryHelper.WriteUInt16(A_0, this.IndexCount);
		this.WriteIndex(A_0);
		BinaryHelper.WriteUInt16(A_0, this.TertiaryCount);
		this.WriteValueSlots(A_0);
		// Uses the same threshold as Read, so extra slots appear only from 217 and are otherwise
		// dropped from the output.
		if (this.FormatVersion >= 217)
		{
			this.WriteExtraSlots(A_0);
		}
		if (this.FormatVersion >= 257)
		{
			this.WriteTailSlots(A_0);
		}
		if (this.FormatVersion >= 268)
		{
			this.WriteExtendedSlots(A_0);
		}
		// At 274 or above the reserved block must exist, which means the record must have been
		// read at such a version.
		if (this.FormatVersion >= 274)
		{
			this.WriteReservedBlock(A_0);
		}
	}

	/// <summary>
	/// For each of 44 odd-numbered value slots, adds A_1 when the slot is strictly greater than
	/// A_0. Even slots, the odd slots outside the set, and all extra, tail and extended slots are
	/// left alone. Each test uses only that slot's current value, so the order of the tests does
	/// not matter. With A_0 = 1000 and A_1 = 50, a slot at 1200 becomes 1250, while slots at 1000
	/// or 0 keep their values.
	/// </summary>
	public void AdvanceTimers(long A_0, long A_1)
	{
		// The comparison is strict, so a slot equal to A_0 is not moved. A negative A_1 moves the
		// qualifying slots down instead, possibly to A_0 or below.
		if (this.ValueSlot027 > A_0)
		{
			this.ValueSlot027 += A_1;
		}
		if (this.ValueSlot121 > A_0)
		{
			this.ValueSlot121 += A_1;
		}
		if (this.ValueSlot141 > A_0)
		{
			this.ValueSlot141 += A_1;
		}
		if (this.ValueSlot031 > A_0)
		{
			this.ValueSlot031 += A_1;
		}
		if (this.ValueSlot097 > A_0)
		{
			this.ValueSlot097 += A_1;
		}
		if (this.ValueSlot145 > A_0)
		{
			this.ValueSlot145 += A_1;
		}
		if (this.ValueSlot087 > A_0)
		{
			this.ValueSlot087 += A_1;
		}
		if (this.ValueSlot115 > A_0)
		{
			this.ValueSlot115 += A_1;
		}
		if (this.ValueSlot103 > A_0)
		{
			this.ValueSlot103 += A_1;
		}
		if (this.ValueSlot109 > A_0)
		{
			this.ValueSlot109 += A_1;
		}
		if (this.ValueSlot119 > A_0)
		{
			this.ValueSlot119 += A_1;
		}
		if (this.ValueSlot105 > A_0)
		{
			this.ValueSlot105 += A_1;
		}
		if (this.ValueSlot085 > A_0)
		{
			this.ValueSlot085 += A_1;
		}
		if (this.ValueSlot107 > A_0)
		{
			this.ValueSlot107 += A_1;
		}
		if (this.ValueSlot111 > A_0)
		{
			this.ValueSlot111 += A_1;
		}
		if (this.ValueSlot149 > A_0)
		{
			this.ValueSlot149 += A_1;
		}
		if (this.ValueSlot125 > A_0)
		{
			this.ValueSlot125 += A_1;
		}
		if (this.ValueSlot047 > A_0)
		{
			this.ValueSlot047 += A_1;
		}
		if (this.ValueSlot063 > A_0)
		{
			this.ValueSlot063 += A_1;
		}
		if (this.ValueSlot035 > A_0)
		{
			this.ValueSlot035 += A_1;
		}
		if (this.ValueSlot057 > A_0)
		{
			this.ValueSlot057 += A_1;
		}
		if (this.ValueSlot049 > A_0)
		{
			this.ValueSlot049 += A_1;
		}
		if (this.ValueSlot051 > A_0)
		{
			this.ValueSlot051 += A_1;
		}
		if (this.ValueSlot053 > A_0)
		{
			this.ValueSlot053 += A_1;
		}
		if (this.ValueSlot101 > A_0)
		{
			this.ValueSlot101 += A_1;
		}
		if (this.ValueSlot083 > A_0)
		{
			this.ValueSlot083 += A_1;
		}
		if (this.ValueSlot043 > A_0)
		{
			this.ValueSlot043 += A_1;
		}
		// ValueSlot041 is private. Besides Read, this is the only code in the class that changes
		// it.
		if (this.ValueSlot041 > A_0)
		{
			this.ValueSlot041 += A_1;
		}
		if (this.ValueSlot045 > A_0)
		{
			this.ValueSlot045 += A_1;
		}
		if (this.ValueSlot171 > A_0)
		{
			this.ValueSlot171 += A_1;
		}
		if (this.ValueSlot139 > A_0)
		{
			this.ValueSlot139 += A_1;
		}
		if (this.ValueSlot169 > A_0)
		{
			this.ValueSlot169 += A_1;
		}
		if (this.ValueSlot183 > A_0)
		{
			this.ValueSlot183 += A_1;
		}
		if (this.ValueSlot059 > A_0)
		{
			this.ValueSlot059 += A_1;
		}
		if (this.ValueSlot033 > A_0)
		{
			this.ValueSlot033 += A_1;
		}
		if (this.ValueSlot037 > A_0)
		{
			this.ValueSlot037 += A_1;
		}
		if (this.ValueSlot075 > A_0)
		{
			this.ValueSlot075 += A_1;
		}
		if (this.ValueSlot089 > A_0)
		{
			this.ValueSlot089 += A_1;
		}
		if (this.ValueSlot039 > A_0)
		{
			this.ValueSlot039 += A_1;
		}
		if (this.ValueSlot061 > A_0)
		{
			this.ValueSlot061 += A_1;
		}
		if (this.ValueSlot065 > A_0)
		{
			this.ValueSlot065 += A_1;
		}
		if (this.ValueSlot067 > A_0)
		{
			this.ValueSlot067 += A_1;
		}
		if (this.ValueSlot055 > A_0)
		{
			this.ValueSlot055 += A_1;
		}
		if (this.ValueSlot081 > A_0)
		{
			// Results are kept in longs, so a large shift can push a slot above the 32-bit
			// unsigned range that WriteValueSlots sends through the helper. Keep every sum within
			// 0 to 4294967295 to match what Read can produce.
			this.ValueSlot081 += A_1;
		}
	}
}
