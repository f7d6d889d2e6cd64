/// <summary>
/// Exposes single bits of the 32-bit Flags value in the FlagsRecord that an EntryMap2 holds under
/// one index as boolean properties. Each getter passes a one-bit mask and that bit's position to
/// GetBit, and each setter passes the inverted mask and the same position to SetBit, which rewrites
/// only that bit. The accessor keeps only the map and the index, so every write lands directly in
/// the record held by the map and is seen by anything else reading that entry. When the map has no
/// entry for the index, reads return false and writes do nothing.
/// </summary>
internal class FlagsAccessor
{
    internal const uint MarkerCode = 46u;
    private int m_index;
    private EntryMap2 m_map;

    internal bool HasEntry
    {
        get { return m_map.ContainsKey(m_index); }
    }

    internal bool IsEmbedded
    {
        get
        {
            // True only when all four bits that ApplyFlags writes (21, 5, 22 and 6) are set at
            // once.
            return IsReadOnly && IsDefault && IsLocked && IsDirty;
        }
        set { SetBit(0xFFEFFFFFu, 20, value); }
    }

    internal bool ApplyFlags
    {
        // Write-only: gives bits 6, 5, 22 and 21 the same value, so afterwards the IsEmbedded
        // getter returns exactly that value.
        set
        {
            IsDirty = value;
            IsLocked = value;
            IsDefault = value;
            IsReadOnly = value;
        }
    }

    internal bool IsHidden
    {
        get { return GetBit(0x02000000u, 25); }
        set { SetBit(0xFDFFFFFFu, 25, value); }
    }

    internal bool IsLocked
    {
        get { return GetBit(0x00400000u, 22); }
        set { SetBit(0xFFBFFFFFu, 22, value); }
    }

    internal bool IsReadOnly
    {
        get { return GetBit(0x00200000u, 21); }
        set { SetBit(0xFFDFFFFFu, 21, value); }
    }

    internal bool IsEmbedded2
    {
        get { return GetBit(0x00100000u, 20); }
    }

    internal bool IsLinked
    {
        get { return GetBit(0x00080000u, 19); }
        set { SetBit(0xFFF7FFFFu, 19, value); }
    }

    internal bool IsSelected
    {
        get { return GetBit(0x00040000u, 18); }
        set { SetBit(0xFFFBFFFFu, 18, value); }
    }

    internal bool IsVisible
    {
        get { return GetBit(0x00020000u, 17); }
        set { SetBit(0xFFFDFFFFu, 17, value); }
    }

    internal bool IsEnabled
    {
        get { return GetBit(0x00010000u, 16); }
        set { SetBit(0xFFFEFFFFu, 16, value); }
    }

    internal bool IsExpanded
    {
        get { return GetBit(0x00000200u, 9); }
        set { SetBit(0xFFFFFDFFu, 9, value); }
    }

    internal bool IsDirty
    {
        get { return GetBit(0x00000040u, 6); }
        set { SetBit(0xFFFFFFBFu, 6, value); }
    }

    internal bool IsDefault
    {
        get { return GetBit(0x00000020u, 5); }
        set { SetBit(0xFFFFFFDFu, 5, value); }
    }

    internal bool IsDeleted
    {
        get { return GetBit(0x00000010u, 4); }
        set { SetBit(0xFFFFFFEFu, 4, value); }
    }

    internal bool IsCollapsed
    {
        get { return GetBit(0x00000008u, 3); }
        set { SetBit(0xFFFFFFF7u, 3, value); }
    }

    internal bool IsPinned
    {
        get { return GetBit(0x00000004u, 2); }
        set { SetBit(0xFFFFFFFBu, 2, value); }
    }

    internal bool IsMarked
    {
        get { return GetBit(0x00000002u, 1); }
        set { SetBit(0xFFFFFFFDu, 1, value); }
    }

    internal bool IsActive
    {
        get { return GetBit(0x00000001u, 0); }
        set { SetBit(0xFFFFFFFEu, 0, value); }
    }

    internal FlagsAccessor(EntryMap2 map, int index)
    {
        this.m_map = map;
        this.m_index = index;
    }

    private bool GetBit(uint mask, int shift)
    {
        if (!HasEntry)
            return false;
        // Masks out one bit and shifts it down to bit 0, so the result is 0 or 1. For example,
        // with mask 0x00400000 and shift 22, Flags 0x00400001 gives 0x00400000 >> 22 = 1, so the
        // result is true.
        return ((m_map[m_index] as FlagsRecord).Flags & mask) >> shift != 0u;
    }

    private void SetBit(uint clearMask, int shift, bool value)
    {
        if (!HasEntry)
            return;
        FlagsRecord record = m_map[m_index] as FlagsRecord;
        // The clear mask zeroes the target bit and the OR puts the new value in its place, leaving
        // every other bit as it was. For example, setting bit 22 to true on Flags 0x00000001 gives
        // (0x00000001 & 0xFFBFFFFF) | 0x00400000 = 0x00400001.
        record.Flags = (record.Flags & clearMask) | ((value ? 1u : 0u) << shift);
    }
}
