/*
 * Keeps seven uint shape values, each tied to a fixed property id, plus the raw record bytes.
 * ReadData copies the bytes, then parses them as 6-byte entries, each a ushort id followed by a
 * uint value, into the matching fields. WriteData writes the raw bytes back with every set field
 * patched into its entry. When there are no raw bytes, it writes one entry per set field instead.
 * Throughout, uint.MaxValue marks a field as unset.
 */
using WelriTec.Core;
using WelriTec.Core.Escher;
using System;
using System.IO;

internal partial class ShapePropertyRecord : EscherRecord
{
	public uint PrimaryValue()
	{
		return bix;
	}

	public void PrimaryValue(uint value)
	{
		bix = value;
	}

	public uint SecondaryValue()
	{
		return biy;
	}

	public void SecondaryValue(uint value)
	{
		biy = value;
	}

	public uint TertiaryValue()
	{
		return biz;
	}

	public void TertiaryValue(uint value)
	{
		biz = value;
	}

	public uint QuaternaryValue()
	{
		return bja;
	}

	public void QuaternaryValue(uint value)
	{
		bja = value;
	}

	public uint QuinaryValue()
	{
		return bjb;
	}

	public void QuinaryValue(uint value)
	{
		bjb = value;
	}

	public byte[] ComplexData()
	{
		return bjc;
	}

	public void ComplexData(byte[] value)
	{
		bjc = value;
	}

	public uint ProtectionFlags()
	{
		return o;
	}

	public void ProtectionFlags(uint value)
	{
		o = value;
	}

	public uint SenaryValue()
	{
		return p;
	}

	public void SenaryValue(uint value)
	{
		p = value;
	}

	/// <summary>
	/// Returns false only when bjb holds 2147483648; any other value, including uint.MaxValue,
	/// counts as set.
	/// </summary>
	internal bool IsQuinaryValueSet()
	{
		if (bjb == 2147483648u)
		{
			return false;
		}
		return true;
	}

	internal void IsQuinaryValueSet(bool value)
	{
		if (!value)
		{
			bjb = 2147483648u;
		}
		else
		{
			bjb = uint.MaxValue;
		}
	}

	internal ShapePropertyRecord()
		: base(MSOFBT.msofbtShapePosition, 3)
	{
		// All fields start at uint.MaxValue, which WriteProperty skips and UpdateComplexData does
		// not apply.
		bix = uint.MaxValue;
		biy = uint.MaxValue;
		biz = uint.MaxValue;
		bja = uint.MaxValue;
		o = uint.MaxValue;
		p = uint.MaxValue;
		bjb = uint.MaxValue;
	}

	protected override void ReadData(Stream stream)
	{
		int remaining = x().g();
		bjc = new byte[remaining];
		int position = (int)stream.Position;
		stream.Read(bjc, 0, bjc.Length);
		// Rewinds to the saved position so the same bytes just copied into bjc are parsed again
		// below.
		stream.Position = position;
		remaining = x().g();
		// Each entry takes 6 bytes, and ids not listed in the switch are read and dropped. With 20
		// bytes, three entries are parsed and the 2 left over are skipped below.
		while (remaining >= 6)
		{
			ushort id = BinaryHelper.f(stream);
			uint value = BinaryHelper.d(stream);
			remaining -= 6;
			switch (id)
			{
				case 447:
					o = value;
					break;
				case 911:
					bix = value;
					break;
				case 912:
					biy = value;
					break;
				case 913:
					biz = value;
					break;
				case 914:
					bja = value;
					break;
				case 959:
					bjb = value;
					break;
				case 1343:
					p = value;
					break;
			}
		}
		if (remaining > 0)
		{
			stream.Position += remaining;
		}
	}

	protected override void WriteData(Stream stream)
	{
		if (bjc != null)
		{
			// The saved bytes are patched in place and written whole, which keeps entries whose
			// ids this class does not map.
			UpdateComplexData();
			stream.Write(bjc, 0, bjc.Length);
			x().c(3);
			return;
		}
		x().b(0);
		// Only fields not equal to uint.MaxValue produce an entry, written in the fixed order 447,
		// 911 to 914, 959, 1343.
		WriteProperty(stream, 447, o);
		WriteProperty(stream, 911, bix);
		WriteProperty(stream, 912, biy);
		WriteProperty(stream, 913, biz);
		WriteProperty(stream, 914, bja);
		WriteProperty(stream, 959, bjb);
		WriteProperty(stream, 1343, p);
	}

	private void UpdateComplexData()
	{
		int readOffset = 0;
		int writeOffset = 0;
		int remaining = bjc.Length;
		// writeOffset advances in step with readOffset, so each entry is rewritten where it was
		// read and the buffer length stays the same. A trailing piece shorter than 6 bytes is left
		// untouched.
		while (remaining >= 6)
		{
			ushort id = BitConverter.ToUInt16(bjc, readOffset);
			readOffset += 2;
			uint value = BitConverter.ToUInt32(bjc, readOffset);
			readOffset += 4;
			remaining -= 6;
			switch (id)
			{
				case 911:
					// If bix is 5 and the buffer holds id 911 with value 0, the entry is rewritten
					// with 5; if bix is uint.MaxValue, the 0 is kept.
					if (bix != uint.MaxValue)
					{
						value = bix;
					}
					break;
				case 912:
					if (biy != uint.MaxValue)
					{
						value = biy;
					}
					break;
				case 913:
					if (biz != uint.MaxValue)
					{
						value = biz;
					}
					break;
				case 914:
					if (bja != uint.MaxValue)
					{
						value = bja;
					}
					break;
				case 959:
					if (bjb != uint.MaxValue)
					{
						value = bjb;
					}
					break;
				case 447:
					if (o != uint.MaxValue)
					{
						value = o;
					}
					break;
				case 1343:
					if (p != uint.MaxValue)
					{
						value = p;
					}
					break;
			}
			BinaryHelper.a(bjc, id, ref writeOffset);
			BinaryHelper.a(bjc, value, ref writeOffset);
		}
	}

	internal override EscherRecord CloneRecord()
	{
		ShapePropertyRecord obj = (ShapePropertyRecord)base.MemberwiseClone();
		if (bjc != null)
		{
			// MemberwiseClone copies the uint fields, and the byte buffer is copied as well, so
			// patching one record's bytes leaves the other's unchanged.
			obj.bjc = new byte[bjc.Length];
			bjc.CopyTo((System.Array)obj.bjc, 0);
		}
		return obj;
	}

	internal override void ReleaseResources()
	{
		base.ReleaseResources();
		bjc = null;
	}

	private void WriteProperty(Stream stream, ushort id, uint value)
	{
		if (value == uint.MaxValue)
		{
			return;
		}
		BinaryHelper.a(stream, id);
		BinaryHelper.a(stream, value);
		RecordHeader header = this.x();
		header.b(header.c() + 1);
	}
}
