#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 0414

/// <summary>
/// Holds a size value in twips.
/// </summary>
internal class FontSizeValue : ElementBase, DestinationBase
{
    internal FontSizeValue()
    {
    }

    internal FontSizeValue(int size)
    {
        this.size = size;
    }

    public int Value
    {
        get
        {
            return this.size;
        }
        set
        {
            this.size = value;
        }
    }

    /// <summary>
    /// Converts the value to points.
    /// </summary>
    public float GetPointSize()
    {
        return (float)this.size / 20;
    }

    #region IPropertyTrigger Members
    /// <summary>
    /// Gets trigger nodes.
    /// </summary>
    /// <returns>Node array.</returns>
    public virtual ChildNode[] GetNodes()
    {
        return new ChildNode[0];
    }

    /// <summary>
    /// Gets trigger parameters.
    /// </summary>
    /// <returns>Parameter array.</returns>
    public virtual ActionItem[] CreateEntries()
    {
        return new ActionItem[] {
                    new ActionItem("", this.size.ToString())
                }
        ;
    }
    #endregion

    #region ISetPropertyValue Members
    /// <summary>
    /// Gets string representation of this object.
    /// </summary>
    /// <returns></returns>
    public string ToValueString()
    {
        return this.size.ToString();
    }
    #endregion
    private int size;
}
