/*
 * Holds child entries that share one ColorSwatch owner; each added value is wrapped in a new
 * ColorSwatch bound to that owner.
 */
using System.Collections;

internal class ChildCollection : CollectionBase, INodeCollection
{
    /// <summary>
    /// Passed to every entry that Add creates.
    /// </summary>
    private ColorSwatch owner;

    #region 构造函数
    internal ChildCollection(ColorSwatch owner)
    {
        this.owner = owner;
    }
    #endregion

    #region 索引器

    public CellValue2 this[int index]
    {
        get
        {
            return (CellValue2)InnerList[index];
        }
    }

    internal ColorSwatch GetEntry(int index)
    {
        return (ColorSwatch)InnerList[index];
    }

    public CellValue2 Add(object value)
    {
        ColorSwatch entry = new ColorSwatch(owner, value);
        InnerList.Add(entry);
        return entry;
    }
    #endregion

    #region 方法

    /// <summary>
    /// Adds values in order, one new entry each, duplicates included; a null array throws on
    /// Length.
    /// </summary>
    public void AddRange(params object[] values)
    {
        for (int i = 0; i < values.Length; i++)
            Add(values[i]);
    }

    #endregion
}
