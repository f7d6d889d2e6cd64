/*
 * Turns symbols decoded from a stream into writes on an operand writer and a stack of table
 * cursors, tracking fonts, sections and a nesting depth along the way. The constructor seeds one
 * default font and two nine-slot sections, writes initial entries into the top cursor and then
 * sets IsReady. Process is the step function: while Dirty reports pending output it only reads
 * further when CanContinue allows, otherwise it decodes one symbol and dispatches it through
 * HandleKind. Advance brings depth and cached formatting state in line with the writer before
 * content is written.
 */
using System;

internal partial class BytecodeCompiler : CodeEmitter, IDisposable
{
	protected short[] SlotMap;
	protected short ActiveIndex;
	protected short Marker;
	protected short Mode;
	protected Section[] Sections;
	protected short SectionCount;
	private static readonly short DefaultSize = 240;
	/// <summary>
	/// Indexed by a family code: slots 1 to 5 hold the generic CSS family names, while 0, 6 and 7
	/// are null.
	/// </summary>
	private static string[] FontFamilyNames = new string[8]
	{
		null,
		"serif",
		"sans-serif",
		"monospace",
		"cursive",
		"fantasy",
		null,
		null
	};
	/// <summary>
	/// Starts true, so while it stays set, Emit and Flush3 run ReadRecord before writing.
	/// </summary>
	private bool IsSkipping = true;
	private byte CurrentFontId;
	private int Offset;
	private int[] Levels;
	private int Position;
	private int CurrentOffset;
	private int BlockLength;
	private int HorizontalDpi = 100;
	private int VerticalDpi = 100;
	private short LastOperand;
	private short LastSize;
	private CursorState CurrentRef;
	private int Depth2;
	private bool IsReady;
	private short Cursor;
	private short Anchor;
	private bool Faulted;
	private Node Context;
	private bool Busy;
	private FontEntry[] Fonts;
	private short FontCount;
	private bool Dirty2;
	private bool IsOpen;
	private ResourceBase Listener;
	private Node ActiveLayer;
	private Node Pending;
	private Node Candidate;
	private NodeWalker Host;
	private StreamDecoder Source;
	private int Index;
	private int Count;
	private int Last2;
	private Buffer2 Buffer;
	private Buffer2 Scratch;
	private BytecodeWriter Operands = default(BytecodeWriter);
	private Canvas[] Entries;
	private bool HasPending;

	[System.Runtime.CompilerServices.SpecialName]
	private bool CanContinue()
	{
		return Host.nee;
	}

	public override bool IsComplete()
	{
		// Each completion check also performs one Process step; the result is true only when
		// Faulted is set and Dirty reports false.
		Process();
		return Faulted && !Dirty();
	}

	public override void Process()
	{
		// While output is dirty no new symbol is decoded, and if CanContinue is false the step
		// does nothing.
		if (Dirty())
		{
			if (CanContinue())
			{
				TryReadNext();
			}
			return;
		}
		if (Faulted)
		{
			return;
		}
		ushort num = Source.DecodeNextSymbol();
		// A zero symbol ends the step without dispatch.
		if (num == 0)
		{
			return;
		}
		HandleKind(num);
	}

	void IDisposable.Dispose()
	{
		// Both buffers are released before the source; a source that is not IDisposable is just
		// dropped when the field is cleared.
		Buffer.oki();
		Scratch.oki();
		if (Source != null && Source is IDisposable)
		{
			((IDisposable)Source).Dispose();
		}
		Source = null;
		System.GC.SuppressFinalize(this);
	}

