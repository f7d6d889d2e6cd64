/*
 * Stores a document tree in pooled arrays of nodes, slots, names and rows, plus one circular char
 * buffer that holds the text stream. Each pool hands out indices wrapped in handle types such as
 * TreeCursor, SlotRef, Packet and TableRowRef. Released indices are recycled through a free list:
 * a field holds the head, and each entry's NextFree holds the link to the next. The text stream is
 * a series of runs, each starting with a header char whose top three bits give the kind and whose
 * low thirteen bits give the length. Appends of the same kind in a row merge into one run, and
 * absolute stream positions map to buffer indices through bufferOffset and bufferStart.
 */
using RenvoNex;
using System;

internal partial class NodeTable {
	[Flags]
	internal enum NodeFlags : byte {
		Visible = 4,
		Dirty = 2,
		Open = 1,
		Closed = 8
	}

	/// <summary>
	/// HeaderKind keeps only the top three bits of a header, which leaves thirteen bits for a run
	/// length of at most 8191. None never appears in a header; lastKind holds it to mean that no
	/// run is open for merging.
	/// </summary>
	internal enum TextFlags : ushort {
		None = 0,
		HiddenText = 57344,
		EndMarker = 32768,
		StartMarker = 8192,
		Text = 40960,
		SeparatorMarker = 24576,
		GapMarker = 16384
	}

	internal struct RowInfo {
		internal int RefCount;

		private int nextFree;

		internal Operand[] Operands;

		internal int NextFree {
			get {
				return nextFree;
			}
			set {
				nextFree = value;
			}
		}

		/// <summary>
		/// Entries built here, such as the shared default row, start with RefCount at int.MaxValue
		/// instead of the zero a default(RowInfo) has.
		/// </summary>
		internal RowInfo(Operand[] operands) {
			RefCount = int.MaxValue;
			Operands = operands;
			nextFree = 0;
		}

		internal void Clear() {
			// Clearing also zeroes RefCount and the free-list link.
			this = default(RowInfo);
		}
	}

	internal struct NodeEntry {
		internal CalendarType Type;

		internal NodeFlags Options;

		internal BodyFormat Format;

		internal int FirstChild;

		internal int Parent;

		internal int Link;

		internal uint TextStart;

		internal uint TextEnd;

		internal SlotTable Table;

		internal SlotFlags State;

		internal FlagSet Flags;

		internal ValueEntry[] Values;

		/// <summary>
		/// A released node reuses Link as its free-list link, so Link describes the tree only while
		/// the node is live.
		/// </summary>
		internal int NextFree {
			get {
				return Link;
			}
			set {
				Link = value;
			}
		}

		internal void Clear() {
			this = default(NodeEntry);
		}
	}

	internal struct NameEntry {
		internal int RefCount;

		private int nextFree;

		internal string Name;

		internal int NextFree {
			get {
				return nextFree;
			}
			set {
				nextFree = value;
			}
		}

		internal NameEntry(string name) {
			RefCount = int.MaxValue;
			Name = name;
			nextFree = 0;
		}

		internal void Clear() {
			this = default(NameEntry);
		}
	}

	internal struct SlotEntry {
		internal SlotFlags State;

		internal FlagSet Flags;

		internal ValueEntry[] Values;

		internal int RefCount;

		/// <summary>
		/// The free-list link is kept in the raw bits of State, so a released slot's State no
		/// longer holds flags.
		/// </summary>
		internal int NextFree {
			get {
				return State.ToInt();
			}
			set {
				State.SetRaw(value);
			}
		}

		internal void Clear() {
			this = default(SlotEntry);
		}

		internal SlotEntry(SlotFlags state, FlagSet flags, ValueEntry[] values) {
			RefCount = int.MaxValue;
			State = state;
			Flags = flags;
			Values = values;
		}
	}

	/// <summary>
	/// Views one run of the text stream: index points at the run's header char, and any text
	/// follows it in the same circular buffer.
	/// </summary>
	internal struct TextChunk {
		private char[] buffer;

