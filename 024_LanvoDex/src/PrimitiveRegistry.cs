/*
 * Keeps an ordered list of PDF primitives, each optionally bound to a PdfName, plus a dictionary
 * from name to list position for name lookups. AddPrimitive adds primitives unnamed, marks them
 * standalone and sets their status to Referenced. AddNamed adds them with a name, and
 * RegisterPrimitive can later give an existing unnamed entry its name. Lookups by primitive
 * compare object references and scan from the end, so the newest matching entry wins.
 * DestinationObject instances are unwrapped through their own method before being stored.
 */
using System;
using LanvoDex.IO;
using LanvoDex.Graphics.Shadings;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System.Collections.Generic;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exporting.XPS.Exceptions;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Security;
using LanvoDex.Lists;
using LanvoDex.Utilities;
using LanvoDex.Annotations;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Texts;
using LanvoDex.Print;

internal class PrimitiveRegistry : IDisposable
{
	#region Fields (3)

	/// <summary>
	/// Position last touched by AddPrimitive, GetIndexByName or RegisterPrimitive; it is -1 after a
	/// failed name lookup.
	/// </summary>
	private int currentIndex;
	private List<PrimitiveRegistry.RegistryEntry> entries = new List<PrimitiveRegistry.RegistryEntry>();
	/// <summary>
	/// Maps each registered name to its position in entries; adding the same name again overwrites
	/// the earlier position.
	/// </summary>
	private Dictionary<PdfName, int> nameIndices = new Dictionary<PdfName, int>();

	#endregion Fields

	#region Constructors (1)

	internal PrimitiveRegistry()
	{
	}

	#endregion Constructors

	#region Properties (1)

	internal int Count
	{
		get
		{
			return this.entries.Count;
		}
	}

	#endregion Properties

	#region Entries (1)

	/// <summary>
	///		Returns the entry stored at the given position.
	/// </summary>
	/// <param name="key">The position of the entry.</param>
	internal RegistryEntry EntryAt(int key)
	{
		if (key < 0 || key > entries.Count)
			throw new ArgumentOutOfRangeException("key");

		return (RegistryEntry)entries[key];
	}

	#endregion Entries

	#region Methods (15)

	// Public Methods (1)

	public void Dispose()
	{
		// Only the two collections are emptied; currentIndex keeps its last value.
		this.nameIndices.Clear();
		this.entries.Clear();
	}

	internal class RegistryEntry
	{
		#region Fields (3)

		private bool standalone;
		private PdfObject2 primitive;
		private PdfName name;

		#endregion Fields

		#region Properties (3)

		/// <summary>
		/// True when the entry was created or marked standalone, or when the primitive is an
		/// IPdfChangeTracker whose __n6b86b273ff34fce19d6b804e call returns true.
		/// </summary>
		internal bool IsShared
		{
			get
			{
				bool primFlag = this.standalone;
				IPdfChangeTracker pdfStream = this.Primitive as IPdfChangeTracker;
				if (pdfStream != null)
				{
					primFlag |= pdfStream.__n6b86b273ff34fce19d6b804e();
				}
				return primFlag;
			}
		}

		internal PdfName Name
		{
			get
			{
				return this.name;
			}
			set
			{
				if (value == null) throw new ArgumentNullException("");

				// A name can be set only once; a second assignment throws even if the value is the
				// same.
				if (this.name != null)
				{
					throw new ArgumentException("", "");
				}

				this.name = value;
			}
		}

		internal PdfObject2 Primitive
		{
			get { return this.primitive; }
			set
			{
				if (value == null) throw new ArgumentNullException("");

				this.primitive = value;
			}
		}

		#endregion Properties
		#region Constructors (2)

		internal RegistryEntry(PdfObject2 primitive)
		{
			if (primitive == null) throw new ArgumentNullException("");

			this.primitive = primitive;
			// Unnamed entries start standalone, while the named constructor leaves standalone
			// false until MarkStandalone is called.
			this.standalone = true;
		}

		internal RegistryEntry(PdfObject2 primitive, PdfName name)
		{
			if (primitive == null || name == null) throw new ArgumentNullException("");

			this.primitive = primitive;
			this.name = name;
		}

		#endregion Constructors
		#region Methods (5)

		public void MarkStandalone() { this.standalone = true; }

		public override string ToString()
		{
			return (this.name != null ? this.name.ToString() : string.Empty) + "" + this.Primitive.GetType().Name;
		}
		public static bool EqualTo(PrimitiveRegistry.RegistryEntry entry, object other)
		{
			return entry == null ? false : entry.Equals(other);
		}
		public static bool NotEqualTo(PrimitiveRegistry.RegistryEntry entry, object other) { return !EqualTo(entry, other); }

		/// <summary>
		/// Equality is reference identity of the wrapped primitive, whether compared against a bare
		/// PdfObject2 or against another entry; any other object gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj != null && (obj as PdfObject2) != null)
			{
				return object.ReferenceEquals(this.Primitive, (PdfObject2)obj);
			}
			else
			{
				PrimitiveRegistry.RegistryEntry nodeCacheKey = obj as PrimitiveRegistry.RegistryEntry;
				if (nodeCacheKey != null)
				{
					return object.ReferenceEquals(nodeCacheKey.Primitive, this.Primitive);
				}
			}
			return false;
		}

