internal class ElementCollection : sprcy
{
    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="parent"></param>
    public ElementCollection(sprf9 parent)
        : base(parent)
    {
    }

    /// <summary>
    /// 添加对象
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int Add(sprbo value)
    {
        return this.b(value);
    }

    /// <summary>
    /// 指定位置插入对象
    /// </summary>
    /// <param name="index"></param>
    /// <param name="value"></param>
    public void Insert(int index, sprbo value)
    {
        base.b(index, value);
    }

    /// <summary>
    /// 处理读取
    /// </summary>
    /// <param name="args"></param>
    public void ProcessRead(spref args)
    {
        // Runs the read step on every element in collection order, using the same args for each.
        foreach (sprbo element in this)
        {
            element.a(args);
        }
    }

    /// <summary>
    /// 获取或设置对象
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public sprbo this[int index]
    {
        get
        {
            // Uses "as", so an item that is not an sprbo comes back as null instead of throwing.
            return base.a(index) as sprbo;
        }
        set
        {
            base.a(index, value);
        }
    }

    /// <summary>
    /// 获取为大小
    /// </summary>
    /// <returns></returns>
    public int TotalSize
    {
        get
        {
            // Starts at zero, so an empty collection reports a size of 0.
            int sum = 0;
            foreach (sprbo element in this)
            {
                // Adds each element's b() value in order; the int sum wraps silently on overflow
                // unless the build checks arithmetic.
                sum += element.b();
            }
            return sum;
        }
    }
}
