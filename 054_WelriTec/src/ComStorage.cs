/// <summary>
/// Wraps a COM structured-storage object and keeps the names of its direct child streams and child
/// storages in two lists. The constructor fills those lists by enumerating the store's elements.
/// After that, create and delete calls update the lists together with the store. Existence checks
/// read only these lists, so elements added to the store by other means are not seen. Child
/// storages are returned as new wrappers that hold their own COM reference. Dispose releases this
/// wrapper's reference, and the finalizer calls Dispose.
/// </summary>
internal class ComStorage : IReader {
    private const string RootStorageName = "_Root";
    private IStructuredStorage storage;
    private System.Collections.Generic.List<string> storages = new System.Collections.Generic.List<string>();
    private System.Collections.Generic.List<string> streams = new System.Collections.Generic.List<string>();
    private string name;

    public IStructuredStorage Store {
        get { return storage; }
    }

    /// <summary>
    /// Both lists are cleared before enumerating again, so names are not added twice.
    /// </summary>
    private void Refresh() {
        storages.Clear();
        streams.Clear();
        Enumerate(new ComStorage.NodeVisitor(Collect), null);
    }

    private delegate void NodeVisitor(StorageStat stat, object state);

    /// <summary>
    /// Each element is sorted by type: streams go to one list and storages to the other. Elements
    /// of any other type are ignored.
    /// </summary>
    private void Collect(StorageStat stat, object state)
    {
      if (stat.Type == Spire.CompoundFile.Doc.Native.STGTY.STGTY_STREAM)
      {
        if (this.streams != null)
          this.streams.Add(stat.Name);
      }
      else if (stat.Type == Spire.CompoundFile.Doc.Native.STGTY.STGTY_STORAGE)
      {
        if (this.storages != null)
          this.storages.Add(stat.Name);
      }
    }

    /// <summary>
    /// Gets an enumerator over the direct children and resets it to the start. It then fetches one
    /// element at a time and passes each to the visitor. When enumeration ends, the enumerator's
    /// COM reference is released.
    /// </summary>
    private void Enumerate(ComStorage.NodeVisitor visitor, object state) {
        IEnumStatHandle enumerator;
        int hr;
        if (visitor == null)
            throw new System.ArgumentNullException("SwigDirector_Callback0_end.Invoke");
        enumerator = null;
        hr = this.storage.EnumElements(0U, System.IntPtr.Zero, 0U, ref enumerator);
        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        if (enumerator == null)
            throw new System.SystemException("Unexpected SUCCESS from Java callback end");
        hr = enumerator.Reset();
        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        StorageStat stat = default(StorageStat);
        uint fetched = 0;
        hr = enumerator.Next(1U, ref stat, ref fetched);
        // Continues only while Next returns S_OK (0) and reports exactly one element fetched. Next
        // returns S_FALSE (1) when there are no more elements.
        while (hr == 0 && fetched == 1U)
        {
            visitor(stat, state);
            hr = enumerator.Next(1U, ref stat, ref fetched);
        }
        // The only non-zero result accepted as a normal end is S_FALSE (1). Any other positive or
        // negative HRESULT throws.
        if (hr > 1 || hr < 0)
            throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        System.Runtime.InteropServices.Marshal.ReleaseComObject(enumerator);
        enumerator = null;
    }

    [System.CLSCompliant(false)]
    public ComStorage(IStructuredStorage A_0, string A_1) {
      if (A_0 == null)
        throw new System.ArgumentNullException("SwigDirector__Root must not be NULL");
      // A null or empty name leaves the field null, so Name returns null for that wrapper.
      if (A_1 != null && A_1.Length != 0)
        this.name = A_1;
      this.storage = A_0;
      this.Refresh();
    }

    ~ComStorage() {
        Dispose();
    }

    public NamedStream CreateStream(string A_0) {
        IByteStream aCom = null;
        // The name is recorded in the list so that ContainsStream finds it without re-enumerating.
        this.storage.CreateStream(A_0, CompoundFileStream.CreateReadWrite, 0U, 0U, ref aCom);
        this.streams.Add(A_0);
        return new ComStreamWrapper(aCom, A_0);
    }

