using System;
using System.Collections.Generic;

internal abstract class CodeEmitter : RtfConversionStep
{
	internal struct Slot
	{
		internal ByteCategory Op;

		internal TagCode Handle;

		internal byte Flags;

		internal int StateId;

		internal BitPairSet ValueBuffer;

		internal BitFlags LabelSet;

		internal Entry[] Items;

		internal bool IsEnd
		{
			get
			{
				return Op == (ByteCategory)30;
			}
		}

		internal bool IsClosing
		{
			get
			{
				return Op == (ByteCategory)31;
			}
		}

		internal bool IsTerminal
		{
			get
			{
				if (Op != (ByteCategory)31)
				{
					return Op == (ByteCategory)0;
				}
				return true;
			}
		}

		internal ByteCategory Opcode
		{
			get
			{
				return Op;
			}
			set
			{
				Op = value;
			}
		}

		internal BitPairSet Values
		{
			get
			{
				return ValueBuffer;
			}
			set
			{
				ValueBuffer = value;
			}
		}

		internal BitFlags Labels
		{
			get
			{
				return LabelSet;
			}
			set
			{
				LabelSet = value;
			}
		}

		internal void Clear()
		{
			this = default(Slot);
		}
	}

	internal Slot[] Slots;

	internal int Depth;

	internal bool AtEnd;

	internal RowIndex PrimaryBuffer;

	internal bool IsInclusive;

	private Dictionary<string, OperandValue> symbolCache;

	internal int ActiveId;

	internal ItemList Tracker;

	internal bool IsFrozen;

	private bool dirty;

	internal CodeBackend Backend;

	internal RowIndex SecondaryBuffer;

	internal bool IsLocked;

	internal CodeEmitter()
	{
		Backend = new CodeBackend();
		Slots = new Slot[16];
		PrimaryBuffer = new RowIndex(Backend);
		SecondaryBuffer = new RowIndex(Backend);
		Tracker = new ItemList(Backend);
		symbolCache = new Dictionary<string, OperandValue>(StringComparer.OrdinalIgnoreCase);
	}

	internal CodeEmitter(CodeBackend backend)
	{
		Backend = backend;
		Slots = new Slot[16];
		PrimaryBuffer = new RowIndex(Backend);
		SecondaryBuffer = new RowIndex(Backend);
		Tracker = new ItemList(Backend);
		symbolCache = new Dictionary<string, OperandValue>(StringComparer.OrdinalIgnoreCase);
	}

	internal void Finish(int value)
	{
		// Every value write goes into an end-marker slot, with the slot closed first so the
		// backend receives its properties before the value.
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.kes(value);
	}

	internal void WriteChars(char[] buffer, int start, int count)
	{
		Backend.ket(buffer, start, count);
	}

