/// <summary>
/// Keeps an ordered, typed list of NamedContext items on top of CollectionBase. Every add, insert,
/// set and remove goes through the base List, so CollectionBase validation and change hooks apply.
/// The nested enumerator wraps the base enumerator and casts each element back to NamedContext.
/// </summary>
internal class PartCollection : System.Collections.CollectionBase {
	public PartCollection() { }
	/// <summary>
	/// Passing a null array or collection throws, because foreach over null fails.
	/// </summary>
	public PartCollection(NamedContext[] items) { this.AddRange(items); }
	public PartCollection(PartCollection items) { this.AddRange(items); }
	public virtual void AddRange(NamedContext[] items) {
		foreach(NamedContext atlm in items)
			List.Add(atlm);
	}
	/// <summary>
	/// Items are copied one by one in enumeration order, and duplicates are kept.
	/// </summary>
	public virtual void AddRange(PartCollection items) {
		foreach(NamedContext atlm in items)
			List.Add(atlm);
	}
	public virtual void Add(NamedContext item) { List.Add(item); }
	public virtual bool Contains(NamedContext item) { return List.Contains(item); }
	public virtual int IndexOf(NamedContext item) { return List.IndexOf(item); }
	public virtual void Insert(int index, NamedContext item) { List.Insert(index, item); }
	public virtual NamedContext this[int index] {
		get { return (NamedContext)List[index]; }
		set { List[index] = value; }
	}
	public virtual void Remove(NamedContext item) { List.Remove(item); }
	public virtual PartEnumerator GetPartEnumerator() { return new PartEnumerator(this); }
	internal class PartEnumerator : System.Collections.IEnumerator {
		private System.Collections.IEnumerator inner;
		internal PartEnumerator(PartCollection collection) { inner = collection.GetEnumerator(); }
		public NamedContext CurrentPart { get { return (NamedContext)inner.Current; } }
		object System.Collections.IEnumerator.Current { get { return (NamedContext)inner.Current; } }
		public bool MoveNext() { return inner.MoveNext(); }
		public void Reset() { inner.Reset(); }
	}
}
