/*
 * Keeps named memory streams and nested StreamStorage objects in one SortedList, so storages can
 * hold streams and further storages and form a tree. Each node carries a Guid, empty by default.
 * Keys are ordered by length first and then by their upper-case text, so a lookup ignores case.
 */
#region StreamStorage
internal class StreamStorage : System.Collections.SortedList
{
    System.Guid _documentId;

    public StreamStorage() : this(System.Guid.Empty) { }
	/// <summary>
	/// The comparer decides both the order and key equality. "Doc" and "DOC" count as the same key,
	/// so adding the second one throws. Every key must be a string.
	/// </summary>
	public StreamStorage(System.Guid guid) : base(new KeyLengthComparer()) {
		this._documentId = guid;
	}
    public void AddStream(string key, System.IO.MemoryStream ms)
    {
        base.Add(key, ms);
    }
    public void AddStorage(string key, StreamStorage sb)
    {
        base.Add(key, sb);
    }
    public System.IO.MemoryStream GetStream(string key)
    {
        // Returns null when the key is missing and also when the key names a nested storage,
        // because the entry is read with 'as'.
        return this[key] as System.IO.MemoryStream;
    }
    public System.IO.MemoryStream GetRequiredStream(string key)
    {
        System.IO.MemoryStream ms = this.GetStream(key);
        if (ms == null)
            throw new System.InvalidOperationException(string.Format("Cannot find stream '{0}' in the storage.", key));
        return ms;
    }
    public StreamStorage GetStorage(string key)
    {
        // A missing key gives null. A key that holds a stream throws InvalidCastException, because
        // this is a hard cast.
        return (StreamStorage)this[key];
    }

    #region Properties...

    #region Property StorageId....

    public System.Guid StorageId
    {
        get
        {
            return this._documentId;
        }
        set
        {
            this._documentId = value;
        }
    }

    #endregion

    #endregion

    private class KeyLengthComparer : System.Collections.IComparer
    {
        int System.Collections.IComparer.Compare(object x, object y)
        {
            string str1 = x as string;
            string str2 = y as string;

            // Length decides first, so "zz" sorts before "aaa". Only keys of equal length fall
            // through to the ordinal compare of their upper-case forms.
            int temp = str1.Length.CompareTo(str2.Length);

            if (temp == 0)
                return string.CompareOrdinal(str1.ToUpper(), str2.ToUpper());
            else
                return temp;
        }
    }
}
#endregion
