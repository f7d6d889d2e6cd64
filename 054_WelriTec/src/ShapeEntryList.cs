/*
 * Keeps PropertyEntry items in insertion order and finds them by Id or by Name with a linear scan
 * that returns the first match or null; the two counts consider only entries whose HasName() is
 * true.
 */
using System.Collections;

internal class ShapeEntryList
{
    readonly ArrayList m_items = new ArrayList(); 

    public ShapeEntryList() {}

    public PropertyEntry this[int i]
    {
        get { return (PropertyEntry)m_items[i]; }
        set { m_items[i] = value; }
    }

		public int Count { get { return m_items.Count; } }

    /// <summary>
    /// Stops at the first named entry, so it does less work than testing VisibleCount &gt; 0.
    /// </summary>
    public bool HasVisibleEntries
    {
        get
        {
            for (int i = 0; i < m_items.Count; i++)
                if (this[i].HasName())
                    return true;
            return false;
        }
    }

    public int VisibleCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < m_items.Count; i++)
                if (this[i].HasName())
                    count++;
            return count;
        }
    }

    /// <summary>
    /// No duplicate check is made, so lookups return the earliest entry among equal keys or names.
    /// </summary>
    public void Add(PropertyEntry entry)
    {
        m_items.Add(entry);
    }

    public PropertyEntry FindByKey(int key)
    {
        for (int i = 0; i < m_items.Count; i++)
            if (this[i].Id == key)
                return this[i];
        return null;
    }

    public PropertyEntry FindByName(string name)
    {
        for (int i = 0; i < m_items.Count; i++)
            if (this[i].Name == name)
                return this[i];
        return null;
    }
}
