internal class ElementCollection2 : System.Collections.CollectionBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection2"/> class.
    /// </summary>
    public ElementCollection2()
	{   }
    /// <summary>
    /// Gets or sets the item at the specified index.
    /// </summary>
    public ContentWriter3 this[int index]
	{   get { return (ContentWriter3)List[index]; }
        set { List[index] = value; }
    }
    /// <summary>
    /// Adds the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    public void Add(ContentWriter3 item)
	{
            List.Add(item);
    }
}
