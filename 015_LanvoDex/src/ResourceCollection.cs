using System.Collections;

/// <summary>
/// Holds a list of labelled items that can be looked up by position, id or label.
/// </summary>
internal class ResourceCollection
{
    private readonly ArrayList items = new ArrayList();

    public ResourceCollection()
    {
    }

    /// <summary>
    /// Gets or sets the item at the specified index.
    /// </summary>
    public TaggedValue this[int index]
    {
        get { return (TaggedValue)items[index]; }
        set { items[index] = value; }
    }

    /// <summary>
    /// Gets the number of items.
    /// </summary>
    public int Count
    {
        get { return items.Count; }
    }

    /// <summary>
    /// Gets a value indicating whether at least one item has a valid label.
    /// </summary>
    public bool HasValidItem
    {
        get
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (this[i].IsLabelValid)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Gets the number of items having a valid label.
    /// </summary>
    public int CountValidItems
    {
        get
        {
            int count = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (this[i].IsLabelValid)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Adds an item to the collection.
    /// </summary>
    public void Add(TaggedValue value)
    {
        items.Add(value);
    }

    /// <summary>
    /// Finds the item with the specified id, or null.
    /// </summary>
    public TaggedValue FindById(int id)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (this[i].Id == id)
            {
                return this[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the item with the specified label, or null.
    /// </summary>
    public TaggedValue FindByName(string name)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (this[i].Label == name)
            {
                return this[i];
            }
        }
        return null;
    }
}