		private int index;

		internal static readonly TextChunk Empty;

		internal bool IsEmpty => buffer == null;

		internal TextFlags Kind => NodeTable.HeaderKind(buffer[index]);

		internal int Length => NodeTable.HeaderLength(buffer[index]);

		/// <summary>
		/// Markers store their count in the header, so they take one char; a text run of length 5
		/// takes 6 chars.
		/// </summary>
		internal int TotalLength => (!HasText) ? 1 : (Length + 1);

		internal bool HasText => Kind == TextFlags.Text || Kind == TextFlags.HiddenText;

		/// <summary>
		/// Returns only the contiguous piece up to the buffer's end. With a buffer of length 8,
		/// index 5, Length 4 and offset 0: start is 6, count is cut from 4 to 2, and the caller
		/// must call again with offset 2 to get start 0 and count 2.
		/// </summary>
		internal void GetText(int offset, out char[] chars, out int start, out int count) {
			chars = buffer;
			start = (index + 1 + offset) % buffer.Length;
			count = Length - offset;
			if (start + count > buffer.Length) {
				count = buffer.Length - start;
			}
		}

		/// <summary>
		/// Copies across the wrap point in two block copies and returns the full count copied, the
		/// smaller of the remaining length and maxCount. Buffer.BlockCopy counts bytes, hence every
		/// index and length is doubled for chars.
		/// </summary>
		internal int CopyTo(int offset, char[] destination, int destinationIndex, int maxCount) {
			int start = (index + 1 + offset) % buffer.Length;
			int count = Math.Min(Length - offset, maxCount);
			int copied = count;
			if (start + count > buffer.Length) {
				int firstPart = buffer.Length - start;
				Buffer.BlockCopy(buffer, start * 2, destination, destinationIndex * 2, firstPart * 2);
				count -= firstPart;
				start = 0;
				destinationIndex += firstPart;
			}
			Buffer.BlockCopy(buffer, start * 2, destination, destinationIndex * 2, count * 2);
			return copied;
		}

		static TextChunk() {
			Empty = default(TextChunk);
		}

		internal TextChunk(char[] buffer, int index) {
			this.buffer = buffer;
			this.index = index;
		}
	}

	/// <summary>
	/// These three counts equal the lengths of the default tables that the constructor copies into
	/// the live pools.
	/// </summary>
	internal const int DefaultRowCount = 1;

	internal const int DefaultNameCount = 2;

	internal const int DefaultSlotCount = 28;

	private TextEncodingHelper encoder;

	internal static RowInfo[] DefaultRows;

	internal static NameEntry[] DefaultNames;

	internal static SlotEntry[] DefaultSlots;

	/// <summary>
	/// While lastKind is not None, the run headed at lastHeader is the last entry in the buffer, so
	/// new text or counts can be merged into it.
	/// </summary>
	private int lastHeader;

	private TextFlags lastKind;

	internal RowInfo[] Rows;

	private int freeRow;

	private int rowCount;

	private int nodeCount;

	private char[] scratchBuffer;

	internal NameEntry[] Names;

	private int freeName;

	private int nameCount;

	private int freeSlot;

	private int slotCount;

	/// <summary>
	/// bufferStart is the buffer index of the oldest char, bufferLength is the number of chars in
	/// use, and bufferOffset is the absolute stream position of bufferStart.
	/// </summary>
	private int bufferStart;

	private char[] buffer;

	private int bufferLength;

	private uint bufferOffset;

	/// <summary>
	/// Index 0 stays unused and index 1 is the root, so new nodes start at index 2.
	/// </summary>
	internal NodeEntry[] Nodes = new NodeEntry[16];

	/// <summary>
	/// -1 marks an empty free list here and in freeSlot, freeName and freeRow.
	/// </summary>
	private int freeNode = -1;

	internal SlotEntry[] Slots = new SlotEntry[44];

