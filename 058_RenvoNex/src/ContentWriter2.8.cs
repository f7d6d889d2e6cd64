/*
 * Keeps a stack of nested state levels in which a new level shares its parent's data until it
 * first writes, and only then gets its own copy. Push just raises Depth and the share counts on
 * the three live tops (TopEntry, TopRecord, Current). Before a setter changes Current,
 * PrepareWrite saves the shared Slot onto Slots. Pop lowers each count and restores the saved copy
 * once a count reaches zero. DisplayState holds a flat set of display values with index-based
 * setters and a Reset.
 */
using System;

internal partial class BytecodeCompiler : BaseCodec, IDisposable
{
	internal partial struct TokenReader
	{
		/// <summary>
		/// Count is how many nesting levels share this entry; Pop restores the saved entry from
		/// Entries when it drops to zero.
		/// </summary>
		internal struct StackEntry
		{
			internal short Count;

			internal ItemStatus Value;
		}

		/// <summary>
		/// Each byte value is set explicitly, so the order of the members has no effect on the
		/// encoding; Nop is 0.
		/// </summary>
		internal enum Instruction : byte
		{
			Nop,
			Push = 2,
			Halt = 9,
			Load = 1,
			Store = 10,
			Jump = 3,
			Return = 8,
			Call = 7,
			Compare = 5,
			Add = 6,
			Subtract = 4
		}

		[Flags]
		internal enum FrameFlags : byte
		{
			None,
			Visible = 1,
			Enabled = 2
		}

		internal enum ItemKind : byte
		{
			Primary,
			Secondary = 1
		}

		/// <summary>
		/// Refs plays the same sharing role for TopRecord that Count plays for entries and slots.
		/// </summary>
		internal struct Record
		{
			internal short Refs;

			internal Attributes2 Attr;

			internal short Offset;

			internal short Span;

			internal short Gap;

			internal int Start;

			internal int Limit;
		}

		/// <summary>
		/// Each member except Plain is a separate bit, so values combine with bitwise OR; Plain is
		/// 0, meaning no bits set.
		/// </summary>
		[Flags]
		internal enum Attributes2 : ushort
		{
			Bold = 1,
			Italic = 4,
			Hidden = 0x200,
			Underline = 2,
			Locked = 0x400,
			Strike = 8,
			Plain = 0,
			Ghost = 0x100,
			Invisible = 0x80,
			Reversed = 0x20,
			Selected = 0x40,
			Dashed = 0x10
		}

		internal struct Slot
		{
			internal short Count;

			internal FrameFlags Flags;

			internal byte Mode;

			internal short Low;

			internal short High;

			internal short Pad;

			internal short Extra;

			internal short Tail;

			internal Channel<byte> Bytes;

			internal Channel<int> Ints;

			internal Channel<byte> Alt;

			internal int Tag;

			internal short Index;

			internal byte First;

			internal byte Second;
		}

		/// <summary>
		/// Like every setter here, this calls PrepareWrite only when the value really changes, so
		/// writing an unchanged value never splits a shared slot.
		/// </summary>
		internal void SetTag(int value)
		{
			if (Current.Tag != value)
			{
				PrepareWrite();
				Current.Tag = value;
			}
		}

		internal byte GetRed()
		{
			return Current.Bytes.Primary;
		}

		/// <summary>
		/// Example: after Push, Current.Count is 2 and Primary is 0; SetRed(5) saves the slot with
		/// Count 1 into Slots, sets Current.Count to 1 and writes 5; Pop then takes Count to 0 and
		/// restores the saved Primary of 0.
		/// </summary>
		internal void SetRed(byte value)
		{
			if (Current.Bytes.Primary != value)
			{
				PrepareWrite();
				Current.Bytes.Primary = value;
			}
		}

		internal byte GetGreen()
		{
			return Current.Bytes.Tertiary;
		}

		internal void SetGreen(byte value)
		{
			if (Current.Bytes.Tertiary != value)
			{
				PrepareWrite();
				Current.Bytes.Tertiary = value;
			}
		}

		internal byte GetBlue()
		{
			return Current.Bytes.Secondary;
		}

		internal void SetBlue(byte value)
		{
			if (Current.Bytes.Secondary != value)
			{
				PrepareWrite();
				Current.Bytes.Secondary = value;
			}
		}

		internal byte GetOpacity()
		{
			return Current.Bytes.Quaternary;
		}

		internal void SetOpacity(byte value)
		{
			if (Current.Bytes.Quaternary != value)
			{
				PrepareWrite();
				Current.Bytes.Quaternary = value;
			}
		}

