/*
 * Links an entry to a cell format that is held either as a directly cached object or as an index
 * into the owning workbook's format table, where -1 means no index. Both readers check the cached
 * object first. ResolveValue always hands out a fresh copy, empty if nothing is set, while
 * GetValue returns the stored instance itself or null.
 */
using System;

internal class CellReference2
{
    private EntryList6 m_list;
    private CommentKind m_key;
    private CellFormat7 m_cachedValue;
    private int m_index = 1;
    internal int valueIndex = -1;

    internal CellReference2(EntryList6 list, CommentKind key)
    {
        m_list = list;
        m_key = key;
    }

    internal void CopyFrom(CellReference2 other)
    {
        m_index = other.m_index;
        m_key = other.m_key;
        // An index only has meaning in its own workbook's table, so a source from another workbook
        // has its resolved format re-added here and the new index kept.
        if (other.valueIndex != -1)
        {
            if (Workbook != other.Workbook)
            {
                valueIndex = Workbook.Formats().AddFormat(other.ResolveValue());
                return;
            }
        }
        valueIndex = other.valueIndex;
    }

    private WorkbookContext Workbook
    {
        get
        {
            return m_list.Parent.Owner().Owner();
        }
    }

    public int Index
    {
        get
        {
            return m_index;
        }
        set
        {
            m_index = value;
        }
    }

    public CommentKind Owner
    {
        get
        {
            return m_key;
        }
    }

    public CellFormat7 ResolveValue()
    {
        CellFormat7 result = new CellFormat7(Workbook);
        if (m_cachedValue != null)
        {
            result.CopyFrom(m_cachedValue);
            return result;
        }
        if (valueIndex != -1)
        {
            CellFormat7 stored = Workbook.Formats().GetFormat(valueIndex);
            result.CopyFrom(stored);
            return result;
        }
        return result;
    }

    public void StoreValue(CellFormat7 value)
    {
        // valueIndex becomes whatever index AddFormat returns, but a cached value, if set, still
        // wins in both readers.
        valueIndex = Workbook.Formats().AddFormat(value);
    }

    internal CellFormat7 GetValue()
    {
        if (m_cachedValue != null)
            return m_cachedValue;
        if (valueIndex == -1)
            return null;
        // An index past the end of the table yields null rather than reaching GetFormat.
        if (valueIndex >= Workbook.Formats().Count)
            return null;
        return Workbook.Formats().GetFormat(valueIndex);
    }

    internal void CacheValue(CellFormat7 value)
    {
        m_cachedValue = value;
    }
}
