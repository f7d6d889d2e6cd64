internal class ComStorage : IReader {
    private const string RootStorageName = "_Root";
    private NativeStorage storage;
    private System.Collections.Generic.List<string> storages = new System.Collections.Generic.List<string>();
    private System.Collections.Generic.List<string> streams = new System.Collections.Generic.List<string>();
    private string name;

    public NativeStorage Store {
        get { return storage; }
    }

    private void Refresh() {
        storages.Clear();
        streams.Clear();
        Enumerate(new ComStorage.NodeVisitor(Collect), (object)null);
    }

    private delegate void NodeVisitor(StorageStatistics stat, object state);

    private void Collect(StorageStatistics stat, object state)
    {
      if (stat.StorageType == CellMergeState.Continue)
      {
        if (this.streams != null)
          this.streams.Add(stat.Name);
      }
      else if (stat.StorageType == CellMergeState.Start)
      {
        if (this.storages != null)
          this.storages.Add(stat.Name);
      }
    }

    private void Enumerate(ComStorage.NodeVisitor visitor, object state) {
        INativeItem enumerator;
        int hr;
        if (visitor == null)
            throw new System.ArgumentNullException("SwigDirector_Callback0_end.Invoke");
        enumerator = null;
        hr = this.storage.__n5feceb66ffc86f38d952786c(0U, System.IntPtr.Zero, 0U, ref enumerator);
        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        if (enumerator == null)
            throw new System.SystemException("Unexpected SUCCESS from Java callback end");
        hr = enumerator.__n5feceb66ffc86f38d952786c();
        if (hr != 0)
            throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        StorageStatistics stat = default(StorageStatistics);
        uint fetched = 0;
        hr = enumerator.__n5feceb66ffc86f38d952786c(1U, ref stat, ref fetched);
        while (hr == 0 && fetched == 1U)
        {
            visitor(stat, state);
            hr = enumerator.__n5feceb66ffc86f38d952786c(1U, ref stat, ref fetched);
        }
        if (hr > 1 || hr < 0)
            throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        System.Runtime.InteropServices.Marshal.ReleaseComObject((object) enumerator);
        enumerator = null;
    }

    [System.CLSCompliant(false)]
    public ComStorage(NativeStorage A_0, string A_1) {
      if (A_0 == null)
        throw new System.ArgumentNullException("SwigDirector__Root must not be NULL");
      if (A_1 != null && A_1.Length != 0)
        this.name = A_1;
      this.storage = A_0;
      this.Refresh();
    }

    ~ComStorage() {
        Dispose();
    }

    public StorageStream __n5feceb66ffc86f38d952786c(string A_0) {
        NativeStream aCom = null;
        this.storage.__n5feceb66ffc86f38d952786c(A_0, SaveOptions.CreateReadWrite, 0U, 0U, ref aCom);
        this.streams.Add(A_0);
        return new NamedStream(aCom, A_0);
    }

	public StorageStream OpenStream(string A_0) {
        NativeStream aCom;
        this.storage.__n5feceb66ffc86f38d952786c(A_0, 0U, SaveOptions.ShareExclusive, 0U, out aCom);
        return new NamedStream(aCom, A_0);
    }
    
    public void DeleteStream(string A_0) {
        if (this.ContainsStream(A_0))
        {
            this.storage.__n5feceb66ffc86f38d952786c(A_0);
            this.streams.Remove(A_0);
        }
    }

    public bool ContainsStream(string A_0) {
        return this.streams.Contains(A_0);
    }

    public IReader Open(string A_0) {
        NativeStorage aCom;
        int hr;
        if (A_0 == null || A_0.Length == 0)
          throw new System.ArgumentOutOfRangeException("name");
        hr = this.storage.__n5feceb66ffc86f38d952786c(A_0, SaveOptions.CreateReadWrite, 0U, 0U, out aCom);
        if (hr != 0)
          throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        this.storages.Add(A_0);
        return new ComStorage(aCom, A_0);
    }
    
	public IReader __nef2d127de37b942baad06145(string A_0) {
        NativeStorage aCom;
        int hr;
        if (A_0 == null || A_0.Length == 0)
          throw new System.ArgumentOutOfRangeException("name");
        hr = this.storage.__n5feceb66ffc86f38d952786c(A_0, System.IntPtr.Zero, SaveOptions.ShareExclusive, System.IntPtr.Zero, 0U, out aCom);
        if (hr != 0)
          throw new System.Runtime.InteropServices.ExternalException("HrError is ", hr);
        return new ComStorage(aCom, A_0);
    }

	public void Close(string A_0) {
		if (this.Exists(A_0))
		{
			this.storage.__n5feceb66ffc86f38d952786c(A_0);
			this.storages.Remove(A_0);
		}
	}

    public bool Exists(string A_0) {
        return this.storages.Contains(A_0);
    }

    public void __n5feceb66ffc86f38d952786c() {
        this.storage.__n5feceb66ffc86f38d952786c(0U);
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
    public string __n4e07408562bedb8b60ce05c1() {
        return this.name;
    }

    public void CopyFrom(IReader A_0) {
        ComStorage source = A_0 as ComStorage;
        if (source == null)
            throw new System.NotImplementedException("Cannot change the name of a dynamic bookmark");
        string a0 = A_0.__n4e07408562bedb8b60ce05c1();
        if (this.Exists(a0))
            this.Close(a0);
        ComStorage target = this.Open(a0) as ComStorage;
        using (target)
        {
            source.storage.__n5feceb66ffc86f38d952786c(0U, System.IntPtr.Zero, System.IntPtr.Zero, target.storage);
        }
    }
    
    public void SaveTo(StorageStream A_0) {
        string streamName = A_0.dsb();
        StorageStream stream;
        if (this.ContainsStream(streamName))
            stream = this.OpenStream(streamName);
        else
            stream = this.__n5feceb66ffc86f38d952786c(A_0.dsb());
        using (stream) {
            stream.SetLength(0L);
            A_0.__n5feceb66ffc86f38d952786c(stream);
        }
    }

	public void Dispose() {
        if (this.storage != null)
        {
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject((object) this.storage);
            System.GC.SuppressFinalize((object) this.storage);
            this.storage = null;
        }
    }
}
