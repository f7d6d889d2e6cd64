using System.Collections;
using System.ComponentModel;

internal class PropertyListAdapter : INamedCollection
{
    #region Private Members
    internal string[] UpperNames = null;
    internal ICollection Source = null;
    private Hashtable _properties = null;
    private IEnumerator _recordEnum = null;
    private PropertyDescriptorCollection _descriptors = null;
    #endregion

    internal PropertyListAdapter(ICollection records, PropertyDescriptorCollection descriptors)
    {
        Source = records;
        _descriptors = descriptors;
        UpperNames = new string[_descriptors.Count];
        _properties = new Hashtable(_descriptors.Count);

        //Populates the keyword dictionary.
        for (int index = 0; index < descriptors.Count; index++)
        {
            UpperNames[index] = descriptors[index].Name.ToUpper();
            _properties.Add(descriptors[index].Name, descriptors[index]);
        }
        _recordEnum = Source.GetEnumerator();
    }

    /// <summary>
    /// Gets the upper-case property names.
    /// </summary>
    public string[] Keys
    {
        get
        {
            return UpperNames;
        }
    }

    /// <summary>
    /// Gets the number of elements in a collection. 
    /// </summary>
    public int Count()
    {
        return Source.Count;
    }

    /// <summary>
    /// Resets the enumerator back to the beginning.
    /// </summary>
    public void Reset()
    {
        _recordEnum = Source.GetEnumerator();
    }

    /// <summary>
    /// Gets the property value of the current record. 
    /// </summary>
    /// <param name="key">The property index.</param> 
    public object this[int key]
    {
        get
        {
            return _descriptors[key].GetValue(this._recordEnum.Current);
        }
    }

    /// <summary>
    /// Gets the property value of the current record. 
    /// </summary>
    /// <param name="key">The property name.</param> 
    public object this[string key]
    {
        get
        {
            return ((PropertyDescriptor)(this._properties[key])).GetValue(this._recordEnum.Current);
        }
    }

    /// <summary>
    /// Advances to the next record.
    /// </summary>
    public bool MoveNext()
    {
        if (_recordEnum != null)
        {
            return _recordEnum.MoveNext();
        }
        return false;
    }
}
