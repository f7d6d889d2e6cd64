/*
 * Stores an entry header's version, code, level, size, capacity, a short table and int offsets.
 * Code and the read-only compressed and signed flags are set only by SetFlags from one packed
 * value; the other fields are set directly.
 */
using System;

internal class EntryHeader2
{
    private int m_version;

    private int m_code;

    private bool m_isCompressed;

    private bool m_isSigned;

    private int m_level;

    private short[] m_table;

    private int[] m_offsets;

    private int m_size;

    private int m_capacity;

    internal int Version
    {
        get { return m_version; }
        set { m_version = value; }
    }

    internal int Code
    {
        get { return m_code; }
        set { m_code = value; }
    }

    internal bool IsCompressed
    {
        get { return m_isCompressed; }
    }

    internal int Level
    {
        get { return m_level; }
        set { m_level = value; }
    }

    internal int Capacity
    {
        get { return m_capacity; }
        set { m_capacity = value; }
    }

    internal int Size
    {
        get { return m_size; }
        set { m_size = value; }
    }

    internal short[] Table
    {
        get { return m_table; }
        set { m_table = value; }
    }

    internal bool IsSigned
    {
        get { return m_isSigned; }
    }

    internal int[] Offsets
    {
        get { return m_offsets; }
        set { m_offsets = value; }
    }

    public void SetFlags(short flags)
    {
        // The low six bits give a code from 0 to 63; for example, flags 85 gives code 21.
        m_code = ((int)flags & 63);
        m_isCompressed = (((int)flags & 64) == 64);
        // Mask 80 covers bits 64 and 16 together, so signed needs both: flags 80 gives true, while
        // flags 16 gives false.
        m_isSigned = (((int)flags & 80) == 80);
    }
}