	/// <summary>
	/// In each default table, index 0 is an all-default entry; the other entries are built through
	/// constructors, so their RefCount starts at int.MaxValue.
	/// </summary>
	static NodeTable() {
		DefaultRows = new RowInfo[1] {
			default(RowInfo)
		};
		DefaultNames = new NameEntry[2] {
			default(NameEntry),
			new NameEntry("Courier New")
		};
		DefaultSlots = new SlotEntry[28] {
			default(SlotEntry),
			new SlotEntry(new SlotFlags(0u), new FlagSet(0u), null),
			new SlotEntry(new SlotFlags(12u), new FlagSet(0u), null),
			new SlotEntry(new SlotFlags(12u), new FlagSet(16u), new ValueEntry[1] {
				new ValueEntry(21, new Operand(16, 1))
			}),
			new SlotEntry(new SlotFlags(12288u), new FlagSet(0u), null),
			new SlotEntry(new SlotFlags(48u), new FlagSet(0u), null),
			new SlotEntry(new SlotFlags(192u), new FlagSet(0u), null),
			new SlotEntry(new SlotFlags(8u), new FlagSet(16u), new ValueEntry[1] {
				new ValueEntry(21, new Operand(16, -1))
			}),
			new SlotEntry(new SlotFlags(768u), new FlagSet(16u), new ValueEntry[1] {
				new ValueEntry(21, new Operand(16, -1))
			}),
			new SlotEntry(new SlotFlags(3072u), new FlagSet(16u), new ValueEntry[1] {
				new ValueEntry(21, new Operand(16, -1))
			}),
			new SlotEntry(new SlotFlags(0u), new FlagSet(48u), new ValueEntry[2] {
				new ValueEntry(21, new Operand(16, -1)),
				new ValueEntry(22, new Operand(3, 1))
			}),
			new SlotEntry(new SlotFlags(50331648u), new FlagSet(0u), null),
			new SlotEntry(new SlotFlags(192u), new FlagSet(8u), new ValueEntry[1] {
				new ValueEntry(20, new Operand(6, 255))
			}),
			new SlotEntry(new SlotFlags(0u), new FlagSet(24576u), new ValueEntry[2] {
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(0u), new FlagSet(64u), new ValueEntry[1] {
				new ValueEntry(23, new Operand(5, 1))
			}),
			new SlotEntry(new SlotFlags(62914560u), new FlagSet(24624u), new ValueEntry[4] {
				new ValueEntry(21, new Operand(16, -1)),
				new ValueEntry(22, new Operand(3, 1)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(62914560u), new FlagSet(24624u), new ValueEntry[4] {
				new ValueEntry(21, new Operand(16, -2)),
				new ValueEntry(22, new Operand(3, 1)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(62914560u), new FlagSet(8240u), new ValueEntry[3] {
				new ValueEntry(21, new Operand(16, -1)),
				new ValueEntry(22, new Operand(3, 1)),
				new ValueEntry(30, new Operand(10, 4160))
			}),
			new SlotEntry(new SlotFlags(0u), new FlagSet(30720u), new ValueEntry[4] {
				new ValueEntry(28, new Operand(10, 4800)),
				new ValueEntry(29, new Operand(10, 4800)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(12u), new FlagSet(24592u), new ValueEntry[3] {
				new ValueEntry(21, new Operand(15, 6)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(12u), new FlagSet(24592u), new ValueEntry[3] {
				new ValueEntry(21, new Operand(15, 5)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(12u), new FlagSet(24592u), new ValueEntry[3] {
				new ValueEntry(21, new Operand(15, 4)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(12u), new FlagSet(24592u), new ValueEntry[3] {
				new ValueEntry(21, new Operand(15, 3)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(12u), new FlagSet(24592u), new ValueEntry[3] {
				new ValueEntry(21, new Operand(15, 2)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(12u), new FlagSet(24592u), new ValueEntry[3] {
				new ValueEntry(21, new Operand(15, 1)),
				new ValueEntry(30, new Operand(10, 2240)),
				new ValueEntry(31, new Operand(10, 2240))
			}),
			new SlotEntry(new SlotFlags(0u), new FlagSet(100663296u), new ValueEntry[2] {
				new ValueEntry(42, new Operand(5, 2)),
				new ValueEntry(43, new Operand(7, 1))
			}),
			new SlotEntry(new SlotFlags(0u), new FlagSet(33554432u), new ValueEntry[1] {
				new ValueEntry(42, new Operand(5, 1))
			}),
			new SlotEntry(new SlotFlags(0u), new FlagSet(24576u), new ValueEntry[2] {
				new ValueEntry(30, new Operand(10, 0)),
				new ValueEntry(31, new Operand(10, 0))
			})
		};
	}

	/// <summary>
	/// The pools are sized with spare room past the defaults; for example, Slots holds 44 entries,
	/// of which the first 28 are copied defaults.
	/// </summary>
	internal NodeTable() {
		Array.Copy(DefaultSlots, 0, Slots, 0, 28);
		slotCount = 28;
		freeSlot = -1;
		Names = new NameEntry[18];
		Array.Copy(DefaultNames, 0, Names, 0, 2);
		nameCount = 2;
		freeName = -1;
		Rows = new RowInfo[17];
		Array.Copy(DefaultRows, 0, Rows, 0, 1);
		rowCount = 1;
		freeRow = -1;
		// The root gets index 1, links to itself and has an open text range starting at position
		// 0; nodeCount ends at 2.
		nodeCount = 1;
		Nodes[1].Type = (CalendarType)1;
		Nodes[1].Options = NodeFlags.Visible | NodeFlags.Open;
		Nodes[1].Format = default(BodyFormat);
		Nodes[1].FirstChild = 0;
		Nodes[1].Link = 1;
		Nodes[1].Parent = 0;
		Nodes[1].TextStart = 0u;
		Nodes[1].TextEnd = uint.MaxValue;
		Nodes[1].Table = null;
		Nodes[1].State = default(SlotFlags);
		Nodes[1].Flags = default(FlagSet);
		Nodes[1].Values = null;
		nodeCount++;
		bufferOffset = 0u;
		// A one-char buffer makes the first append call Grow.
		buffer = new char[1];
	}

	internal void AppendStartMarker(int count) {
		AppendMarker(TextFlags.StartMarker, count);
	}

	internal void AppendHiddenText(char[] chars, int start, int count) {
		AppendText(TextFlags.HiddenText, chars, start, count);
	}

	internal void AppendEndMarker(int count) {
		AppendMarker(TextFlags.EndMarker, count);
	}

	/// <summary>
	/// The reverse of Release: when ncr() holds, gbh() is called on the packet; otherwise, when
	/// nct() holds, the row's AddRef is called; any other operand is ignored.
	/// </summary>
	internal void AddRef(Operand operand) {
		if (operand.ncr()) {
			Packet packet = GetPacket(operand);
			packet.gbh();
			return;
		}
		if (operand.nct()) {
			TableRowRef row = GetRow(operand);
			row.AddRef();
		}
	}

	/// <summary>
	/// Counts are merged into the open run when it has the same kind and the sum stays at most
	/// 8191. For example, two AppendStartMarker(3) calls leave one header with length 6. Otherwise
	/// a new header char is written at the end of the buffer.
	/// </summary>
	private void AppendMarker(TextFlags kind, int count) {
		int current;
		// Because of short-circuiting, current is read only when the kinds match, which is the
		// only case where the else branch uses it.
		if (lastKind != kind || (current = HeaderLength(buffer[lastHeader])) + count > 8191) {
			EnsureCapacity();
			lastKind = kind;
			lastHeader = (bufferStart + bufferLength) % buffer.Length;
			buffer[lastHeader] = MakeHeader(kind, count);
			bufferLength++;
		} else {
			buffer[lastHeader] = MakeHeader(kind, current + count);
		}
	}

	internal void AppendSeparatorMarker(int count) {
		AppendMarker(TextFlags.SeparatorMarker, count);
	}

	internal void AppendGapMarker(int count) {
		AppendMarker(TextFlags.GapMarker, count);
	}

	internal void AppendText(char[] chars, int start, int count) {
		AppendText(TextFlags.Text, chars, start, count);
	}

	/// <summary>
	/// Text follows the same merge rule as markers, but its chars are stored after the header.
	/// Merging stays correct because the open run is always the last entry, so new chars land right
	/// after the old ones.
	/// </summary>
	private void AppendText(TextFlags kind, char[] chars, int start, int count) {
		// Room is reserved for a header even when the text merges into the open run.
		EnsureCapacity(1 + count);
		int position = (bufferStart + bufferLength) % buffer.Length;
		// position is taken before the length grows; a header, when one is needed, is written
		// there and the text moves one char along.
		bufferLength += count;
		if (lastKind != kind || count + HeaderLength(buffer[lastHeader]) > 8191) {
			bufferLength++;
			lastKind = kind;
			lastHeader = position;
			buffer[position++] = MakeHeader(kind, count);
		} else {
			buffer[lastHeader] = MakeHeader(kind, count + HeaderLength(buffer[lastHeader]));
		}
		if (count == 1) {
			char c = chars[start];
			// Hidden text is stored in the buffer but never passed to the encoder.
			if (encoder != null && kind != TextFlags.HiddenText) {
				encoder.Append(c);
			}
			buffer[position] = c;
			return;
		}
		if (encoder != null && kind != TextFlags.HiddenText) {
			encoder.Append(chars, start, count);
		}
		// Multi-char text that reaches the buffer's end is split, with the rest copied to index 0.
		int firstPart = Math.Min(count, buffer.Length - position);
		Buffer.BlockCopy(chars, 2 * start, buffer, 2 * position, 2 * firstPart);
		if (count != firstPart) {
			Buffer.BlockCopy(chars, 2 * (start + firstPart), buffer, 0, 2 * (count - firstPart));
		}
	}

	/// <summary>
	/// Takes the head of the free list when there is one; otherwise it appends, doubling Nodes when
	/// it is full. Every field is reset because a reused entry still holds old data.
	/// </summary>
	internal TreeCursor CreateNode(CalendarType type, SlotTable table) {
		int index = freeNode;
		if (index != -1) {
			freeNode = Nodes[index].NextFree;
		} else {
			if (nodeCount == Nodes.Length) {
				NodeEntry[] destinationArray = new NodeEntry[Nodes.Length * 2];
				Array.Copy(Nodes, 0, destinationArray, 0, Nodes.Length);
				Nodes = destinationArray;
			}
			index = nodeCount++;
		}
		Nodes[index].Type = type;
		Nodes[index].Options = default(NodeFlags);
		Nodes[index].Format = default(BodyFormat);
		Nodes[index].FirstChild = 0;
		Nodes[index].Parent = 0;
		Nodes[index].Link = index;
		// A new node's text range begins at the current end of the stream and stays open, at
		// uint.MaxValue, until set elsewhere.
		Nodes[index].TextStart = GetEnd();
		Nodes[index].TextEnd = uint.MaxValue;
		Nodes[index].Table = table;
		Nodes[index].State.Reset();
		Nodes[index].Flags.Reset();
		Nodes[index].Values = null;
		return new TreeCursor(this, index);
	}

	/// <summary>
	/// The string is stored at the index that gbe() returns for the new name.
	/// </summary>
	internal Packet AddName(bool flag, string name) {
		Packet result = NewName(flag);
		Names[result.gbe()].Name = name;
		return result;
	}

	/// <summary>
	/// Allocates the larger of double the size or the needed size rounded up to a multiple of 4096.
	/// For example, from length 1 with extra 5, it picks max(2, 4096) = 4096. Then it copies the
	/// used chars, unwrapped, to the start of the new buffer.
	/// </summary>
	private void Grow(int extra) {
		// lastHeader is rebased because the contents move so that bufferStart becomes 0.
		lastHeader = (lastHeader - bufferStart) % buffer.Length;
		char[] newBuffer = new char[Math.Max(buffer.Length * 2, (buffer.Length + extra + 4095) & -4096)];
		Buffer.BlockCopy(buffer, 2 * bufferStart, newBuffer, 0, 2 * Math.Min(buffer.Length - bufferStart, bufferLength));
		if (buffer.Length - bufferStart < bufferLength) {
			Buffer.BlockCopy(buffer, 0, newBuffer, 2 * (buffer.Length - bufferStart), 2 * (bufferLength - (buffer.Length - bufferStart)));
		}
		buffer = newBuffer;
		bufferStart = 0;
	}

	/// <summary>
	/// Drops the references that each operand holds, as Release does, then pushes the row onto the
	/// free list; RefCount is not checked here.
	/// </summary>
	internal void ReleaseRow(TableRowRef row) {
		if (Rows[row.Index].Operands != null) {
			for (int i = 0; i < Rows[row.Index].Operands.Length; i++) {
				if (Rows[row.Index].Operands[i].ncr()) {
					Packet packet = GetPacket(Rows[row.Index].Operands[i]);
					packet.gbi();
				} else if (Rows[row.Index].Operands[i].nct()) {
					TableRowRef child = GetRow(Rows[row.Index].Operands[i]);
					child.Release();
				}
			}
		}
		Rows[row.Index].NextFree = freeRow;
		freeRow = row.Index;
	}

	/// <summary>
	/// Only values where ncs() holds are released; then the index goes onto the free list, where
	/// Link becomes the link.
	/// </summary>
	internal void ReleaseNode(TreeCursor node) {
		if (Nodes[node.Index()].Values != null) {
			for (int i = 0; i < Nodes[node.Index()].Values.Length; i++) {
				Operand value = Nodes[node.Index()].Values[i].GetValue();
				if (value.ncs()) {
					Release(Nodes[node.Index()].Values[i].GetValue());
				}
			}
		}
		Nodes[node.Index()].NextFree = freeNode;
		freeNode = node.Index();
	}

	internal void ReleaseName(Packet name) {
		Names[name.gbe()].NextFree = freeName;
		freeName = name.gbe();
	}

	/// <summary>
	/// Each packet or row operand in the slot's values is released before the slot index is pushed
	/// onto the free list.
	/// </summary>
	internal void ReleaseSlot(SlotRef slot) {
		if (Slots[slot.Index2()].Values != null) {
			for (int i = 0; i < Slots[slot.Index2()].Values.Length; i++) {
				Operand value = Slots[slot.Index2()].Values[i].GetValue();
				if (value.ncr()) {
					Packet packet = GetPacket(Slots[slot.Index2()].Values[i].GetValue());
					packet.gbi();
				} else {
					Operand other = Slots[slot.Index2()].Values[i].GetValue();
					if (other.nct()) {
						TableRowRef row = GetRow(Slots[slot.Index2()].Values[i].GetValue());
						row.Release();
					}
				}
			}
		}
		Slots[slot.Index2()].NextFree = freeSlot;
		freeSlot = slot.Index2();
	}

	/// <summary>
	/// Requires EnableEncoder to have been called, since encoder is otherwise null.
	/// </summary>
	internal int GetEncodedLength() {
		return encoder.ScanCurrent();
	}

	internal TableRowRef GetRow(Operand operand) {
		return new TableRowRef(this, operand.ndi());
	}

	internal TreeCursor GetNode(int index) {
		return new TreeCursor(this, index);
	}

	/// <summary>
	/// Allocated once, at 4096 chars, and the same array is returned every time, so callers share
	/// it.
	/// </summary>
	internal char[] GetScratchBuffer() {
		if (scratchBuffer == null) {
			scratchBuffer = new char[4096];
		}
		return scratchBuffer;
	}

	internal Packet GetPacket(Operand operand) {
		return new Packet(this, operand.nch());
	}

	internal SlotRef GetSlot(int index) {
		return new SlotRef(this, index);
	}

	/// <summary>
	/// Positions at or past GetEnd give Empty, whose IsEmpty is true because its buffer is null.
	/// </summary>
	internal TextChunk TryGetChunk(uint position) {
		if (position < GetEnd()) {
			return GetChunk(position);
		}
		return TextChunk.Empty;
	}

	/// <summary>
	/// Maps an absolute position to a circular index; the position must point at a run header for
	/// the chunk to read correctly.
	/// </summary>
	internal TextChunk GetChunk(uint position) {
		return new TextChunk(buffer, (int)((bufferStart + (position - bufferOffset)) % buffer.Length));
	}

	/// <summary>
	/// Restores the counts to their defaults, empties every free list and the text stream, and
	/// keeps the allocated arrays. The root is rebuilt as in the constructor.
	/// </summary>
	internal void Reset() {
		freeNode = -1;
		slotCount = 0;
		slotCount = 28;
		freeSlot = -1;
		nameCount = 0;
		nameCount = 2;
		freeName = -1;
		rowCount = 0;
		rowCount = 1;
		freeRow = -1;
		bufferStart = 0;
		bufferLength = 0;
		bufferOffset = 0u;
		lastKind = TextFlags.None;
		lastHeader = 0;
		if (encoder != null) {
			encoder.Reset();
		}
		nodeCount = 1;
		Nodes[1].Type = (CalendarType)1;
		Nodes[1].Options = NodeFlags.Visible | NodeFlags.Open;
		Nodes[1].Format = default(BodyFormat);
		Nodes[1].FirstChild = 0;
		Nodes[1].Link = 1;
		Nodes[1].Parent = 0;
		Nodes[1].TextStart = 0u;
		Nodes[1].TextEnd = uint.MaxValue;
		Nodes[1].Table = null;
		Nodes[1].State = default(SlotFlags);
		Nodes[1].Flags = default(FlagSet);
		Nodes[1].Values = null;
		nodeCount++;
	}

	internal void EnableEncoder() {
		if (encoder == null) {
			encoder = new TextEncodingHelper();
		}
	}

	private static int HeaderLength(char header) {
		return header & 0x1FFF;
	}

	/// <summary>
	/// count must fit in thirteen bits, or it would spill into the kind bits; the append methods
	/// keep runs at 8191 or less.
	/// </summary>
	private static char MakeHeader(TextFlags kind, int count) {
		return (char)((ushort)kind | count);
	}

	private void EnsureCapacity() {
		if (bufferLength + 1 > buffer.Length) {
			Grow(1);
		}
	}

	private void EnsureCapacity(int count) {
		if (bufferLength + count > buffer.Length) {
			Grow(count);
		}
	}

	/// <summary>
	/// Dispatches on the operand: when ncr() holds, gbi() is called on the packet; otherwise, when
	/// nct() holds, the row is released.
	/// </summary>
	internal void Release(Operand operand) {
		if (operand.ncr()) {
			Packet packet = GetPacket(operand);
			packet.gbi();
			return;
		}
		if (operand.nct()) {
			TableRowRef row = GetRow(operand);
			row.Release();
		}
	}

	/// <summary>
	/// Forces the next append to start a new header even when its kind matches the open run.
	/// </summary>
	internal void BreakRun() {
		lastKind = TextFlags.None;
	}

	private static TextFlags HeaderKind(char header) {
		return (TextFlags)(ushort)(header & 0xE000u);
	}

	/// <summary>
	/// This is the absolute position just past the last stored char, which new nodes use as their
	/// TextStart.
	/// </summary>
	internal uint GetEnd() {
		return bufferOffset + (uint)bufferLength;
	}

	internal TreeCursor GetRoot() {
		return new TreeCursor(this, 1);
	}
}