		internal int GetWidth()
		{
			return Current.Ints.Primary;
		}

		internal void SetWidth(int value)
		{
			if (Current.Ints.Primary != value)
			{
				PrepareWrite();
				Current.Ints.Primary = value;
			}
		}

		internal int GetHeight()
		{
			return Current.Ints.Tertiary;
		}

		internal void SetHeight(int value)
		{
			if (Current.Ints.Tertiary != value)
			{
				PrepareWrite();
				Current.Ints.Tertiary = value;
			}
		}

		internal int GetX()
		{
			return Current.Ints.Secondary;
		}

		internal void SetX(int value)
		{
			if (Current.Ints.Secondary != value)
			{
				PrepareWrite();
				Current.Ints.Secondary = value;
			}
		}

		internal int GetY()
		{
			return Current.Ints.Quaternary;
		}

		internal void SetY(int value)
		{
			if (Current.Ints.Quaternary != value)
			{
				PrepareWrite();
				Current.Ints.Quaternary = value;
			}
		}

		internal byte GetAlpha()
		{
			return Current.Alt.Primary;
		}

		internal void SetAlpha(byte value)
		{
			if (Current.Alt.Primary != value)
			{
				PrepareWrite();
				Current.Alt.Primary = value;
			}
		}

		internal byte GetMask()
		{
			return Current.Alt.Tertiary;
		}

		internal void SetMask(byte value)
		{
			if (Current.Alt.Tertiary != value)
			{
				PrepareWrite();
				Current.Alt.Tertiary = value;
			}
		}

		internal byte GetFlagsByte()
		{
			return Current.Alt.Secondary;
		}

		internal void SetFlagsByte(byte value)
		{
			if (Current.Alt.Secondary != value)
			{
				PrepareWrite();
				Current.Alt.Secondary = value;
			}
		}

		internal byte GetAttrByte()
		{
			return Current.Alt.Quaternary;
		}

		internal void SetAttrByte(byte value)
		{
			if (Current.Alt.Quaternary != value)
			{
				PrepareWrite();
				Current.Alt.Quaternary = value;
			}
		}

		/// <summary>
		/// If the top is shared (Count above 1) or nothing is saved, the top's value is what the
		/// level below sees; otherwise the top is private and the level below's value is the last
		/// saved entry.
		/// </summary>
		internal ItemStatus GetTile()
		{
			if (TopEntry.Count > 1 || EntryCount == 0)
			{
				return TopEntry.Value;
			}
			return Entries[EntryCount - 1].Value;
		}

		/// <summary>
		/// Uses the same rule as GetTile, applied to TopRecord and Records.
		/// </summary>
		internal short GetSize()
		{
			if (TopRecord.Refs > 1 || RecordCount == 0)
			{
				return TopRecord.Offset;
			}
			return Records[RecordCount - 1].Offset;
		}

		/// <summary>
		/// Setting all three counts to 1 makes the tops private, so ResetState and ResetRecord
		/// overwrite them without saving a copy for outer levels.
		/// </summary>
		internal void Reset()
		{
			TopEntry.Count = 1;
			TopRecord.Refs = 1;
			Current.Count = 1;
			ResetState();
			ResetRecord();
			set_Timer(default(ItemStatus));
		}

		/// <summary>
		/// Channels 1–3 select one component each; channel 0 and any value above 3 fall to the
		/// default and read red, while SetChannel ignores values above 3.
		/// </summary>
		internal byte GetChannel(byte channel)
		{
			switch (channel)
			{
			case 1:
				return GetBlue();
			case 2:
				return GetGreen();
			case 3:
				return GetOpacity();
			default:
				return GetRed();
			}
		}

		internal void SetChannel(byte channel, byte value)
		{
			switch (channel)
			{
			case 0:
				SetRed(value);
				break;
			case 1:
				SetBlue(value);
				break;
			case 2:
				SetGreen(value);
				break;
			case 3:
				SetOpacity(value);
				break;
			}
		}

		/// <summary>
		/// Channel numbers follow GetChannel: 1 reads Secondary, 2 Tertiary, 3 Quaternary, and
		/// anything else Primary.
		/// </summary>
		internal int GetValue(byte channel)
		{
			switch (channel)
			{
			case 1:
				return GetX();
			case 2:
				return GetHeight();
			case 3:
				return GetY();
			default:
				return GetWidth();
			}
		}

		internal void SetValue(byte channel, int value)
		{
			switch (channel)
			{
			case 0:
				SetWidth(value);
				break;
			case 1:
				SetX(value);
				break;
			case 2:
				SetHeight(value);
				break;
			case 3:
				SetY(value);
				break;
			}
		}

