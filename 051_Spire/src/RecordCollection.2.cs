internal class RecordCollection : spreb
{
    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="parent"></param>
    public RecordCollection(sprf9 parent)
        : base(parent)
    {
    }

    /// <summary>
    /// 添加对象
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int Add(sprdo value)
    {
        // Returns whatever base.a gives back for the added record.
        return base.a(value);
    }

    /// <summary>
    /// 指定位置插入对象
    /// </summary>
    /// <param name="index"></param>
    /// <param name="value"></param>
    public void Insert(int index, sprdo value)
    {
        base.b(index, value);
    }

    /// <summary>
    /// 获取或设置对象
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public sprdo this[int index]
    {
        get
        {
            // Uses "as", so an item that is not an sprdo comes back as null instead of throwing.
            return base.a(index) as sprdo;
        }
        set
        {
            base.a(index, value);
        }
    }
}