	internal void WriteInt(int value)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.keu(value);
	}

	internal void WriteSpan(char[] buffer, int start, int count)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.kew(buffer, start, count);
	}

	internal void WriteWord(int value)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.kev(value);
	}

	internal void WriteByte(int value)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.kex(value);
	}

	internal void MarkDirty()
	{
		// Pops everything above the root slot and then closes the root node the same way
		// CommitSlot does, while leaving slot 0 on the stack.
		while (Depth > 1)
		{
			TrimStack();
		}
		Backend.kee[Slots[0].StateId].kfm = Backend.key();
		Backend.kee[Slots[0].StateId].kfg &= (CodeBackend.NodeFlags)254;
		Backend.kee[Slots[0].StateId].kfg |= (CodeBackend.NodeFlags)4;
		dirty = true;
	}

	internal void TrimStack()
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		PopSlot();
	}

	protected void EmitOpcode(ByteCategory opcode)
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		// Searches downward from the top and stops at index 1, so the root slot is never removed,
		// and only the nearest match is removed.
		for (int i = Depth - 1; i > 0; i--)
		{
			if (Slots[i].Op == opcode)
			{
				RemoveSlot(i);
				break;
			}
		}
	}

	protected void EmitHandle(TagCode handle)
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		for (int i = Depth - 1; i > 0; i--)
		{
			if (Slots[i].Handle == handle)
			{
				RemoveSlot(i);
				break;
			}
		}
	}

	internal void EmitRange(int offset)
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		// offset 0 removes the topmost counted slot. Callers must keep Depth - 1 - offset at 1 or
		// more to keep the root.
		RemoveSlot(Depth - 1 - offset);
	}

	protected TreeCursor EmitBlock(ByteCategory opcode)
	{
		TreeCursor cursor = Backend.ket(opcode, null);
		cursor.SetSize(cursor.GetWeight());
		cursor.Deactivate();
		return cursor;
	}

	/// <summary>
	/// Moves the pending properties in PrimaryBuffer into slot index, then always clears the buffer
	/// and sets AtEnd, so a second call before the next push does nothing. When the slot owns a
	/// node, the node gets the slot's own properties only if no lower slot back to the last node
	/// owner is stateless; otherwise the properties of the whole run are merged into it.
	/// </summary>
	private void CloseSlot(int index)
	{
		PrimaryBuffer.ExportAll(out Slots[index].Items, out Slots[index].ValueBuffer, out Slots[index].LabelSet);
		if (Slots[index].StateId != 0)
		{
			CodeBackend.Cell[] cells = Backend.kee;
			int stateId = Slots[index].StateId;
			// Walks down past stateless slots to find the first slot after the nearest lower node
			// owner. For example, with StateIds [5, 0, 0, 9] and index 3, start ends at 1, so
			// slots 1 to 3 are merged.
			int start = index - 1;
			while (start >= 0 && Slots[start].StateId == 0)
			{
				start--;
			}
			start++;
			if (start >= index)
			{
				Entry[] items = Slots[index].Items;
				if (items != null)
				{
					for (int j = 0; j < items.Length; j++)
					{
						OperandValue value = items[j].Value;
						if (value.ndm())
						{
							Backend.kev(items[j].Value);
						}
					}
				}
				cells[stateId].kfo = Slots[index].ValueBuffer;
				cells[stateId].kfp = Slots[index].LabelSet;
				cells[stateId].kfq = Slots[index].Items;
			}
			else
			{
				for (int i = start; i <= index; i++)
				{
					PrimaryBuffer.CollectEntries(-2, Slots[i].ValueBuffer, Slots[i].Items);
				}
				PrimaryBuffer.ExportAll(out cells[stateId].kfq, out cells[stateId].kfo, out cells[stateId].kfp);
			}
		}
		PrimaryBuffer.Clear();
		AtEnd = true;
	}

	internal EntryHandle FetchEntry(OperandValue value)
	{
		return Backend.ket(value);
	}

	internal char[] ReadChars()
	{
		return Backend.kew();
	}

	internal ChildEntry ReadSymbol(OperandValue value)
	{
		return Backend.kew(value);
	}

	internal SlotRef GetLocation(int index)
	{
		return Backend.kez(index);
	}

	/// <summary>
	/// Starts a fresh document with a single root slot whose node becomes the active parent. AtEnd
	/// is true because no properties are pending yet.
	/// </summary>
	private void Reset()
	{
		Depth = 0;
		PrimaryBuffer.Clear();
		SecondaryBuffer.Clear();
		IsLocked = false;
		Tracker.Flush();
		IsFrozen = false;
		symbolCache.Clear();
		ActiveId = Backend.kex().GetIndex();
		Slots[Depth].Op = (ByteCategory)1;
		Slots[Depth].StateId = Backend.kex().GetIndex();
		Depth++;
		IsInclusive = false;
		AtEnd = true;
		dirty = false;
	}

	internal TreeCursor EndBuild()
	{
		Reset();
		return EmitInstruction((ByteCategory)3, false).Reference();
	}

	internal TreeCursor BuildPair()
	{
		Reset();
		TableCursor cursor = EmitInstruction((ByteCategory)2, false);
		EmitInstruction((ByteCategory)31, false);
		// The default font and size are written into the slot that the preceding opcode-31 push
		// left on top.
		Top.WriteItems((PriorityLevel)0, 22, LookupCached(false, "Times New Roman"));
		Top.WriteItems((PriorityLevel)0, 21, new OperandValue((ValueKind)2, 11));
		return cursor.Reference();
	}

	internal TableCursor EmitInstruction(ByteCategory opcode, bool inclusive)
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		return new TableCursor(this, PushSlot(opcode, inclusive, null));
	}

	internal TableCursor EmitWithHandle(ByteCategory opcode, bool inclusive, PropertyMap properties, SlotRef slotRef, TagCode handle)
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		int index = PushSlot(opcode, inclusive, properties);
		if (!slotRef.IsRoot())
		{
			slotRef.Acquire();
			PrimaryBuffer.EmitBucket(10, slotRef.GetSlot());
		}
		Slots[index].Handle = handle;
		return new TableCursor(this, index);
	}

	internal TableCursor EmitWithByte(ByteCategory opcode, bool inclusive, PropertyMap properties, SlotRef slotRef, byte flags)
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		int index = PushSlot(opcode, inclusive, properties);
		if (!slotRef.IsRoot())
		{
			slotRef.Acquire();
			PrimaryBuffer.EmitBucket(10, slotRef.GetSlot());
		}
		Slots[index].Flags = flags;
		return new TableCursor(this, index);
	}

	internal void Flush()
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		FlushPending();
	}

	private void PopSlot()
	{
		CommitSlot(Depth - 1);
		Depth--;
	}

	private void RemoveSlot(int index)
	{
		// Commit first: Array.Copy overwrites slot index with the one above it, losing the items
		// and StateId.
		CommitSlot(index);
		Array.Copy(Slots, index + 1, Slots, index, Depth - index - 1);
		Depth--;
	}

	/// <summary>
	/// Makes sure an inclusive end-marker slot is on top. If one is already there, it returns, so
	/// repeated writes share one marker instead of stacking more.
	/// </summary>
	private void FlushPending()
	{
		if (IsInclusive && Slots[Depth].IsEnd)
		{
			return;
		}
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		PushSlot((ByteCategory)30, true, null);
	}

	/// <summary>
	/// Releases the slot's item values that need releasing, then finalises its node. Must run
	/// before the slot is popped or shifted out, or the node and its values stay open.
	/// </summary>
	private void CommitSlot(int index)
	{
		if (Slots[index].Items != null)
		{
			for (int i = 0; i < Slots[index].Items.Length; i++)
			{
				OperandValue value = Slots[index].Items[i].Value;
				if (value.ndm())
				{
					Backend.kex(Slots[index].Items[i].Value);
				}
			}
			Slots[index].Items = null;
		}
		if (Slots[index].StateId != 0)
		{
			Backend.kee[Slots[index].StateId].kfm = Backend.key();
			Backend.kee[Slots[index].StateId].kfg &= (CodeBackend.NodeFlags)254;
			Backend.kee[Slots[index].StateId].kfg |= (CodeBackend.NodeFlags)4;
			if (Slots[index].StateId == ActiveId)
			{
				for (int j = index - 1; j >= 0; j--)
				{
					if (Slots[j].StateId != 0)
					{
						ActiveId = Slots[j].StateId;
						break;
					}
				}
			}
		}
		Backend.kes();
		IsInclusive = false;
	}

	/// <summary>
	/// Opens a slot at Depth. An inclusive push leaves Depth unchanged and only sets IsInclusive,
	/// so the slot sits just above the counted stack until CommitSlot clears the flag. This is why
	/// so many callers pick between Depth and Depth - 1.
	/// </summary>
	private int PushSlot(ByteCategory opcode, bool inclusive, PropertyMap properties)
	{
		int index = Depth;
		if (index == Slots.Length)
		{
			// Capacity doubles while below 2048, then jumps straight to 4096: 16, 32, 64 and so on
			// up to 2048, then 4096. When already at 4096, the size stays at 4096.
			int size = ((2048 > Slots.Length) ? (Slots.Length * 2) : 4096);
			Slot[] destinationArray = new Slot[size];
			Array.Copy(Slots, 0, destinationArray, 0, Depth);
			Slots = destinationArray;
		}
		Backend.kes();
		Slots[index].Op = opcode;
		Slots[index].Handle = (TagCode)0;
		Slots[index].Flags = 0;
		Slots[index].ValueBuffer.Clear();
		Slots[index].LabelSet.Reset();
		Slots[index].Items = null;
		// Terminal opcodes get no backend node, and StateId 0 is the marker that every other
		// method checks for "no node".
		if (Slots[index].IsTerminal)
		{
			Slots[index].StateId = 0;
		}
		else
		{
			TreeCursor cursor = Backend.ket(opcode, properties);
			Backend.kee[cursor.GetIndex()].kfg |= (CodeBackend.NodeFlags)1;
			Slots[index].StateId = cursor.GetIndex();
			// The new node hangs under the current ActiveId and then becomes active itself.
			// CommitSlot restores ActiveId from the nearest lower node owner.
			TreeCursor.AttachChild(Backend, ActiveId, cursor.GetIndex());
			ActiveId = cursor.GetIndex();
		}
		if (!inclusive)
		{
			Depth++;
		}
		IsInclusive = inclusive;
		AtEnd = false;
		return index;
	}

	internal OperandValue LookupToken(bool flag, CharSpan span)
	{
		if (span.Count != 0)
		{
			return LookupCached(flag, span.ToString());
		}
		return OperandValue.ncw;
	}

	internal OperandValue LookupCached(bool flag, string name)
	{
		// Null or empty names are returned as ncw without a backend lookup.
		if (string.IsNullOrEmpty(name))
		{
			return OperandValue.ncw;
		}
		OperandValue value;
		if (symbolCache.TryGetValue(name, out value))
		{
			// A cached value is handed out again, so the backend gets another call on it for this
			// extra use when ndl says so.
			if (value.ndl())
			{
				Backend.kev(value);
			}
			return value;
		}
		ChildEntry entry = GetSymbolByName(flag, name);
		value = entry.gbx();
		// Only the first 100 distinct names are cached; later lookups still resolve but are
		// fetched from the backend each time. The cache ignores case, so differently cased names
		// share an entry.
		if (symbolCache.Count < 100)
		{
			entry.gcb();
			symbolCache.Add(name, value);
		}
		return value;
	}

	internal EntryHandle ResolveTarget(bool flag, out ColorSpace target)
	{
		EntryHandle handle = Backend.kev(flag);
		target = new ColorSpace(this, handle.Index);
		return handle;
	}

	internal ChildEntry GetSymbol(bool flag, CharSpan span)
	{
		return Backend.ket(flag, span.ToString());
	}

	internal ChildEntry GetSymbolByName(bool flag, string name)
	{
		return Backend.ket(flag, name);
	}

	internal ChildEntry GetRangeSymbol(bool flag, string text, int start, int length)
	{
		// Avoids a substring allocation when the range covers the whole text.
		string str = ((start != 0 || length != text.Length) ? text.Substring(start, length) : text);
		return Backend.ket(flag, str);
	}

	internal SlotRef ResolveString(bool flag, out FieldWriter writer)
	{
		SlotRef slotRef = Backend.ket(flag);
		writer = new FieldWriter(this, slotRef.GetSlot());
		return slotRef;
	}

	internal void Register(OperandValue value)
	{
		Backend.kex(value);
	}

	internal TableCursor Top
	{
		get
		{
			// When an inclusive slot is pending, it is the top; otherwise the top is the last
			// counted slot.
			return new TableCursor(this, IsInclusive ? Depth : (Depth - 1));
		}
	}

	internal TableCursor Last
	{
		get
		{
			return new TableCursor(this, Depth - 1);
		}
	}

	protected bool Dirty
	{
		get
		{
			return dirty;
		}
		set
		{
			dirty = value;
		}
	}

	internal TableCursor First
	{
		get
		{
			return new TableCursor(this, 0);
		}
	}

	internal CodeBackend Engine
	{
		get
		{
			return Backend;
		}
	}
}
