using System.Collections;

/// <summary>
/// 管理元素的集合。
/// </summary>
internal class PathBuffer : IEnumerable
{
    #region Method
    /// <summary>
    /// 将指定的元素添加到集合顶部。
    /// </summary>
    public void Add(spr᷹ A_0)
    {
        this.items.Push(A_0);
    }
    /// <summary>
    /// 移除并返回集合顶部的元素。
    /// </summary>
    public spr᷹ Take()
    {
        if (this.items.Count == 0)
        {
            return null;
        }
        return (spr᷹)this.items.Pop();
    }
    /// <summary>
    /// 返回位于集合顶部的元素。
    /// </summary>
    public spr᷹ Current()
    {
        if (this.items.Count == 0)
        {
            return null;
        }
        return (spr᷹)this.items.Peek();
    }
    /// <summary>
    /// 从集合中移除所有的元素。
    /// </summary>
    public void Reset()
    {
        this.items.Clear();
    }
    #endregion
    #region IEnumerable Members
    /// <summary>
    /// 返回一个循环访问集合的枚举数。
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
    #endregion
    #region Property
    /// <summary>
    /// Gets the number of objects contained in the collection.
    /// </summary>
    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }
    #endregion
    private Stack items = new Stack();
}