	internal BytecodeCompiler(StreamDecoder A_0, NodeWalker A_1, ResourceBase A_2, bool A_3)
	{
		HasPending = A_3;
		Source = A_0;
		Listener = A_2;
		Host = A_1;
		Host.__n5feceb66ffc86f38d952786c(Engine(), (RoundingMode)2, null);
		Operands = default(BytecodeWriter);
		Operands.Reset();
		// Fixed capacities: 64 levels, 32 fonts, 128 sections and slot-map entries.
		Levels = new int[64];
		Fonts = new FontEntry[32];
		Sections = new Section[128];
		SlotMap = new short[128];
		// The default font becomes entry 0 and FontCount becomes 1 before ApplyFontSetting(0)
		// selects it.
		Fonts[0] = new FontEntry("Times New Roman");
		FontCount = (short)(FontCount + 1);
		ApplyFontSetting(0);
		// Section 0 gets nine slots cycling kinds 2, 3, 5 three times, each with offset 1; Flags
		// is 9, matching the slot count.
		Sections[0].Entries = new BlockSlot[9];
		Sections[0].Entries[0].Kind = 2;
		Sections[0].Entries[0].Offset = 1;
		Sections[0].Entries[1].Kind = 3;
		Sections[0].Entries[1].Offset = 1;
		Sections[0].Entries[2].Kind = 5;
		Sections[0].Entries[2].Offset = 1;
		Sections[0].Entries[3].Kind = 2;
		Sections[0].Entries[3].Offset = 1;
		Sections[0].Entries[4].Kind = 3;
		Sections[0].Entries[4].Offset = 1;
		Sections[0].Entries[5].Kind = 5;
		Sections[0].Entries[5].Offset = 1;
		Sections[0].Entries[6].Kind = 2;
		Sections[0].Entries[6].Offset = 1;
		Sections[0].Entries[7].Kind = 3;
		Sections[0].Entries[7].Offset = 1;
		Sections[0].Entries[8].Kind = 5;
		Sections[0].Entries[8].Offset = 1;
		Sections[0].Flags = 9;
		SectionCount = (short)(SectionCount + 1);
		// Section 1 has nine slots all of kind 1, leaving SectionCount at 2.
		Sections[1].Entries = new BlockSlot[9];
		Sections[1].Entries[0].Kind = 1;
		Sections[1].Entries[0].Offset = 1;
		Sections[1].Entries[1].Kind = 1;
		Sections[1].Entries[1].Offset = 1;
		Sections[1].Entries[2].Kind = 1;
		Sections[1].Entries[2].Offset = 1;
		Sections[1].Entries[3].Kind = 1;
		Sections[1].Entries[3].Offset = 1;
		Sections[1].Entries[4].Kind = 1;
		Sections[1].Entries[4].Offset = 1;
		Sections[1].Entries[5].Kind = 1;
		Sections[1].Entries[5].Offset = 1;
		Sections[1].Entries[6].Kind = 1;
		Sections[1].Entries[6].Offset = 1;
		Sections[1].Entries[7].Kind = 1;
		Sections[1].Entries[7].Offset = 1;
		Sections[1].Entries[8].Kind = 1;
		Sections[1].Entries[8].Offset = 1;
		Sections[1].Flags = 9;
		SectionCount = (short)(SectionCount + 1);
		// The first slot-map entry points at section 0 and ActiveIndex becomes 1.
		SlotMap[0] = 0;
		ActiveIndex = (short)(ActiveIndex + 1);
		Operands.ResetFormat();
		EndBuild();
		TableCursor tableCursor = Top();
		// The top cursor receives a string from the font entry the writer selects, then a kind-1
		// item built from the writer.
		tableCursor.WriteString(0, 22, Fonts[Operands.lom()].yik);
		Top().WriteItems(0, 21, new OperandValue((ValueKind)1, Operands.low()));
		// -1 is the sentinel for no open formatting element, which RunFrom tests and ReadElement
		// restores.
		CurrentRef.Size = -1;
		IsReady = true;
		if (Listener != null)
		{
			Listener.HasDescription();
		}
	}

	internal void Flush3()
	{
		if (IsSkipping)
		{
			ReadRecord();
		}
		Finish(1);
	}

	internal void Seek(int A_0)
	{
		WriteInt(A_0);
	}