		#endregion Methods
	}

	internal void AddPrimitive(PdfObject2 primitive)
	{
		if (primitive == null) throw new ArgumentNullException("");

		// Destinations are stored as the object their method returns, so later lookups must use
		// that object, not the DestinationObject itself.
		if (primitive is DestinationObject)
			primitive = ((DestinationObject)primitive).__n6b86b273ff34fce19d6b804e();

		this.entries.Add(new PrimitiveRegistry.RegistryEntry(primitive));
		// The new entry is always last, so currentIndex becomes Count - 1, for example 3 after the
		// fourth add.
		this.currentIndex = this.entries.Count - 1;
		primitive.__n4e07408562bedb8b60ce05c1(PrimitiveStatus.Referenced);
	}

	internal void AddNamed(PdfObject2 primitive, PdfName name)
	{
		if (primitive == null) throw new ArgumentNullException("");

		if (name == null) throw new ArgumentNullException("");

		if (primitive is DestinationObject)
			primitive = ((DestinationObject)primitive).__n6b86b273ff34fce19d6b804e();

		// Unlike AddPrimitive, this neither changes the primitive's status nor moves currentIndex.
		PrimitiveRegistry.RegistryEntry item = new PrimitiveRegistry.RegistryEntry(primitive, name);
		this.entries.Add(item);

		if (name != null)
			this.nameIndices[name] = this.entries.Count - 1;
	}

	internal bool ContainsPrimitive(PdfObject2 primitive) { return FindPrimitiveIndex(primitive) >= 0; }
	internal bool ContainsName(PdfName name) { return FindNameIndex(name) >= 0; }
	internal PdfName NameAt(int index) { return this.entries[index].Name; }

	/// <summary>
	/// missing separates an absent primitive (true, null) from a present but unnamed one (false,
	/// null).
	/// </summary>
	internal PdfName NameOf(PdfObject2 primitive, out bool missing)
	{
		int num = FindPrimitiveIndex(primitive);
		if (num >= 0)
		{
			missing = false;
			PrimitiveRegistry.RegistryEntry item = this.entries[num];
			return item.Name;
		}
		missing = true;
		return null;
	}

	internal PdfObject2 PrimitiveAt(int index) { return this.entries[index].Primitive; }

	internal int GetIndexByName(PdfName name)
	{
		// ContainsKey throws ArgumentNullException for a null name, and FindNameIndex does the
		// same.
		if (this.nameIndices.ContainsKey(name))
		{
			this.currentIndex = this.nameIndices[name];
			return this.currentIndex;
		}
		this.currentIndex = -1;
		return this.currentIndex;
	}

	/// <summary>
	/// Outcomes are: not present gives false with found false; present but already named gives
	/// false with found true and leaves the old name; otherwise the name is set, indexed, and true
	/// is returned.
	/// </summary>
	internal bool RegisterPrimitive(PdfObject2 primitive, PdfName name, out bool found)
	{
		if (primitive == null) throw new ArgumentNullException("");

		if (name == null) throw new ArgumentNullException("");

		bool flag = true;
		found = true;
		this.currentIndex = this.FindPrimitiveIndex(primitive);
		if (this.currentIndex < 0 || this.currentIndex >= this.entries.Count)
		{
			flag = false;
			found = false;
			return flag;
		}
		PrimitiveRegistry.RegistryEntry item = this.entries[this.currentIndex];
		if (item.Name != null)
		{
			flag = false;
			return flag;
		}
		item.Name = name;
		this.nameIndices[name] = this.currentIndex;
		return flag;
	}

	internal int IndexOfPrimitive(PdfObject2 primitive)
	{
		return this.FindPrimitiveIndex(primitive);
	}

	internal void SetPrimitiveAt(int index, PdfObject2 primitive)
	{
		if (primitive == null) throw new ArgumentNullException("");

		if (index < 0 || index > this.Count) throw new ArgumentOutOfRangeException("");

		PrimitiveRegistry.RegistryEntry item = this.entries[index];
		item.Primitive = primitive;
	}

	/// <summary>
	/// Only the last entry holding oldPrimitive is changed; an unknown oldPrimitive throws
	/// ArgumentException.
	/// </summary>
	internal void ReplacePrimitive(PdfObject2 oldPrimitive, PdfObject2 newPrimitive)
	{
		if (oldPrimitive == null) throw new ArgumentNullException("");

		if (newPrimitive == null) throw new ArgumentNullException("");

		int num = this.IndexOfPrimitive(oldPrimitive);
		if (num >= 0)
		{
			this.SetPrimitiveAt(num, newPrimitive);
			return;
		}
		throw new ArgumentException("", "");
	}

	/// <summary>
	/// Scans backwards, so with entries [A, B, A] searching for A returns 2, and an empty registry
	/// returns -1.
	/// </summary>
	private int FindPrimitiveIndex(PdfObject2 primitive)
	{
		int result = -1;
		int num = this.Count - 1;
		while (num >= 0)
		{
			if (object.ReferenceEquals(this.entries[num].Primitive, primitive))
			{
				result = num;
				break;
			}
			num--;
		}
		return result;
	}

	private int FindNameIndex(PdfName name)
	{
		int result;
		if (this.nameIndices.ContainsKey(name))
		{
			result = this.nameIndices[name];
		}
		else
		{
			result = -1;
		}
		return result;
	}

	#endregion Methods
}