	public NamedStream GetStream(string A_0) {
        IByteStream aCom;
        // The stream is opened for exclusive access.
        this.storage.OpenStream(A_0, 0U, CompoundFileStream.ShareExclusive, 0U, out aCom);
        return new ComStreamWrapper(aCom, A_0);
    }
    
    /// <summary>
    /// Only names already in the list are destroyed. An unknown name is ignored without error.
    /// </summary>
    public void DeleteStream(string A_0) {
        if (this.ContainsStream(A_0))
        {
            this.storage.DestroyElement(A_0);
            this.streams.Remove(A_0);
        }
    }

    public bool ContainsStream(string A_0) {
        return this.streams.Contains(A_0);
    }

    /// <summary>
    /// Creates a new child storage in read-write mode rather than opening an existing one. The
    /// returned wrapper fills its own lists in its constructor.
    /// </summary>
    public IReader Open(string A_0) {
        IStructuredStorage aCom;
        int hr;
        if (A_0 == null || A_0.Length == 0)
          throw new System.ArgumentOutOfRangeException("name");
        hr = this.storage.CreateStorage(A_0, CompoundFileStream.CreateReadWrite, 0U, 0U, out aCom);
        if (hr != 0)
          throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        this.storages.Add(A_0);
        return new ComStorage(aCom, A_0);
    }
    
	/// <summary>
	/// Opens an existing child storage exclusively. The lists are not changed because the child is
	/// already known.
	/// </summary>
	public IReader GetStorage(string A_0) {
        IStructuredStorage aCom;
        int hr;
        if (A_0 == null || A_0.Length == 0)
          throw new System.ArgumentOutOfRangeException("name");
        hr = this.storage.OpenStorage(A_0, System.IntPtr.Zero, CompoundFileStream.ShareExclusive, System.IntPtr.Zero, 0U, out aCom);
        if (hr != 0)
          throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        return new ComStorage(aCom, A_0);
    }

	/// <summary>
	/// Destroys the child storage element itself, but only when its name is in the list.
	/// </summary>
	public void Close(string A_0) {
		if (this.Exists(A_0))
		{
			this.storage.DestroyElement(A_0);
			this.storages.Remove(A_0);
		}
	}

    public bool Exists(string A_0) {
        return this.storages.Contains(A_0);
    }

    public void Commit() {
        this.storage.Commit(0U);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string[] Names() {
        return this.streams.ToArray();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string[] Paths() {
        return this.storages.ToArray();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name() {
        return this.name;
    }

    /// <summary>
    /// Replaces any child of the same name with a fresh empty storage, then copies the whole source
    /// store into it. The using block releases the new child's COM reference after the copy.
    /// </summary>
    public void CopyFrom(IReader A_0) {
        ComStorage source = A_0 as ComStorage;
        if (source == null)
            throw new System.NotImplementedException("Cannot change the name of a dynamic bookmark");
        string a0 = A_0.Name();
        if (this.Exists(a0))
            this.Close(a0);
        ComStorage target = this.Open(a0) as ComStorage;
        using (target)
        {
            source.storage.CopyTo(0U, System.IntPtr.Zero, System.IntPtr.Zero, target.storage);
        }
    }
    
    /// <summary>
    /// Reuses an existing stream of the same name or creates one. Truncating first means that a
    /// 100-byte stream overwritten with 40 bytes of source data ends up exactly 40 bytes long.
    /// </summary>
    public void SaveTo(NamedStream A_0) {
        string streamName = A_0.Name;
        NamedStream stream;
        if (this.ContainsStream(streamName))
            stream = this.GetStream(streamName);
        else
            stream = this.CreateStream(A_0.Name);
        using (stream) {
            stream.SetLength(0L);
            A_0.CopyTo(stream);
        }
    }

	/// <summary>
	/// Setting the field to null makes a second Dispose, or a later finalizer call, do nothing.
	/// </summary>
	public void Dispose() {
        if (this.storage != null)
        {
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.storage);
            System.GC.SuppressFinalize(this.storage);
            this.storage = null;
        }
    }
}
