internal partial class NodeCollection : System.Collections.Generic.IEnumerable<CounterStyle2>
{
    #region Fields

    private static NodeCollection instance;
    #endregion

    #region Methods

    /// <summary>
    /// Adds the specified code.
    /// </summary>
    /// <param name="_code">_code variable</param>
    public void Add(CounterStyle2 _code)
    {
        // Keys are the lowercased name, so styles whose names differ only in case share one entry
        // and the later Add replaces the earlier one. A null style or null name throws here.
        string lower = _code.Name().ToLower();
        if (aizo.ContainsKey(lower))
        {
            aizo[lower] = _code;
        }
        else
        {
            aizo.Add(lower, _code);
        }

        // Runs for both new and replacing entries, so the stored style always points back to this
        // collection.
        _code.SetDocument(this);
    }

    /// <summary>
    /// Gets the specified _type.
    /// </summary>
    /// <param name="_type">_type variable</param>
    /// <returns>CounterStyle2 value</returns>
    public CounterStyle2 this[string _type]
    {
        get
        {
            // Lowercased the same way as in Add; a null name throws instead of returning null.
            _type = _type.ToLower();
            if (aizo.ContainsKey(_type))
            {
                return aizo[_type];
            }

            return null;
        }
    }

    /// <summary>
    /// Determines whether [contains] [the specified _type].
    /// </summary>
    /// <param name="_type">_type variable</param>
    /// <returns> Returns true if contained</returns>
    public bool Contains(string _type)
    {
        return aizo.ContainsKey(_type.ToLower());
    }

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>An enumerator that can be used to iterate through the collection.</returns>
    public System.Collections.Generic.IEnumerator<CounterStyle2> GetEnumerator()
    {
        // Order follows the underlying dictionary, not necessarily insertion order.
        return aizo.Values.GetEnumerator();
    }

    /// <summary>
    /// Simply implementation to avoid compiler  error  
    /// </summary>
    /// <returns>Returns IEnumerator</returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
