/*
 * Builds a node tree in a NodeTable from a stream of emit calls, using a stack of Slots with one
 * entry per open element. EmitInstruction and the EmitWith methods push a slot, which gets a node
 * attached under ActiveId unless its opcode is terminal. CloseSlot copies the properties gathered
 * in PrimaryBuffer into the slot and its node, and CommitSlot later stamps the node's text end and
 * releases the slot's items. An inclusive slot sits at Slots[Depth] without raising Depth and is
 * committed by the next emission, which keeps a text run (opcode 30) open across consecutive
 * writes. EndBuild or BuildPair must run first, because they reset the stack onto the root node.
 */
using System;
using System.Collections.Generic;

internal abstract class CodeEmitter : RtfConversionStep
{
	/// <summary>
	/// Stack entry for one open element: its opcode, an optional node index in StateId, and the
	/// properties that CloseSlot copies in.
	/// </summary>
	internal struct Slot
	{
		internal CalendarType Op;

		internal ContentType2 Handle;

		internal byte Flags;

		/// <summary>
		/// Index of the slot's node in Backend.Nodes; 0 means the slot has no node of its own, so
		/// its properties are merged into the next slot above it that has one.
		/// </summary>
		internal int StateId;

		internal SlotFlags ValueBuffer;

		internal FlagSet LabelSet;

		internal ValueEntry[] Items;

		internal bool IsEnd
		{
			get
			{
				return Op == (CalendarType)30;
			}
		}

		internal bool IsClosing
		{
			get
			{
				return Op == (CalendarType)31;
			}
		}

		/// <summary>
		/// Slots with opcode 31 or 0 get no node in PushSlot.
		/// </summary>
		internal bool IsTerminal
		{
			get
			{
				if (Op != (CalendarType)31)
				{
					return Op == 0;
				}
				return true;
			}
		}

		internal CalendarType Opcode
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

		internal SlotFlags Values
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

		internal FlagSet Labels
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

	/// <summary>
	/// Entries 0 to Depth-1 are open, and Slots[Depth] holds the inclusive slot while IsInclusive
	/// is set.
	/// </summary>
	internal Slot[] Slots;

	internal int Depth;

	/// <summary>
	/// False while PrimaryBuffer holds properties not yet copied into the top slot, so every emit
	/// path calls CloseSlot first in that case.
	/// </summary>
	internal bool AtEnd;

	internal SortedSegmentTable PrimaryBuffer;

	/// <summary>
	/// Set when the top slot was pushed inclusive, stored at Slots[Depth] without raising Depth;
	/// CommitSlot clears it.
	/// </summary>
	internal bool IsInclusive;

	/// <summary>
	/// Case-insensitive name-to-operand cache filled by LookupCached, capped at 100 entries and
	/// emptied by Reset.
	/// </summary>
	private Dictionary<string, Operand> symbolCache;

	/// <summary>
	/// Node index that new nodes are attached under; it moves down to the nearest remaining node
	/// when its slot is committed.
	/// </summary>
	internal int ActiveId;

	internal ElementList Tracker;

	internal bool IsFrozen;

	private bool dirty;

	internal NodeTable Backend;

	internal SortedSegmentTable SecondaryBuffer;

	internal bool IsLocked;

	/// <summary>
	/// Creates its own NodeTable, while the other constructor shares one that is passed in.
	/// </summary>
	internal CodeEmitter()
	{
		Backend = new NodeTable();
		Slots = new Slot[16];
		PrimaryBuffer = new SortedSegmentTable(Backend);
		SecondaryBuffer = new SortedSegmentTable(Backend);
		Tracker = new ElementList(Backend);
		symbolCache = new Dictionary<string, Operand>(StringComparer.OrdinalIgnoreCase);
	}

	internal CodeEmitter(NodeTable backend)
	{
		Backend = backend;
		Slots = new Slot[16];
		PrimaryBuffer = new SortedSegmentTable(Backend);
		SecondaryBuffer = new SortedSegmentTable(Backend);
		Tracker = new ElementList(Backend);
		symbolCache = new Dictionary<string, Operand>(StringComparer.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Shares a pattern with WriteInt, WriteSpan, WriteWord and WriteByte: open an op-30 run slot
	/// if needed, close its pending properties, then append to the backend. A second write in a row
	/// finds the run still inclusive with AtEnd set, so it appends to the same run node.
	/// </summary>
	internal void Finish(int value)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.AppendStartMarker(value);
	}

	/// <summary>
	/// Appends directly with no flush or close, so it neither opens nor ends a run.
	/// </summary>
	internal void WriteChars(char[] buffer, int start, int count)
	{
		Backend.AppendHiddenText(buffer, start, count);
	}

	internal void WriteInt(int value)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.AppendEndMarker(value);
	}

