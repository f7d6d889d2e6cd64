/*
 * Keeps an ordered list of option entries. Each entry has a 6-byte header made of a 16-bit word (a
 * 14-bit id plus two flag bits) and a 32-bit value. A complex entry also carries a payload whose
 * byte length is its value. The one-argument WriteContent reads all headers first and then each
 * complex payload in entry order. The other WriteContent passes a count of increasing ids to esa,
 * then writes every header followed by every non-null payload and sums m_iLength. IndexOf returns
 * Count for a missing id, and AddOrReplace depends on that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
[MsoRecord(MsoRecords.msofbtOPT)]
internal class MsoOptionsList : MsoRecordBase, ICloneable, spr626
{
	private List<MsoOptionsList.OptionEntry> m_entries;

	public MsoOptionsList(MsoRecordBase parent) : base(parent)
	{
		this.m_entries = new List<MsoOptionsList.OptionEntry>();
	}

	public MsoOptionsList(MsoRecordBase parent, byte[] data, int offset) : base(parent, data, offset)
	{
		this.m_entries = new List<MsoOptionsList.OptionEntry>();
	}

	public override void WriteContent(Stream stream)
	{
		int offset = 0;
		int length = this.m_iLength;
		// The offset grows by 6 per header while the limit shrinks by each complex payload, so the
		// loop ends once headers plus payloads fill the record. Example: with a length of 20, one
		// complex entry of value 8 leaves a limit of 12 at offset 6, and a second simple header
		// reaches 12 and stops.
		while (offset < length)
		{
			MsoOptionsList.OptionEntry item = new MsoOptionsList.OptionEntry(stream);
			this.Add(item);
			if (item.IsComplex)
			{
				// The long arithmetic keeps a large uint value from wrapping, and a payload longer
				// than the bytes left after this header is rejected.
				if ((long)item.Value > (long)length - offset - MsoOptionsList.OptionEntry.GetHeaderSize)
				{
					throw new InvalidDataException("Complex option data exceeds the record length.");
				}
				length -= (int)item.Value;
			}
			offset += MsoOptionsList.OptionEntry.GetHeaderSize;
		}
		// Payloads sit after the whole header block, so they are read in a second pass in header
		// order.
		int j = 0;
		int count = this.m_entries.Count;
		while (j < count)
		{
			MsoOptionsList.OptionEntry entry = this.m_entries[j];
			entry.ReadPayload(stream);
			j++;
		}
	}

	public override void WriteContent(Stream stream, int offset, List<int> breaks, List<List<BiffRecordRaw>> records)
	{
		if (this.erz() == 0)
		{
			this.ers = 51;
		}
		int count = this.m_entries.Count;
		if (count > 0)
		{
			// The count is the first id (when it is above zero) plus each later id that exceeds
			// the running maximum. Example: ids 4, 7, 7, 9 give a count of 3.
			int lastId = (int)this.m_entries[0].OptionId;
			int instance = lastId > 0 ? 1 : 0;
			int firstId = lastId;
			for (int k = 1; k < count; k++)
			{
				MsoOptionsList.OptionEntry entry = this.m_entries[k];
				if ((int)entry.OptionId > lastId)
				{
					lastId = (int)entry.OptionId;
					instance++;
				}
			}
			// The "max" here is the last entry's id. With the example above the count stays 3,
			// because it is not over 10.
			if (firstId <= 4)
			{
				int maxId = (int)this.m_entries[this.m_entries.Count - 1].OptionId;
				if (maxId > 1000 || instance != this.m_entries.Count)
				{
					if (instance > 10 && maxId > 100)
					{
						instance--;
					}
				}
			}
			this.esa(instance);
		}
		// Reset so that m_iLength ends as 6 bytes per entry plus the payload lengths actually
		// written.
		this.m_iLength = 0;
		foreach (MsoOptionsList.OptionEntry value in this.m_entries)
		{
			byte[] array = value.ToBytes();
			int num2 = array.Length;
			stream.Write(array, 0, num2);
			this.m_iLength += num2;
		}
		// Payloads follow all headers, in entry order, to mirror the layout the reader expects.
		foreach (MsoOptionsList.OptionEntry value2 in this.m_entries)
		{
			byte[] array2 = value2.Payload;
			if (array2 != null)
			{
				int num3 = array2.Length;
				stream.Write(array2, 0, num3);
				this.m_iLength += num3;
			}
		}
	}

	public override object Clone()
	{
		return this.CloneImpl();
	}

	protected override object CloneImpl()
	{
		MsoOptionsList obj = (MsoOptionsList)base.CloneImpl();
		obj.m_entries = ArrayCopier.was<MsoOptionsList.OptionEntry>(this.m_entries);
		return obj;
	}

	public MsoOptionsList.OptionEntry[] EntriesArray
	{
		get
		{
			// Returns a separate array, whereas Entries returns the live list, so changes made
			// through Entries alter this record.
			return this.m_entries.ToArray();
		}
	}

	public MsoOptionsList.OptionEntry this[int index]
	{
		get
		{
			if (index < 0 || index >= this.m_entries.Count)
			{
				throw new ArgumentOutOfRangeException("index", "Index within the bounds of arrays is needed to be specified!");
			}
			return this.m_entries[index];
		}
	}

	public IList<MsoOptionsList.OptionEntry> Entries
	{
		get
		{
			return this.m_entries;
		}
	}

	public void Add(MsoOptionsList.OptionEntry entry)
	{
		this.m_entries.Add(entry);
	}

	/// <summary>
	/// Each item is cast to OptionEntry, so any other type throws InvalidCastException. Items are
	/// appended unsorted and without a duplicate check.
	/// </summary>
	public void AddRange(ICollection entries)
	{
		IEnumerator enumerator = entries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				MsoOptionsList.OptionEntry item = (MsoOptionsList.OptionEntry)enumerator.Current;
				this.Add(item);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Replaces the first entry with the same id. When no entry matches, IndexOf gives Count and
	/// the entry is appended at the end, unsorted.
	/// </summary>
	public void AddOrReplace(MsoOptionsList.OptionEntry entry)
	{
		int num = this.IndexOf(entry);
		if (num == this.m_entries.Count)
		{
			this.m_entries.Add(entry);
			return;
		}
		this.m_entries[num] = entry;
	}

	public void InsertSorted(MsoOptionsList.OptionEntry entry)
	{
		// The scan assumes ascending ids. Example: in 2, 5, 9, inserting 5 replaces index 1 and
		// inserting 6 goes to index 2.
		int i = 0;
		int count = this.m_entries.Count;
		MsoOptions optionId = entry.OptionId;
		while (i < count && this.m_entries[i].OptionId < optionId)
		{
			i++;
		}
		if (i >= count)
		{
			this.m_entries.Add(entry);
			return;
		}
		if (this.m_entries[i].OptionId != optionId)
		{
			this.m_entries.Insert(i, entry);
			return;
		}
		this.m_entries[i] = entry;
	}

	private int IndexOf(MsoOptionsList.OptionEntry entry)
	{
		return this.IndexOf(entry.OptionId);
	}

	/// <summary>
	/// Removes only the first matching entry and does nothing when none matches.
	/// </summary>
	public void Remove(int optionId)
	{
		int i = 0;
		int count = this.m_entries.Count;
		while (i < count)
		{
			MsoOptionsList.OptionEntry entry = this.m_entries[i];
			if ((int)entry.OptionId == optionId)
			{
				this.m_entries.RemoveAt(i);
				return;
			}
			i++;
		}
	}

	public int IndexOf(MsoOptions optionId)
	{
		int i = 0;
		int count = this.m_entries.Count;
		while (i < count)
		{
			MsoOptionsList.OptionEntry entry = this.m_entries[i];
			if (entry.OptionId == optionId)
			{
				return i;
			}
			i++;
		}
		// Reaching here means no match, and Count is returned rather than -1.
		return i;
	}

	internal class OptionEntry : ICloneable
	{
		private ushort m_optionId;

		private bool m_extendedFlag;

		private bool m_isComplex;

		private uint m_value;

		private byte[] m_payload;

		public MsoOptions OptionId
		{
			get
			{
				return (MsoOptions)this.m_optionId;
			}
			set
			{
				this.m_optionId = (ushort)value;
			}
		}

		public bool ExtendedFlag
		{
			get
			{
				return this.m_extendedFlag;
			}
			set
			{
				this.m_extendedFlag = value;
			}
		}

		public bool IsComplex
		{
			get
			{
				return this.m_isComplex;
			}
			set
			{
				this.m_isComplex = value;
			}
		}

		public uint Value
		{
			get
			{
				return this.m_value;
			}
			set
			{
				this.m_value = value;
			}
		}

		public int ValueAsInt
		{
			get
			{
				return (int)this.m_value;
			}
			set
			{
				this.m_value = (uint)value;
			}
		}

		public byte[] Payload
		{
			get
			{
				return this.m_payload;
			}
			set
			{
				this.m_payload = value;
			}
		}

		public byte[] ToBytes()
		{
			byte[] array = new byte[MsoOptionsList.OptionEntry.GetHeaderSize];
			// Bits 0 to 13 hold the id (mask 16383), bit 14 the extended flag and bit 15 the
			// complex flag. Example: id 0x0180 when complex becomes 0x8180. BitConverter writes in
			// machine byte order.
			ushort num = (ushort)(this.m_optionId & 16383);
			if (this.m_extendedFlag)
			{
				num += 16384;
			}
			if (this.m_isComplex)
			{
				num += 32768;
			}
			BitConverter.GetBytes(num).CopyTo(array, 0);
			BitConverter.GetBytes(this.m_value).CopyTo(array, 2);
			return array;
		}

		public static int GetHeaderSize
		{
			get
			{
				return 6;
			}
		}

		public OptionEntry()
		{
		}

		/// <summary>
		/// Advances the caller's offset by exactly 6, so entries can be read back to back from one
		/// array.
		/// </summary>
		public OptionEntry(byte[] data, ref int offset)
		{
			ushort num = BitConverter.ToUInt16(data, offset);
			this.m_optionId = (ushort)(num & 16383);
			this.m_extendedFlag = (((int)num & 16384) != 0);
			this.m_isComplex = (((int)num & 32768) != 0);
			offset += 2;
			this.m_value = BitConverter.ToUInt32(data, offset);
			offset += 4;
		}

		public OptionEntry(Stream stream)
		{
			ushort num = MsoRecordBase.__n6b86b273ff34fce19d6b804e(stream);
			// The 16-bit word is split the same way as in the array constructor.
			this.m_optionId = (ushort)(num & 16383);
			this.m_extendedFlag = (((int)num & 16384) != 0);
			this.m_isComplex = (((int)num & 32768) != 0);
			this.m_value = MsoRecordBase.esg(stream);
		}

		public void ReadPayloadFrom(byte[] data, ref int offset)
		{
			if (this.IsComplex)
			{
				// A negative offset or a value longer than the rest of the array is rejected. A
				// non-complex entry leaves the payload and offset untouched.
				if (offset < 0 || (long)this.Value > (long)data.Length - offset)
				{
					throw new InvalidDataException("Complex option data exceeds the available data.");
				}
				this.m_payload = new byte[(long)this.Value];
				Array.Copy(data, offset, this.m_payload, 0, (int)this.Value);
				offset += (int)this.Value;
			}
		}

		public void ReadPayload(Stream stream)
		{
			if (this.IsComplex)
			{
				// Values above int.MaxValue are rejected before the cast. The remaining-length
				// check runs only on seekable streams.
				if (this.Value > int.MaxValue || (stream.CanSeek && (long)this.Value > stream.Length - stream.Position))
				{
					throw new InvalidDataException("Complex option data exceeds the available data.");
				}
				int count = (int)this.Value;
				this.m_payload = new byte[count];
				stream.Read(this.m_payload, 0, count);
			}
		}

		public object Clone()
		{
			// MemberwiseClone would share the payload array, so a non-null payload is replaced
			// with ArrayCopier.was's result.
			MsoOptionsList.OptionEntry result = (MsoOptionsList.OptionEntry)base.MemberwiseClone();
			if (this.m_payload != null)
			{
				result.m_payload = ArrayCopier.was(this.m_payload);
			}
			return result;
		}
	}
}
