/*
 * Keeps the nested drawing state of a BytecodeWriter in three copy-on-write stacks, for the style
 * (footer), the format and the glyph slot. Each current entry carries a share count (Level or
 * Count) that Push raises and Pop lowers. Before a setter changes a shared entry, it saves a copy
 * with one fewer share onto that entry's backing array, so only the innermost level sees the
 * change. Pop brings back a saved entry when the current share count reaches zero. Indexed
 * accessors route small codes to the fill, stroke and shadow style fields, and Canvas keeps a
 * growable palette array that can be reset.
 */
using System;

internal partial class BytecodeCompiler : CodeEmitter, IDisposable
{
    internal partial struct BytecodeWriter
    {
	internal byte GetFillMode()
	{
	    return this.footer.FillChannels.Second;
	}
	internal void SetFillMode(byte value)
	{
	    // An unchanged value returns early, so a write that changes nothing never splits a shared
	    // style entry off onto the footers stack.
	    if ((int)this.footer.FillChannels.Second == (int)value)
	    {
		return;
	    }
	    // The entry must be split before the write. Otherwise the change would also reach outer
	    // levels that still share this entry through its Level count.
	    this.CommitPending();
	    this.footer.FillChannels.Second = value;
	}
	internal byte GetFillAlign()
	{
	    return this.footer.FillChannels.Fourth;
	}
	internal void SetFillAlign(byte value)
	{
	    if ((int)this.footer.FillChannels.Fourth == (int)value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.FillChannels.Fourth = value;
	}
	/// <summary>
	/// Stroke fields sit in StrokeChannels as Width=First, Join=Second, Cap=Third, Dash=Fourth,
	/// which matches the index order used by GetIntChannel and SetIntChannel.
	/// </summary>
	internal int GetStrokeWidth()
	{
	    return this.footer.StrokeChannels.First;
	}
	internal void SetStrokeWidth(int value)
	{
	    if (this.footer.StrokeChannels.First == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.StrokeChannels.First = value;
	}
	internal int GetStrokeCap()
	{
	    return this.footer.StrokeChannels.Third;
	}
	internal void SetStrokeCap(int value)
	{
	    if (this.footer.StrokeChannels.Third == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.StrokeChannels.Third = value;
	}
	internal int GetStrokeJoin()
	{
	    return this.footer.StrokeChannels.Second;
	}
	internal void SetStrokeJoin(int value)
	{
	    if (this.footer.StrokeChannels.Second == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.StrokeChannels.Second = value;
	}
	internal int GetStrokeDash()
	{
	    return this.footer.StrokeChannels.Fourth;
	}
	internal void SetStrokeDash(int value)
	{
	    if (this.footer.StrokeChannels.Fourth == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.StrokeChannels.Fourth = value;
	}
	/// <summary>
	/// Shadow fields sit in ShadowChannels as Mode=First, Depth=Second, Align=Third, Tint=Fourth,
	/// so byte-channel index i reads position i+1.
	/// </summary>
	internal byte GetShadowMode()
	{
	    return this.footer.ShadowChannels.First;
	}
	internal void SetShadowMode(byte value)
	{
	    if (this.footer.ShadowChannels.First == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.ShadowChannels.First = value;
	}
	internal byte GetShadowAlign()
	{
	    return this.footer.ShadowChannels.Third;
	}
	internal void SetShadowAlign(byte value)
	{
	    if (this.footer.ShadowChannels.Third == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.ShadowChannels.Third = value;
	}
	internal byte GetShadowDepth()
	{
	    return this.footer.ShadowChannels.Second;
	}
	internal void SetShadowDepth(byte value)
	{
	    if (this.footer.ShadowChannels.Second == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.ShadowChannels.Second = value;
	}
	internal byte GetShadowTint()
	{
	    return this.footer.ShadowChannels.Fourth;
	}
	internal void SetShadowTint(byte value)
	{
	    if (this.footer.ShadowChannels.Fourth == value)
	    {
		return;
	    }
	    this.CommitPending();
	    this.footer.ShadowChannels.Fourth = value;
	}
	internal TokenKind GetCurrentGlyph()
	{
	    // When the glyph slot is shared (Count above 1) or nothing has been saved, the value comes
	    // from primaryBlock. Otherwise it comes from the most recently saved entry in blocks.
	    if (this.blockCount == 0 || this.primaryBlock.Count > 1)
	    {
		return this.primaryBlock.Glyph;
	    }
	    return this.blocks[this.blockCount - 1].Glyph;
	}
	internal short GetLineWidth()
	{
	    // This follows the same selection rule as GetCurrentGlyph, applied to format and the
	    // formats stack.
	    if (this.formatCount == 0 || this.format.Level > 1)
	    {
		return this.format.Size;
	    }
	    return this.formats[this.formatCount - 1].Size;
	}
	internal void Reset()
	{
	    // The share counts are set back to 1 before the style and format resets. This makes
	    // CommitPending and MarkDirty see the entries as unshared, so neither pushes a copy.
	    this.primaryBlock.Count = 1;
	    this.format.Level = 1;
	    this.footer.Level = 1;
	    this.ResetStyle();
	    this.ResetFormat();
	    this.SetCurrentGlyph(default(TokenKind));
	}
	/// <summary>
	/// Index 1 maps to fill mode and 3 to fill align, index 2 goes to Severity, and 0 or any other
	/// value falls to Priority.
	/// </summary>
	internal byte GetChannel(byte A_0)
	{
	    switch (A_0)
	    {
	    case 1:
		return this.GetFillMode();
	    case 2:
		return this.Severity();
	    case 3:
		return this.GetFillAlign();
	    default:
		return this.Priority();
	    }
	}
	internal void SetChannel(byte A_0, byte A_1)
	{
	    // Indices 0–3 go to stroke cap, fill mode, severity and fill align. Any other index is
	    // ignored.
	    switch (A_0)
	    {
	    case 0:
		this.SetStrokeCap(A_1);
		return;
	    case 1:
		this.SetFillMode(A_1);
		return;
	    case 2:
		this.SetSeverity(A_1);
		return;
	    case 3:
		this.SetFillAlign(A_1);
		return;
	    }
	}
	internal int GetIntChannel(byte A_0)
	{
	    // Index 0 and every value above 3 read the stroke width. Only 1, 2 and 3 select join, cap
	    // and dash.
	    switch (A_0)
	    {
	    case 1:
		return this.GetStrokeJoin();
	    case 2:
		return this.GetStrokeCap();
	    case 3:
		return this.GetStrokeDash();
	    default:
		return this.GetStrokeWidth();
	    }
	}
	internal void SetIntChannel(byte A_0, int A_1)
	{
	    // Unlike the getter, an index outside 0–3 writes nothing.
	    switch (A_0)
	    {
	    case 0:
		this.SetStrokeWidth(A_1);
		return;
	    case 1:
		this.SetStrokeJoin(A_1);
		return;
	    case 2:
		this.SetStrokeCap(A_1);
		return;
	    case 3:
		this.SetStrokeDash(A_1);
		return;
	    default:
		return;
	    }
	}
	internal byte GetByteChannel(byte A_0)
	{
	    switch (A_0)
	    {
	    case 1:
		return this.GetShadowDepth();
	    case 2:
		return this.GetShadowAlign();
	    case 3:
		return this.GetShadowTint();
	    default:
		return this.GetShadowMode();
	    }
	}
	internal void SetByteChannel(byte A_0, byte A_1)
	{
	    // Indices outside 0–3 are ignored, whereas GetByteChannel reads shadow mode for them.
	    switch (A_0)
	    {
	    case 0:
		this.SetShadowMode(A_1);
		return;
	    case 1:
		this.SetShadowDepth(A_1);
		return;
	    case 2:
		this.SetShadowAlign(A_1);
		return;
	    case 3:
		this.SetShadowTint(A_1);
		return;
	    }
	}
	/// <summary>
	/// The value is written both to the current format and to the top saved entry. This bypasses
	/// MarkDirty, so no copy is split off and the dirty flag is left as it was.
	/// </summary>
	internal void SetLineWidth(short A_0)
	{
	    this.format.Size = A_0;
	    if (this.formatCount > 0)
	    {
		this.formats[this.formatCount - 1].Size = A_0;
	    }
	}
	internal void ResetFormat()
	{
	    // Runs first so that a shared format is saved before its fields are overwritten.
	    this.MarkDirty();
	    this.format.Flags = BytecodeCompiler.BytecodeWriter.FormatFlags.None;
	    this.format.Size = 0;
	    this.format.Family = BytecodeCompiler.DefaultSize;
	    this.format.Spacing = 0;
	    this.format.Color = 0;
	    this.format.Limit = 16777215;
	}
	internal void ResetStyle()
	{
	    // Splits a shared style before the defaults below replace it, so outer levels keep their
	    // values.
	    this.CommitPending();
	    this.footer.Flags = BytecodeCompiler.BytecodeWriter.FillFlags.None;
	    this.footer.Alignment = 0;
	    this.footer.BottomPad = 0;
	    this.footer.Gap = 0;
	    this.footer.RightPad = 0;
	    this.footer.TopPad = 0;
	    this.footer.LeftPad = 0;
	    this.footer.Offset = -1;
	    this.footer.Weight = 0;
	    this.footer.Style = 0;
	    this.footer.Tint = 16777215;
	    this.footer.FillChannels.Assign(0);
	    // Stroke channels default to -1, while the fill and shadow channels default to 0.
	    this.footer.StrokeChannels.Assign(-1);
	    this.footer.ShadowChannels.Assign(0);
	}
	/// <summary>
	/// A push copies nothing. It only raises the share counts, and the real copy is made lazily by
	/// the first change at the new depth.
	/// </summary>
	internal void Push()
	{
	    this.Address++;
	    this.primaryBlock.Count += 1;
	    this.format.Level += 1;
	    this.footer.Level += 1;
	}
	internal void Pop()
	{
	    // The guard keeps the bottom level from ever being popped, so Address stays at least 1.
	    if (this.Address > 1)
	    {
		this.Address--;
		this.footer.Level -= 1;
		// A Level of zero means no remaining depth shares the current style. For example, after
		// two Pushes and one style change, footer.Level is 1 and footers[0] holds Level 2, so the
		// first Pop restores that entry and the second Pop lowers it to 1.
		if (this.footer.Level == 0)
		{
		    this.footerCount--;
		    this.footer = this.footers[this.footerCount];
		}
		this.format.Level -= 1;
		if (this.format.Level == 0)
		{
		    this.formatCount--;
		    this.format = this.formats[this.formatCount];
		    // Restoring an older format changes the active format, so it is flagged just as a
		    // direct change would be.
		    this.dirty = true;
		}
		this.primaryBlock.Count -= 1;
		if (this.primaryBlock.Count == 0)
		{
		    this.blockCount--;
		    this.primaryBlock = this.blocks[this.blockCount];
		}
	    }
	}
	internal void SaveDepth()
	{
	    // Records the current nesting depth in Length.
	    this.Length = this.Address;
	}
	private void MarkDirty()
	{
	    // Only a format shared by more than one level is copied before the change. An unshared one
	    // is edited in place.
	    if (this.format.Level > 1)
	    {
		this.GrowFormats();
	    }
	    this.dirty = true;
	}
	private void GrowFormats()
	{
	    if (this.formats == null)
	    {
		// Capacity starts at 8 and doubles when full. For example, with 8 entries used the array
		// becomes 16 and the 8 entries are copied.
		this.formats = new FormatEntry[8];
	    }
	    else if (this.formatCount == this.formats.Length)
	    {
		FormatEntry[] array = new FormatEntry[this.formatCount * 2];
		Array.Copy(this.formats, 0, array, 0, this.formatCount);
		this.formats = array;
	    }
	    this.formats[this.formatCount] = this.format;
	    // The saved copy stands for the outer levels only, so it keeps one less share than the
	    // current entry. The current entry then drops to 1 and belongs to the innermost level
	    // alone.
	    this.formats[this.formatCount].Level -= 1;
	    this.formatCount++;
	    this.format.Level = 1;
	}
	private void CommitPending()
	{
	    if (this.footer.Level > 1)
	    {
		this.GrowStyles();
	    }
	}
	private void GrowStyles()
	{
	    if (this.footers == null)
	    {
		// The style stack starts at 4 entries and doubles when full, in the same way as the format
		// stack.
		this.footers = new StyleState[4];
	    }
	    else if (this.footerCount == this.footers.Length)
	    {
		StyleState[] array = new StyleState[this.footerCount * 2];
		Array.Copy(this.footers, 0, array, 0, this.footerCount);
		this.footers = array;
	    }
	    this.footers[this.footerCount] = this.footer;
	    this.footers[this.footerCount].Level -= 1;
	    this.footerCount++;
	    this.footer.Level = 1;
	}
	private void UnwindSlots()
	{
	    // Splits the glyph slot only while it is shared, mirroring CommitPending and MarkDirty.
	    if (this.primaryBlock.Count > 1)
	    {
		this.GrowSlots();
	    }
	}
	private void GrowSlots()
	{
	    if (this.blocks == null)
	    {
		// The slot stack starts at 16 entries. Otherwise the split works exactly like GrowFormats.
		this.blocks = new SlotEntry[16];
	    }
	    else if (this.blockCount == this.blocks.Length)
	    {
		SlotEntry[] array = new SlotEntry[this.blockCount * 2];
		Array.Copy(this.blocks, 0, array, 0, this.blockCount);
		this.blocks = array;
	    }
	    this.blocks[this.blockCount] = this.primaryBlock;
	    this.blocks[this.blockCount].Count -= 1;
	    this.blockCount++;
	    this.primaryBlock.Count = 1;
	}
	internal struct StyleState
	{
	    /// <summary>
	    /// Level is the number of nesting levels currently sharing this entry. Pop restores the
	    /// previous entry when it reaches zero.
	    /// </summary>
	    internal short Level;
	    internal BytecodeCompiler.BytecodeWriter.FillFlags Flags;
	    internal byte Alignment;
	    internal short LeftPad;
	    internal short RightPad;
	    internal short TopPad;
	    internal short BottomPad;
	    internal short Gap;
	    internal BytecodeCompiler.ChannelBox<byte> FillChannels;
	    internal BytecodeCompiler.ChannelBox<int> StrokeChannels;
	    internal BytecodeCompiler.ChannelBox<byte> ShadowChannels;
	    internal int Tint;
	    internal short Offset;
	    internal byte Weight;
	    internal byte Style;
	}
	internal enum Mode : byte
	{
	    Disabled = 0,
	    Enabled = 1
	}
	[Flags]
	internal enum FillFlags : byte
	{
	    None = 0,
	    Primary = 1,
	    Secondary = 2
	}
	internal enum Kind2 : byte
	{
	    Normal = 0,
	    Queued = 2,
	    Cancel = 9,
	    Pending = 1,
	    Timeout = 10,
	    Active = 3,
	    Wait = 8,
	    Retry = 7,
	    Skipped = 5,
	    Failed = 6,
	    Done = 4
	}
	internal struct SlotEntry
	{
	    /// <summary>
	    /// Count is the share count for the glyph slot, with the same role as Level in StyleState
	    /// and FormatEntry.
	    /// </summary>
	    internal short Count;
	    internal TokenKind Glyph;
	}
	internal struct FormatEntry
	{
	    internal short Level;
	    internal BytecodeCompiler.BytecodeWriter.FormatFlags Flags;
	    internal short Size;
	    internal short Family;
	    internal short Spacing;
	    internal int Color;
	    internal int Limit;
	}
	[Flags]
	internal enum FormatFlags : ushort
	{
	    Bit0 = 1,
	    Bit2 = 4,
	    Bit9 = 512,
	    Bit1 = 2,
	    Bit10 = 1024,
	    Bit3 = 8,
	    None = 0,
	    Bit8 = 256,
	    Bit7 = 128,
	    Bit5 = 32,
	    Bit6 = 64,
	    Bit4 = 16
	}
    }
    internal struct Canvas
    {
	internal bool Enabled;
	internal bool Dirty;
	internal short Left;
	internal short Top;
	internal short Z;
	internal int Color;
	internal BytecodeCompiler.History<byte> Red;
	internal BytecodeCompiler.History<int> Weight;
	internal BytecodeCompiler.History<byte> Blue;
	internal short Count;
	internal BytecodeCompiler.PaletteEntry[] Entries;
	internal short Mode;
	internal TableCursor Primary;
	internal TableCursor Secondary;
	internal TableCursor Tertiary;
	internal void SetBlueChannel(byte A_0, byte A_1)
	{
	    switch (A_0)
	    {
	    // Indices 4–9 select the six History slots from Oldest to Latest. Any other index is
	    // ignored.
	    case 4:
		this.Blue.Oldest = A_1;
		return;
	    case 5:
		this.Blue.Older = A_1;
		return;
	    case 6:
		this.Blue.Old = A_1;
		return;
	    case 7:
		this.Blue.Recent = A_1;
		return;
	    case 8:
		this.Blue.Previous = A_1;
		return;
	    case 9:
		this.Blue.Latest = A_1;
		return;
	    }
	}
	internal void SetRedChannel(byte A_0, byte A_1)
	{
	    switch (A_0)
	    {
	    case 4:
		this.Red.Oldest = A_1;
		return;
	    case 5:
		this.Red.Older = A_1;
		return;
	    case 6:
		this.Red.Old = A_1;
		return;
	    case 7:
		this.Red.Recent = A_1;
		return;
	    case 8:
		this.Red.Previous = A_1;
		return;
	    case 9:
		this.Red.Latest = A_1;
		return;
	    }
	}
	internal void SetWeightChannel(byte A_0, int A_1)
	{
	    switch (A_0)
	    {
	    case 4:
		this.Weight.Oldest = A_1;
		return;
	    case 5:
		this.Weight.Older = A_1;
		return;
	    case 6:
		this.Weight.Old = A_1;
		return;
	    case 7:
		this.Weight.Recent = A_1;
		return;
	    case 8:
		this.Weight.Previous = A_1;
		return;
	    case 9:
		this.Weight.Latest = A_1;
		return;
	    }
	}
	internal void Reset()
	{
	    this.Enabled = true;
	    this.Dirty = false;
	    this.Left = 0;
	    this.Top = 0;
	    this.Z = 0;
	    this.Color = 16777215;
	    // Each channel history is given a 0 through its own Push method rather than by direct
	    // field writes.
	    this.Red.Push(0);
	    this.Weight.Push(0);
	    this.Blue.Push(0);
	    this.Count = 0;
	    // A palette array that already exists is kept and has all of its entries reset. One that
	    // was never allocated stays null.
	    if (this.Entries != null)
	    {
		this.ResetEntries(0);
	    }
	}
	internal void Resize(int A_0)
	{
	    if (this.Entries == null)
	    {
		this.Entries = new BytecodeCompiler.PaletteEntry[Math.Max(A_0, 4)];
		this.ResetEntries(0);
		return;
	    }
	    // The array never shrinks. A request no larger than the current length does nothing.
	    if (this.Entries.Length >= A_0)
	    {
		return;
	    }
	    if (this.Count == 0)
	    {
		// With no live entries there is nothing to keep, so a fresh array is filled with reset
		// entries.
		this.Entries = new BytecodeCompiler.PaletteEntry[Math.Max(A_0, this.Entries.Length * 2)];
		this.ResetEntries(0);
	    }
	    else
	    {
		// Grows to at least double the length. For example, with length 4, Count 3 and a request
		// for 5, the new length is 8, entries 0–2 are copied and entries 3–7 are reset.
		BytecodeCompiler.PaletteEntry[] array = new BytecodeCompiler.PaletteEntry[Math.Max(A_0, this.Entries.Length * 2)];
		Array.Copy(this.Entries, 0, array, 0, (int)this.Count);
		this.Entries = array;
		this.ResetEntries((int)this.Count);
	    }
	}
	private void ResetEntries(int A_0)
	{
	    // Resets every entry from the given index up to the end of the array.
	    int num = A_0;
	    while (num < this.Entries.Length)
	    {
		this.Entries[num].Reset();
		num++;
	    }
	}
    }
    internal struct PaletteEntry
    {
	internal short Start;
	internal short End;
	internal short Step;
	internal int Shade;
	internal TreeCursor Tint;
	internal void Reset()
	{
	    this.Start = 0;
	    this.End = 0;
	    this.Step = 0;
	    // A reset entry has zero range and step, the same shade default as Canvas.Color, and an
	    // empty tree cursor.
	    this.Shade = 16777215;
	    this.Tint = TreeCursor.Empty;
	}
    }
    internal partial class Node
    {
	internal BytecodeCompiler.History<int> Index;
	internal BytecodeCompiler.History<byte> FirstByteCoder;
	internal BytecodeCompiler.History<byte> SecondByteCoder;
	internal short ActiveCount;
	internal BytecodeCompiler.ChannelBox<short> Lookup;
	internal BytecodeCompiler.ChipState[] Children;
	internal bool HasPending;
	internal short Depth;
	internal bool IsDirty;
	internal bool HasBlock;
	internal short Rank;
	/// <summary>
	/// Parent has the same Node type, so nodes can link upward into a chain.
	/// </summary>
	internal BytecodeCompiler.Node Parent;
	internal short Order;
	internal bool IsReady;
	internal short ShortValue;
	internal byte ByteValue;
    }
}
