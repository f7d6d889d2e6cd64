/*
 * Wraps a BookmarkStartStructure and exposes its fields. Three boolean flags are packed into the
 * Options word through the inherited GetValue/SetValue helpers, with arguments 1, 2 and 4. Id and
 * BookmarkType are read and written directly on m_structure.
 */
using System;

[CLSCompliant(false)]
internal class BookmarkStart : Bookmark
{
    internal const int Length = 8;

    internal bool ColFirst
    {
        get
        {
            // The setters cast the helper's int result back to ushort, so only the low 16 bits of
            // Options are kept.
            return Convert.ToBoolean(GetValue((int)m_structure.Options, 1));
        }
        set
        {
            m_structure.Options = (ushort)(SetValue((int)m_structure.Options, 1, value));
        }
    }

    internal bool ColLast
    {
        get
        {
            return Convert.ToBoolean(GetValue((int)m_structure.Options, 2));
        }
        set
        {
            m_structure.Options = (ushort)(SetValue((int)m_structure.Options, 2, value));
        }
    }

    internal bool ThirdFlag
    {
        get
        {
            return Convert.ToBoolean(GetValue((int)m_structure.Options, 4));
        }
        set
        {
            m_structure.Options = (ushort)(SetValue((int)m_structure.Options, 4, value));
        }
    }

    internal uint Id
    {
        get { return m_structure.Id; }
        set { m_structure.Id = value; }
    }

    internal BookmarkType BookmarkType
    {
        get { return m_structure.BookmarkType; }
        set { m_structure.BookmarkType = value; }
    }

    protected override WordStructure UnderlyingStructure
    {
        get { return m_structure; }
    }

    internal override int StructureLength
    {
        get { return m_structure.Length; }
    }

    /// <summary>
    /// Field initializers run before the base constructor, so this structure already exists when
    /// base(data) executes.
    /// </summary>
    private BookmarkStartStructure m_structure = new BookmarkStartStructure();

    internal BookmarkStart()
    {
    }

    internal BookmarkStart(byte[] data) : base(data)
    {
    }

    internal BookmarkStart(byte[] data, int offset) : base(data, offset)
    {
    }
}