	/// <summary>
	/// The charset argument is ignored; the span is written as given.
	/// </summary>
	internal void WriteText(char[] A_0, int A_1, int A_2, CharsetKind A_3)
	{
		WriteSpan(A_0, A_1, A_2);
	}

	internal void WriteIndex(int A_0)
	{
		WriteWord(A_0);
	}

	internal void Emit(int A_0)
	{
		if (IsSkipping)
		{
			ReadRecord();
		}
		WriteByte(A_0);
	}

	/// <summary>
	/// Inputs 0 to 4 map to 2, 6, 5, 4, 3; anything else, negatives included, gives 1, so 3 yields
	/// 4.
	/// </summary>
	private static byte MapCategory(int A_0)
	{
		switch (A_0)
		{
		case 0:
			return 2;
		case 1:
			return 6;
		case 2:
			return 5;
		case 3:
			return 4;
		case 4:
			return 3;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Depth is reconciled first; then any of seven writer values differing from CurrentRef closes
	/// the open element, and ReadEntries runs whenever the writer's Delay is not -1.
	/// </summary>
	private void Advance()
	{
		if (Last2 != Depth2)
		{
			RunFrom(Last2);
		}
		if (Operands.Delay() != CurrentRef.Size
			|| Operands.Gain() != CurrentRef.Kind
			|| Operands.Offset() != CurrentRef.Flags
			|| Operands.Height() != CurrentRef.Start
			|| Operands.Depth() != CurrentRef.End
			|| Operands.Width() != CurrentRef.Length
			|| Operands.ByteFlag1() != CurrentRef.IsSet)
		{
			ReadElement();
		}
		if (Operands.Delay() != -1)
		{
			ReadEntries();
		}
	}

	/// <summary>
	/// Closes an open element, then pops trailing cursors of kinds 19, 32 and 6 in order. A deeper
	/// target grows records until Depth2 is no longer below it and clears IsReady; otherwise levels
	/// are popped while Depth2 exceeds it, with the do-while always making one pass, so Advance
	/// calls it only when depths differ.
	/// </summary>
	private void RunFrom(int A_0)
	{
		if (-1 != CurrentRef.Size)
		{
			ReadElement();
		}
		TableCursor tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)19)
		{
			TrimStack();
		}
		tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)32)
		{
			TrimStack();
		}
		tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)6)
		{
			TrimStack();
		}
		if (Depth2 < A_0)
		{
			tableCursor = Last();
			if (tableCursor.Kind() == (ByteCategory)7)
			{
				ValidateRecord();
			}
			tableCursor = Last();
			if (tableCursor.Kind() == (ByteCategory)13)
			{
				CompleteRecord();
			}
			do
			{
				GrowRecords();
				ValidateRecord();
				CompleteRecord();
			}
			while (Depth2 < A_0);
			IsReady = false;
			return;
		}
		do
		{
			tableCursor = Last();
			if (tableCursor.Kind() == (ByteCategory)14)
			{
				MarkEntryEnd();
			}
			tableCursor = Last();
			if (tableCursor.Kind() == (ByteCategory)13)
			{
				BuildFragment(true);
			}
			FlushPending();
		}
		while (Depth2 > A_0);
	}

	/// <summary>
	/// Requires Depth2 of at least 1, since the entry at Depth2 - 1 has its Tertiary cleared.
	/// </summary>
	private void MarkEntryEnd()
	{
		TrimStack();
		Entries[Depth2 - 1].Tertiary = TableCursor.Empty;
	}

	/// <summary>
	/// Each check sees the stack left by the previous pop, so kinds 19, 32, 6, 16 and 15 are
	/// removed only in that order.
	/// </summary>
	private void ReadElement()
	{
		TableCursor tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)19)
		{
			TrimStack();
		}
		tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)32)
		{
			TrimStack();
		}
		tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)6)
		{
			TrimStack();
		}
		tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)16)
		{
			TrimStack();
		}
		tableCursor = Last();
		if (tableCursor.Kind() == (ByteCategory)15)
		{
			TrimStack();
		}
		CurrentRef.Size = -1;
	}
}
