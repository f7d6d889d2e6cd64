/*
 * Lays out a list in two passes. The first pass holds a level count followed by that many
 * ListLevel headers. The second holds a record count followed by, for each level in turn, as many
 * ExtendedRecord2 records as that level's GetCount reports. Write repeats the same order.
 */
using System.Collections;
using System.IO;

internal class ItemList3 : RecordBase
{
    #region Fields
    private uint m_levelCount;
    private uint m_recordCount;
    private ArrayList m_items;
    #endregion

    #region Constructors
    public ItemList3()
    {
        m_items = new ArrayList();
    }
    #endregion

    #region Properties
    public ArrayList Items
    {
        get { return m_items; }
        set { m_items = value; }
    }
    #endregion

    #region Methods
    protected override void Read(BinaryReader reader)
    {
        m_levelCount = reader.ReadUInt32();
        for (int i = 0; i < m_levelCount; i++)
        {
            ListLevel level = new ListLevel();
            level.Load(reader);
            m_items.Add(level);
        }

        // The stored record count is read and written back, but neither loop uses it; each level's
        // own count decides how many records follow.
        m_recordCount = reader.ReadUInt32();
        for (int i = 0; i < m_levelCount; i++)
        {
            ListLevel level = (ListLevel)m_items[i];
            for (int j = 0; j < level.GetCount(); j++)
            {
                ExtendedRecord2 record = new ExtendedRecord2();
                record.Load(reader);
                // Records are assigned into existing slots of GetItems, so the level's own Load
                // must already have sized them.
                level.GetItems()[j] = record;
            }
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(m_levelCount);
        foreach (ListLevel level in m_items)
        {
            level.Save(writer);
        }

        writer.Write(m_recordCount);
        for (int i = 0; i < m_levelCount; i++)
        {
            ListLevel level = (ListLevel)m_items[i];
            for (int j = 0; j < level.GetCount(); j++)
            {
                level.GetItems()[j].Save(writer);
            }
        }
    }
    #endregion
}