	internal void WriteSpan(char[] buffer, int start, int count)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.AppendText(buffer, start, count);
	}

	internal void WriteWord(int value)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.AppendSeparatorMarker(value);
	}

	internal void WriteByte(int value)
	{
		FlushPending();
		if (!AtEnd)
		{
			CloseSlot(Depth);
		}
		Backend.AppendGapMarker(value);
	}

	/// <summary>
	/// Pops every slot above the root, then stamps the root node as CommitSlot would, without
	/// releasing its items or breaking the run.
	/// </summary>
	internal void MarkDirty()
	{
		while (Depth > 1)
		{
			TrimStack();
		}
		Backend.Nodes[Slots[0].StateId].TextEnd = Backend.GetEnd();
		Backend.Nodes[Slots[0].StateId].Options &= (NodeTable.NodeFlags)254;
		Backend.Nodes[Slots[0].StateId].Options |= (NodeTable.NodeFlags)4;
		dirty = true;
	}

	/// <summary>
	/// Closes pending properties, commits an inclusive slot, then pops and commits the top stacked
	/// slot.
	/// </summary>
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

	/// <summary>
	/// Ends the nearest open slot with this opcode, searching down from the top; slots above it
	/// stay open and shift down, and slot 0 is never matched.
	/// </summary>
	protected void EmitOpcode(CalendarType opcode)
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
			if (Slots[i].Op == opcode)
			{
				RemoveSlot(i);
				break;
			}
		}
	}

	protected void EmitHandle(ContentType2 handle)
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

	/// <summary>
	/// offset counts down from the top: 0 ends Slots[Depth-1], and 1 ends the slot below it.
	/// </summary>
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
		RemoveSlot(Depth - 1 - offset);
	}

	/// <summary>
	/// Creates a node without a slot, so the stack and ActiveId are unchanged.
	/// </summary>
	protected TreeCursor EmitBlock(CalendarType opcode)
	{
		TreeCursor cursor = Backend.CreateNode(opcode, null);
		cursor.SetOffset(cursor.Size());
		cursor.Collapse();
		return cursor;
	}

	/// <summary>
	/// Moves the pending properties into Slots[index] and, if that slot has a node, into the node
	/// as well.
	/// </summary>
	private void CloseSlot(int index)
	{
		PrimaryBuffer.CopyAll(out Slots[index].Items, out Slots[index].ValueBuffer, out Slots[index].LabelSet);
		if (Slots[index].StateId != 0)
		{
			NodeTable.NodeEntry[] cells = Backend.Nodes;
			int stateId = Slots[index].StateId;
			// Walks back over the node-less slots before index; start ends on the first of them,
			// or on index itself when the previous slot has a node.
			int start = index - 1;
			while (start >= 0 && Slots[start].StateId == 0)
			{
				start--;
			}
			start++;
			if (start >= index)
			{
				// Direct case: add a reference for each item where ndm() holds, because the node
				// now shares the slot's Items array and CommitSlot later releases the slot's
				// references.
				ValueEntry[] items = Slots[index].Items;
				if (items != null)
				{
					for (int j = 0; j < items.Length; j++)
					{
						Operand value = items[j].GetValue();
						if (value.ndm())
						{
							Backend.AddRef(items[j].GetValue());
						}
					}
				}
				cells[stateId].State = Slots[index].ValueBuffer;
				cells[stateId].Flags = Slots[index].LabelSet;
				cells[stateId].Values = Slots[index].Items;
			}
			else
			{
				// Merge case: folds the properties of the node-less slots and this slot into
				// PrimaryBuffer, then copies the result into the node. E.g. with root, op 2
				// (node), op 31 (none), op 30 (node), closing index 3 stops the walk at 1, so
				// slots 2 and 3 are merged.
				for (int i = start; i <= index; i++)
				{
					PrimaryBuffer.SetSegment(-2, Slots[i].ValueBuffer, Slots[i].Items);
				}
				PrimaryBuffer.CopyAll(out cells[stateId].Values, out cells[stateId].State, out cells[stateId].Flags);
			}
		}
		PrimaryBuffer.Reset();
		AtEnd = true;
	}

	internal TableRowRef FetchEntry(Operand value)
	{
		return Backend.GetRow(value);
	}

	internal char[] ReadChars()
	{
		return Backend.GetScratchBuffer();
	}

	internal Packet ReadSymbol(Operand value)
	{
		return Backend.GetPacket(value);
	}

	internal SlotRef GetLocation(int index)
	{
		return Backend.GetSlot(index);
	}

	/// <summary>
	/// Returns the stack to a single root slot with opcode 1, whose StateId and ActiveId are the
	/// backend root, and no pending properties.
	/// </summary>
	private void Reset()
	{
		Depth = 0;
		PrimaryBuffer.Reset();
		SecondaryBuffer.Reset();
		IsLocked = false;
		Tracker.Flush();
		IsFrozen = false;
		symbolCache.Clear();
		ActiveId = Backend.GetRoot().Index();
		Slots[Depth].Op = (CalendarType)1;
		Slots[Depth].StateId = Backend.GetRoot().Index();
		Depth++;
		IsInclusive = false;
		AtEnd = true;
		dirty = false;
	}

	internal TreeCursor EndBuild()
	{
		Reset();
		return EmitInstruction((CalendarType)3, false).GetSpan();
	}

	/// <summary>
	/// Pushes opcode 2 and then a node-less opcode 31 slot; Top is the 31 slot, so the two values
	/// written there get merged into the next node pushed above it.
	/// </summary>
	internal TreeCursor BuildPair()
	{
		Reset();
		Cursor cursor = EmitInstruction((CalendarType)2, false);
		EmitInstruction((CalendarType)31, false);
		Top.WriteStream(0, 22, LookupCached(false, "Times New Roman"));
		Top.WriteStream(0, 21, new Operand((ValueKind)2, 11));
		return cursor.GetSpan();
	}

	internal Cursor EmitInstruction(CalendarType opcode, bool inclusive)
	{
		if (!AtEnd)
		{
			CloseSlot(IsInclusive ? Depth : (Depth - 1));
		}
		if (IsInclusive)
		{
			CommitSlot(Depth);
		}
		return new Cursor(this, PushSlot(opcode, inclusive, null));
	}

	internal Cursor EmitWithHandle(CalendarType opcode, bool inclusive, SlotTable properties, SlotRef slotRef, ContentType2 handle)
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
		// Unless slotRef is the first one, the new slot's pending properties start from the
		// referenced slot's segment.
		if (!slotRef.IsFirst())
		{
			slotRef.Acquire();
			PrimaryBuffer.ImportSegment(10, slotRef.Index2());
		}
		Slots[index].Handle = handle;
		return new Cursor(this, index);
	}

	internal Cursor EmitWithByte(CalendarType opcode, bool inclusive, SlotTable properties, SlotRef slotRef, byte flags)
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
		if (!slotRef.IsFirst())
		{
			slotRef.Acquire();
			PrimaryBuffer.ImportSegment(10, slotRef.Index2());
		}
		Slots[index].Flags = flags;
		return new Cursor(this, index);
	}

	/// <summary>
	/// Ends any pending properties and inclusive slot, then leaves a fresh op-30 run slot open.
	/// </summary>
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

	/// <summary>
	/// Commits the slot, then shifts the slots above it down by one; e.g. Depth 5, index 2 moves
	/// slots 3 and 4 to 2 and 3 and sets Depth to 4.
	/// </summary>
	private void RemoveSlot(int index)
	{
		CommitSlot(index);
		Array.Copy(Slots, index + 1, Slots, index, Depth - index - 1);
		Depth--;
	}

	/// <summary>
	/// Opens an inclusive op-30 run slot unless one is already on top, closing and committing
	/// whatever was pending first.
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
		PushSlot((CalendarType)30, true, null);
	}

	/// <summary>
	/// Releases the items where ndm() holds; for a slot with a node it sets TextEnd to the
	/// backend's current end, clears option bit 1 set by PushSlot and sets bit 4.
	/// </summary>
	private void CommitSlot(int index)
	{
		if (Slots[index].Items != null)
		{
			for (int i = 0; i < Slots[index].Items.Length; i++)
			{
				Operand value = Slots[index].Items[i].GetValue();
				if (value.ndm())
				{
					Backend.Release(Slots[index].Items[i].GetValue());
				}
			}
			Slots[index].Items = null;
		}
		if (Slots[index].StateId != 0)
		{
			Backend.Nodes[Slots[index].StateId].TextEnd = Backend.GetEnd();
			Backend.Nodes[Slots[index].StateId].Options &= (NodeTable.NodeFlags)254;
			Backend.Nodes[Slots[index].StateId].Options |= (NodeTable.NodeFlags)4;
			// If the committed node was the attach point, falls back to the nearest lower slot
			// that has a node.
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
		Backend.BreakRun();
		IsInclusive = false;
	}

	private int PushSlot(CalendarType opcode, bool inclusive, SlotTable properties)
	{
		int index = Depth;
		if (index == Slots.Length)
		{
			// Capacity doubles while below 2048, then jumps straight to 4096: 16, 32, 64 and so on
			// up to 2048, then 4096. From 4096 on, the size keeps doubling.
			int size = ((2048 > Slots.Length) ? (Slots.Length * 2) : Math.Max(4096, Slots.Length * 2));
			Slot[] destinationArray = new Slot[size];
			Array.Copy(Slots, 0, destinationArray, 0, Depth);
			Slots = destinationArray;
		}
		// Every field but StateId is reset here because RemoveSlot and PopSlot leave stale entries
		// above Depth; StateId is set in both branches below.
		Backend.BreakRun();
		Slots[index].Op = opcode;
		Slots[index].Handle = 0;
		Slots[index].Flags = 0;
		Slots[index].ValueBuffer = default(SlotFlags);
		Slots[index].LabelSet.Reset();
		Slots[index].Items = null;
		// Any other slot gets a new node, marked with option bit 1 and attached under ActiveId,
		// and that node becomes the new ActiveId.
		if (Slots[index].IsTerminal)
		{
			Slots[index].StateId = 0;
		}
		else
		{
			TreeCursor cursor = Backend.CreateNode(opcode, properties);
			Backend.Nodes[cursor.Index()].Options |= (NodeTable.NodeFlags)1;
			Slots[index].StateId = cursor.Index();
			TreeCursor.AttachChild(Backend, ActiveId, cursor.Index());
			ActiveId = cursor.Index();
		}
		if (!inclusive)
		{
			Depth++;
		}
		IsInclusive = inclusive;
		AtEnd = false;
		return index;
	}

	internal Operand LookupToken(bool flag, CharSegment span)
	{
		if (span.Length != 0)
		{
			return LookupCached(flag, span.ToString());
		}
		return Operand.Undefined;
	}

	/// <summary>
	/// A null or empty name gives Operand.Undefined. A hit adds a reference when ndl() holds, and a
	/// miss calls Backend.AddName and caches the result only while fewer than 100 names are stored.
	/// </summary>
	internal Operand LookupCached(bool flag, string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return Operand.Undefined;
		}
		Operand value;
		if (symbolCache.TryGetValue(name, out value))
		{
			if (value.ndl())
			{
				Backend.AddRef(value);
			}
			return value;
		}
		Packet entry = GetSymbolByName(flag, name);
		value = entry.gbd();
		if (symbolCache.Count < 100)
		{
			entry.gbh();
			symbolCache.Add(name, value);
		}
		return value;
	}

	internal TableRowRef ResolveTarget(bool flag, out ColorSpace target)
	{
		TableRowRef handle = Backend.NewRow(flag);
		target = new ColorSpace(this, handle.Index);
		return handle;
	}

	internal Packet GetSymbol(bool flag, CharSegment span)
	{
		return GetSymbolByName(flag, span.ToString());
	}

	internal Packet GetSymbolByName(bool flag, string name)
	{
		return Backend.AddName(flag, name);
	}

	internal Packet GetRangeSymbol(bool flag, string text, int start, int length)
	{
		// Skips Substring when the range is the whole string, e.g. start 0 and length 5 on a
		// 5-character text.
		string str = ((start != 0 || length != text.Length) ? text.Substring(start, length) : text);
		return Backend.AddName(flag, str);
	}

	internal SlotRef ResolveString(bool flag, out ChannelWriter writer)
	{
		SlotRef slotRef = Backend.NewSlot(flag);
		writer = new ChannelWriter(this, slotRef.Index2());
		return slotRef;
	}

	/// <summary>
	/// Passes the value to Backend.Release, the same call CommitSlot makes for slot items.
	/// </summary>
	internal void Register(Operand value)
	{
		Backend.Release(value);
	}

	/// <summary>
	/// Gives the inclusive slot at Slots[Depth] when one is open, otherwise the top stacked slot at
	/// Depth-1, which Last always returns.
	/// </summary>
	internal Cursor Top
	{
		get
		{
			return new Cursor(this, IsInclusive ? Depth : (Depth - 1));
		}
	}

	internal Cursor Last
	{
		get
		{
			return new Cursor(this, Depth - 1);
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

	internal Cursor First
	{
		get
		{
			return new Cursor(this, 0);
		}
	}

	internal NodeTable Engine
	{
		get
		{
			return Backend;
		}
	}
}
