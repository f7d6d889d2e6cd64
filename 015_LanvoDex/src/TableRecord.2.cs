/*
 * Maps a 28-byte table entry to fields and back, with Read and Write using the same order. One
 * flags byte is split into a 2-bit Level and five booleans, and one 4-byte slot is skipped on read
 * and written as zero.
 */
using System.IO;

internal partial class TableRecord : RecordBase2
{
	public int Position
	{
		get { return zzf; }
		set { zzf = value; }
	}

	public byte Kind
	{
		get { return zzg; }
		set { zzg = value; }
	}

	public byte Level
	{
		get { return zzh; }
		set { zzh = value; }
	}

	public byte Marker
	{
		get { return zzo; }
		set { zzo = value; }
	}

	public byte Extent
	{
		get { return zzq; }
		set { zzq = value; }
	}

	public byte Weight
	{
		get { return zzr; }
		set { zzr = value; }
	}

	protected override void Read(BinaryReader reader)
	{
		zzf = reader.ReadInt32();
		zzg = reader.ReadByte();
		byte flags = reader.ReadByte();
		// Bits 0–1 give Level (0–3) and bits 2–6 give five flags, while bit 7 is dropped; for
		// example, 0x8D yields Level 1 with zzi and zzj true.
		zzh = (byte)(flags & 3);
		zzi = (flags & 4) == 4;
		zzj = (flags & 8) == 8;
		zzk = (flags & 0x10) == 16;
		zzl = (flags & 0x20) == 32;
		zzm = (flags & 0x40) == 64;
		// Read always fills nine bytes, but Write emits whatever zzn holds, so the array must stay
		// nine long and be set before Write.
		zzn = new byte[9];
		for (int i = 0; i < zzn.Length; i++)
		{
			zzn[i] = reader.ReadByte();
		}
		zzo = reader.ReadByte();
		zzp = reader.ReadInt32();
		// These four bytes are discarded on read.
		reader.ReadInt32();
		zzq = reader.ReadByte();
		zzr = reader.ReadByte();
		zzs = reader.ReadByte();
		zzt = reader.ReadByte();
	}

	protected override void Write(BinaryWriter writer)
	{
		writer.Write(zzf);
		writer.Write(zzg);
		// Reverses the split above, always leaving bit 7 as 0.
		writer.Write((byte)(zzh | (zzi ? 4 : 0) | (zzj ? 8 : 0) | (zzk ? 16 : 0) | (zzl ? 32 : 0) | (zzm ? 64 : 0)));
		byte[] array = zzn;
		for (int i = 0; i < array.Length; i++)
		{
			byte value = array[i];
			writer.Write(value);
		}
		writer.Write(zzo);
		writer.Write(zzp);
		// The literal 0 is an int, so this writes four zero bytes into the slot that Read skips.
		writer.Write(0);
		writer.Write(zzq);
		writer.Write(zzr);
		writer.Write(zzs);
		writer.Write(zzt);
	}

	public TableRecord()
	{
	}
}
