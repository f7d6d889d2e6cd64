internal partial class NamedItemCollection : spr2740, System.Collections.Generic.IEnumerable<spr5363>
{
	private partial class Enumerator2 : System.Collections.Generic.IEnumerator<spr5363>, System.IDisposable, System.Collections.IEnumerator
	{
		/// <summary>
		/// The wrapped item is cast with as, so any item that is not an spr5363 is yielded as null.
		/// </summary>
		spr5363 System.Collections.Generic.IEnumerator<spr5363>.Current => enumerator.Current as spr5363;

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return __n6b86b273ff34fce19d6b804e();
			}
		}

		public Enumerator2(System.Collections.Generic.IEnumerable<spr5594> A_0)
		{
			enumerator = A_0.GetEnumerator();
		}

		public void Dispose()
		{
			enumerator.Dispose();
		}

		public bool MoveNext()
		{
			return enumerator.MoveNext();
		}

		public void Reset()
		{
			enumerator.Reset();
		}
	}

	internal NamedItemCollection(spr3802 A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// True when qru finds a non-null match for the name.
	/// </summary>
	public bool Contains(string A_0)
	{
		return this.qru(A_0) != null;
	}

	public spr5363 Find(string A_0)
	{
		return this.qru(A_0) as spr5363;
	}

	/// <summary>
	/// The namespace is registered before the item is passed to qrt.
	/// </summary>
	public spr5363 Add(spr5363 A_0)
	{
		this.RegisterNamespace(A_0);
		return this.qrt(A_0 as spr5594) as spr5363;
	}

	public spr5363 Lookup(string A_0)
	{
		return this.qrr(A_0) as spr5363;
	}

	/// <summary>
	/// Scans by index and compares with ==, then removes only the first match through qrs. Returns
	/// null when nothing matches.
	/// </summary>
	public spr5363 Remove(spr5363 A_0)
	{
		for (int i = 0; i < this.qru(); i++)
		{
			if (this.qrp()[i] == A_0)
			{
				this.qrs(i);
				return A_0;
			}
		}
		return null;
	}

	public spr5363 this[int A_0] => this.qrp(A_0) as spr5363;

	public spr5363 Contains(string A_0, string A_1)
	{
		return this.qrp(A_0, A_1) as spr5363;
	}

	/// <summary>
	/// Unlike the string overloads, this one registers the item's namespace before calling qrp.
	/// </summary>
	public spr5363 Contains(spr5363 A_0)
	{
		this.RegisterNamespace(A_0);
		return this.qrp(A_0 as spr5594) as spr5363;
	}

	public spr5363 Lookup(string A_0, string A_1)
	{
		return this.qru(A_0, A_1) as spr5363;
	}

	public System.Collections.Generic.IEnumerator<spr5363> GetEnumerator()
	{
		return new Enumerator2(this.qrp());
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Only when __n6affdae3b3c1aa6aa7689e9b() equals the string from PdfNamedAction.b does it add
	/// iqh() and ism() as a namespace on iqf().ahky(). Otherwise nothing changes.
	/// </summary>
	private void RegisterNamespace(spr5363 A_0)
	{
		if (A_0.__n6affdae3b3c1aa6aa7689e9b().Equals(LanvoDex.Actions.PdfNamedAction.b("", 8)))
		{
			A_0.iqf().ahky().AddNamespace(A_0.iqh(), A_0.ism());
		}
	}
}
