/*
 * Keeps an indexed list of RecordList3 entries for a worksheet; AddItem appends a new empty entry.
 */
using System.Collections;
using System.Reflection;

internal class PrintSetup2 : CollectionBase
{
    internal Worksheet2 Owner;

    internal PrintSetup2(Worksheet2 owner)
    {
        this.Owner = owner;
    }

    public RecordList3 this[int index]
    {
        get
        {
            return (RecordList3)this.InnerList[index];
        }
    }

    public int AddItem()
    {
        RecordList3 item = new RecordList3();
        this.InnerList.Add(item);
        // Returns the new entry's index, for example 0 after the first add.
        return this.InnerList.Count - 1;
    }
}
