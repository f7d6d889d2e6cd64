/// <summary>
/// 用于保存样式表的类
/// </summary>
internal class StyleEntryCollection
{
    /// <summary>
    /// 取得克隆的 StyleEntryCollection 样式表实例
    /// </summary>
    /// <returns>The new cloned StyleEntryCollection</returns>
    internal StyleEntryCollection Clone()
    {
        // MemberwiseClone copies the styles reference, so a new KeyedList is built here; without
        // it, the clone and the original would share one list.
        StyleEntryCollection poo = (StyleEntryCollection)MemberwiseClone();
        poo.styles = new KeyedList();
        for (int i = 0; i < (styles.GetCount()); i++)
        {
            StyleEntry entry = (StyleEntry)styles.GetValue(i);
            // Keys are copied as they are, and each entry is replaced by the result of its Clone()
            // rather than shared by reference.
            poo.styles.Add(styles.GetKey(i), entry.Clone());
        }
        return poo;
    }

    /// <summary>
    /// 增加一个样式
    /// </summary>
    /// <param name="style">The style to be added</param>
    internal void Add(StyleEntry style)
    {
        styles.Set((int)(style.GetIdentifier()), style);
    }

    /// <summary>
    /// 清除样式表里的所有样式
    /// </summary>
    internal void Clear()
    {
        styles.Clear();
    }

    internal StyleEntry this[WelriTec.Documents.StyleIdentifier identifier]
    {
        get
        {
            // Looks up by identifier key, unlike the int indexer, which reads by position. To
            // reach this indexer, an int identifier must first be cast to StyleIdentifier.
            return (StyleEntry)styles.GetByKey((int)identifier);
        }
    }


    internal StyleEntry this[int index]
    {
        get
        {
            return (StyleEntry)styles.GetValue(index);
        }
    }

    internal int Count
    {
        get
        {
            return styles.GetCount();
        }
    }

    private KeyedList styles = new KeyedList();
}
