using System;
using System.Collections.Generic;

class ResourceLink : BmpImage2, IImageSource
{
    ColorRgb source;

    public ResourceLink(int width, int height, ColorRgb source)
        : base(width, height)
    {
        this.source = source;
    }

    public ColorRgb Source
    {
        get { return this.source; }
    }
}

class PageItemList : System.Collections.IEnumerable
{
    #region Fields

    private System.Collections.ArrayList list = new System.Collections.ArrayList();

    #endregion

    #region Methods
    public IColorSpaceProvider Last()
    {
        if (this.Count > 0)
            return this[this.Count - 1];
        return null;
    }

    /// <summary>
    /// Adds a specified item to the PageItemList. 
    /// </summary>
    /// <param name="item">Specifies the item to be added.</param>
    public void Add(IColorSpaceProvider item)
    {
        this.list.Add(item);
    }

    /// <summary>
    /// Removes a specified item from the PageItemList.
    /// </summary>
    /// <param name="item">Specifies the item to be removed.</param>
    public void Remove(IColorSpaceProvider item)
    {
        if (this.list.Contains(item))
            this.list.Remove(item);
    }

    /// <summary>
    /// Removes an item at a specified index from the PageItemList.
    /// </summary>
    /// <param name="index">Specifies the index of the item to be removed.</param>
    public void RemoveAt(int index)
    {
        if (this.Count > index)
            this.list.RemoveAt(index);
    }

    /// <summary>
    /// Removes all items from the PageItemList.
    /// </summary>
    public void Clear()
    {
        this.list.Clear();
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.list.GetEnumerator();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets a specified item from the PageItemList by index.
    /// </summary>
    public IColorSpaceProvider this[int index]
    {
        get
        {
            if (this.Count > 0)
                return (IColorSpaceProvider)this.list[index];
            return null;
        }
    }

    /// <summary>
    /// Gets the count of items.
    /// </summary>
    public int Count
    {
        get { return this.list.Count; }
    }

    #endregion
}
