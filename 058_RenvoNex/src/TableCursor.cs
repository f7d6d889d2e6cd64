/// <summary>
/// A lightweight value-type position in a CodeEmitter's Slots array, identified by emitter and
/// index. Empty has no emitter and index -1, and for a detached cursor Kind and Flags return
/// default values. Previous and Next step through the slots and return Empty at the ends. The Write
/// methods append a priority byte, a version and a node or int pair to the emitter's PrimaryBuffer,
/// and some of them add a reference to the written entry first.
/// </summary>
internal struct TableCursor
{
    private CodeEmitter emitter;
    private int index;
    internal static readonly TableCursor Empty;

    internal TableCursor(CodeEmitter emitter, int index)
    {
        this.emitter = emitter;
        this.index = index;
    }

    static TableCursor()
    {
        Empty = new TableCursor(null, -1);
    }

    internal bool IsDetached()
    {
        return emitter == null;
    }

    internal ByteCategory Kind()
    {
        if (!IsDetached())
        {
            return emitter.Slots[index].Op;
        }
        return default(ByteCategory);
    }

    internal TagCode Flags()
    {
        if (!IsDetached())
        {
            return emitter.Slots[index].Flags;
        }
        return default(TagCode);
    }

    /// <summary>
    /// Stops at index 1, not 0: from index 2 it returns index 1, and from index 1 it returns Empty.
    /// </summary>
    internal TableCursor Previous()
    {
        if (index > 1)
        {
            return new TableCursor(emitter, index - 1);
        }
        return Empty;
    }

    /// <summary>
    /// Returns Empty at the last slot, index Depth - 1. With Depth 5, index 4 yields Empty.
    /// </summary>
    internal TableCursor Next()
    {
        if (index != emitter.Depth - 1)
        {
            return new TableCursor(emitter, index + 1);
        }
        return Empty;
    }

    /// <summary>
    /// Returns the slot's ValueBuffer, and Value returns its LabelSet. The pairs are crossed as
    /// written.
    /// </summary>
    internal BitPairSet Label()
    {
        return emitter.Slots[index].ValueBuffer;
    }

    internal void SetLabel(BitPairSet value)
    {
        emitter.Slots[index].ValueBuffer = value;
    }

    internal BitFlags Value()
    {
        return emitter.Slots[index].LabelSet;
    }

    internal void SetValue(BitFlags value)
    {
        emitter.Slots[index].LabelSet = value;
    }

    internal Entry[] Items()
    {
        return emitter.Slots[index].Items;
    }

    /// <summary>
    /// Builds a TreeCursor over the emitter's Backend at the slot's StateId.
    /// </summary>
    internal TreeCursor Reference()
    {
        return new TreeCursor(emitter.Backend, emitter.Slots[index].StateId);
    }

    /// <summary>
    /// Symbol operands add a reference to their symbol entry, and entry operands add one to their
    /// handle. Any other operand is written without a reference change.
    /// </summary>
    internal void WriteItems(PriorityLevel level, ushort version, OperandValue value)
    {
        if (value.IsSymbol())
        {
            ChildEntry entry = emitter.ReadSymbol(value);
            entry.AddRef();
        }
        else if (value.IsEntry())
        {
            EntryHandle handle = emitter.FetchEntry(value);
            handle.AddRef();
        }
        emitter.PrimaryBuffer.Write((byte)level, version, value);
    }

    internal void WriteEncoded(PriorityLevel level, ushort version, ChildEntry entry)
    {
        entry.AddRef();
        emitter.PrimaryBuffer.Write((byte)level, version, entry.Node);
    }

    /// <summary>
    /// Looks up the symbol by name with false, then writes its node without calling AddRef, unlike
    /// WriteEncoded.
    /// </summary>
    internal void WriteString(PriorityLevel level, ushort version, string value)
    {
        ChildEntry entry = emitter.GetSymbolByName(false, value);
        emitter.PrimaryBuffer.Write((byte)level, version, entry.Node);
    }

    internal void WriteSegment(PriorityLevel level, ushort version, CharSpan span)
    {
        ChildEntry entry = emitter.GetSymbol(false, span);
        emitter.PrimaryBuffer.Write((byte)level, version, entry.Node);
    }

    internal void WriteChars(PriorityLevel level, ushort version, char[] chars, int offset, int count)
    {
        ChildEntry entry = emitter.GetSymbol(false, new CharSpan(chars, offset, count));
        emitter.PrimaryBuffer.Write((byte)level, version, entry.Node);
    }

    internal void WriteBinary(PriorityLevel level, ushort version, EntryHandle handle)
    {
        handle.AddRef();
        emitter.PrimaryBuffer.Write((byte)level, version, handle.Node);
    }

    /// <summary>
    /// The colorSpace chosen by ResolveTarget is passed back to the caller, and the resolved
    /// handle's node is written.
    /// </summary>
    internal void WriteHandle(PriorityLevel level, ushort version, out ColorSpace colorSpace)
    {
        EntryHandle handle = emitter.ResolveTarget(false, out colorSpace);
        emitter.PrimaryBuffer.Write((byte)level, version, handle.Node);
    }

    internal void WritePair(int first, int second)
    {
        emitter.PrimaryBuffer.Write(first, second);
    }

    internal void WriteValue(int first, SlotRef slot)
    {
        emitter.PrimaryBuffer.Write(first, slot.GetSlot());
    }
}