		/// <summary>
		/// Uses the same channel numbering on the Alt channel.
		/// </summary>
		internal byte GetBits(byte channel)
		{
			switch (channel)
			{
			case 1:
				return GetFlagsByte();
			case 2:
				return GetMask();
			case 3:
				return GetAttrByte();
			default:
				return GetAlpha();
			}
		}

		internal void SetBits(byte channel, byte value)
		{
			switch (channel)
			{
			case 0:
				SetAlpha(value);
				break;
			case 1:
				SetFlagsByte(value);
				break;
			case 2:
				SetMask(value);
				break;
			case 3:
				SetAttrByte(value);
				break;
			}
		}

		/// <summary>
		/// Writes both the live record and the last saved one, so the level below sees the new
		/// Offset as well, with no copy made.
		/// </summary>
		internal void SetSize(short value)
		{
			TopRecord.Offset = value;
			if (RecordCount > 0)
			{
				Records[RecordCount - 1].Offset = value;
			}
		}

		/// <summary>
		/// TrimRecords runs first so that a shared record is saved for the outer levels before its
		/// fields are cleared.
		/// </summary>
		internal void ResetRecord()
		{
			TrimRecords();
			TopRecord.Attr = Attributes2.Plain;
			TopRecord.Offset = 0;
			TopRecord.Span = BaseLevel;
			TopRecord.Gap = 0;
			TopRecord.Start = 0;
			TopRecord.Limit = 16777215;
		}

		/// <summary>
		/// Ints are filled with -1 and Index is -1, while the byte channels are filled with 0; Tag
		/// gets 16777215, the same value used for Limit.
		/// </summary>
		internal void ResetState()
		{
			PrepareWrite();
			Current.Flags = FrameFlags.None;
			Current.Mode = 0;
			Current.Extra = 0;
			Current.Tail = 0;
			Current.High = 0;
			Current.Pad = 0;
			Current.Low = 0;
			Current.Index = -1;
			Current.First = 0;
			Current.Second = 0;
			Current.Tag = 16777215;
			Current.Bytes.SetAll(0);
			Current.Ints.SetAll(-1);
			Current.Alt.SetAll(0);
		}

		/// <summary>
		/// No data is copied here; the raised counts mark the tops as shared until a write forces a
		/// copy.
		/// </summary>
		internal void Push()
		{
			Depth++;
			TopEntry.Count = (short)(TopEntry.Count + 1);
			TopRecord.Refs = (short)(TopRecord.Refs + 1);
			Current.Count = (short)(Current.Count + 1);
		}

		/// <summary>
		/// Does nothing at depth 1 or below, so the base level is never popped. Restoring a record
		/// sets Dirty.
		/// </summary>
		internal void Pop()
		{
			if (Depth <= 1)
			{
				return;
			}
			TopEntry.Count = (short)(TopEntry.Count - 1);
			if (TopEntry.Count == 0)
			{
				EntryCount--;
				TopEntry = Entries[EntryCount];
			}
			TopRecord.Refs = (short)(TopRecord.Refs - 1);
			if (TopRecord.Refs == 0)
			{
				RecordCount--;
				TopRecord = Records[RecordCount];
				Dirty = true;
			}
			Current.Count = (short)(Current.Count - 1);
			if (Current.Count == 0)
			{
				SlotCount--;
				Current = Slots[SlotCount];
			}
			Depth--;
		}

		/// <summary>
		/// Records the current Depth in Length.
		/// </summary>
		internal void Mark()
		{
			Length = Depth;
		}

		/// <summary>
		/// Sets Dirty whether or not a copy was saved.
		/// </summary>
		private void TrimRecords()
		{
			if (TopRecord.Refs > 1)
			{
				GrowRecords();
			}
			Dirty = true;
		}

		/// <summary>
		/// The saved copy keeps Refs minus 1 for the outer levels and the top becomes private; for
		/// example, Refs 3 is saved as 2 and the top gets 1.
		/// </summary>
		private void GrowRecords()
		{
			if (Records == null || RecordCount == Records.Length)
			{
				Record[] grown;
				if (Records == null)
				{
					grown = new Record[8];
				}
				else
				{
					// Capacity starts at 8 and doubles each time the array is full, so appends
					// take amortized constant time.
					grown = new Record[RecordCount * 2];
					Array.Copy(Records, 0, grown, 0, RecordCount);
				}
				Records = grown;
			}
			Records[RecordCount] = TopRecord;
			Records[RecordCount].Refs = (short)(Records[RecordCount].Refs - 1);
			RecordCount++;
			TopRecord.Refs = 1;
		}

