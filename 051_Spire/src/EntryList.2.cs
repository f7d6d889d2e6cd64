/*
 * Keeps LabelRecord2 items in an ArrayList in order, with positional insert and removal plus first
 * and last access.
 */
using System;
using System.Collections;

internal class EntryList: IEnumerable
{
	private ArrayList arr = new ArrayList();
	#region 属性方法
	public IEnumerator GetEnumerator()
	{
		return arr.GetEnumerator();
	}
	public int Add(LabelRecord2 sr)
	{
		return arr.Add(sr);
    }
    public void RemoveAt(int index)
    {
        arr.RemoveAt(index);
    }
    /// <summary>
    /// On an empty list this index is out of range and the ArrayList indexer throws.
    /// </summary>
    public LabelRecord2 First()
    {
        return this[0];
    }
    public int IndexOf(LabelRecord2 item)
    {
        return arr.IndexOf(item);
    }
    public void InsertAt(int index, LabelRecord2 item)
    {
        arr.Insert(index, item);
    }
    public LabelRecord2 Last()
    {
        // When the list is empty, Count - 1 is -1, so this throws instead of returning null.
        return this[this.arr.Count - 1];
    }
    public int Remove(LabelRecord2 item)
    {
        // The returned index is taken before removal; it is -1 when the item is absent, and then
        // nothing is removed.
        int ret = this.IndexOf(item);
        this.arr.Remove(item);
        return ret;
    }
    public LabelRecord2 this[int index]
    {
        get
        {
            return arr[index] as LabelRecord2;
        }
        set
        {
            arr[index] = value;
        }
    }
    public int Count
    {
        get
        {
            return arr.Count;
        }
    }
	#endregion
}