		/// <summary>
		/// A count of 1 means only this level holds Current, so it can be changed in place.
		/// </summary>
		private void PrepareWrite()
		{
			if (Current.Count > 1)
			{
				GrowSlots();
			}
		}

		/// <summary>
		/// Slots start at 4 and double; the saved slot keeps Count minus 1 and Current becomes
		/// private.
		/// </summary>
		private void GrowSlots()
		{
			if (Slots == null || SlotCount == Slots.Length)
			{
				Slot[] grown;
				if (Slots == null)
				{
					grown = new Slot[4];
				}
				else
				{
					grown = new Slot[SlotCount * 2];
					Array.Copy(Slots, 0, grown, 0, SlotCount);
				}
				Slots = grown;
			}
			Slots[SlotCount] = Current;
			Slots[SlotCount].Count = (short)(Slots[SlotCount].Count - 1);
			SlotCount++;
			Current.Count = 1;
		}

		/// <summary>
		/// Splits TopEntry only when another level shares it.
		/// </summary>
		private void TrimEntries()
		{
			if (TopEntry.Count > 1)
			{
				GrowEntries();
			}
		}

		/// <summary>
		/// Entries start at 16 and double, using the same save-and-privatize steps as GrowRecords.
		/// </summary>
		private void GrowEntries()
		{
			if (Entries == null || EntryCount == Entries.Length)
			{
				StackEntry[] grown;
				if (Entries == null)
				{
					grown = new StackEntry[16];
				}
				else
				{
					grown = new StackEntry[EntryCount * 2];
					Array.Copy(Entries, 0, grown, 0, EntryCount);
				}
				Entries = grown;
			}
			Entries[EntryCount] = TopEntry;
			Entries[EntryCount].Count = (short)(Entries[EntryCount].Count - 1);
			EntryCount++;
			TopEntry.Count = 1;
		}
	}

	internal partial struct DisplayState
	{
		internal bool Ready;

		internal bool Locked;

		internal short Left;

		internal short Top;

		internal short Right;

		internal int Limit;

		internal Counter<byte> Bytes;

		internal Counter<int> Ints;

		internal Counter<byte> Alt;

		internal short Count;

		internal Layer[] Layers;

		internal short Tail;

		internal Cursor Brush;

		internal Cursor Pen;

		internal Cursor Font;

		/// <summary>
		/// Indexes 4 to 9 map to First through Sixth of Alt; any other index changes nothing.
		/// </summary>
		internal void SetFlagsByte(byte index, byte value)
		{
			switch (index)
			{
			case 4:
				Alt.First = value;
				break;
			case 5:
				Alt.Second = value;
				break;
			case 6:
				Alt.Third = value;
				break;
			case 7:
				Alt.Fourth = value;
				break;
			case 8:
				Alt.Fifth = value;
				break;
			case 9:
				Alt.Sixth = value;
				break;
			}
		}

		/// <summary>
		/// Uses the same index mapping on Bytes.
		/// </summary>
		internal void SetPixelByte(byte index, byte value)
		{
			switch (index)
			{
			case 4:
				Bytes.First = value;
				break;
			case 5:
				Bytes.Second = value;
				break;
			case 6:
				Bytes.Third = value;
				break;
			case 7:
				Bytes.Fourth = value;
				break;
			case 8:
				Bytes.Fifth = value;
				break;
			case 9:
				Bytes.Sixth = value;
				break;
			}
		}

		/// <summary>
		/// Uses the same index mapping on Ints.
		/// </summary>
		internal void SetPixelInt(byte index, int value)
		{
			switch (index)
			{
			case 4:
				Ints.First = value;
				break;
			case 5:
				Ints.Second = value;
				break;
			case 6:
				Ints.Third = value;
				break;
			case 7:
				Ints.Fourth = value;
				break;
			case 8:
				Ints.Fifth = value;
				break;
			case 9:
				Ints.Sixth = value;
				break;
			}
		}

		/// <summary>
		/// ResetFrom(0) is called only when Layers has been allocated, so a state without layers
		/// resets without touching them.
		/// </summary>
		internal void Reset()
		{
			Ready = true;
			Locked = false;
			Left = 0;
			Top = 0;
			Right = 0;
			Limit = 16777215;
			Bytes.SetAll(0);
			Ints.SetAll(0);
			Alt.SetAll(0);
			Count = 0;
			if (Layers != null)
			{
				ResetFrom(0);
			}
		}
	}
}
