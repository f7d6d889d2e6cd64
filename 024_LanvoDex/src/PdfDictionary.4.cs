/*
 * Holds PDF dictionary entries in a map keyed by PdfName. Typed setters reuse an existing entry
 * object in place when its type matches, and otherwise insert a new object. Most mutations go
 * through MarkDirty, and GetHasChanges combines that flag with a scan of child values that also
 * track changes. Write hands off to WriteWithSecurity, which raises the changed event, writes the
 * delimiters and entries, then raises the loaded event. SaveEntries writes each key followed by
 * its value, pruning some child entries first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Annotations;
using LanvoDex.IO;
using System.Globalization;

// Represents the Pdf Dictionary
internal class PdfDictionary : PdfObject, IChangeTracker
{
	// Fields

	private const string DictionaryStart = "<<";
	private const string DictionaryEnd = ">>";
	/// <summary>
	/// Backing map; key matching depends on PdfName's equality and hashing, and assigning an
	/// existing key replaces its value.
	/// </summary>
	private Dictionary<PdfName, PdfObject> items = default(Dictionary<PdfName, PdfObject>);
	private bool isActive = true;
	/// <summary>
	/// Both constructors set this to true; when it is false, WriteWithSecurity switches the
	/// writer's security off while the entries are written.
	/// </summary>
	private bool isLoaded;
	private bool isReadOnly;
	/// <summary>
	/// Dirty flag: MarkDirty sets it, AttachTo and SetHasChanges can clear it, and GetHasChanges
	/// may set it from child trackers.
	/// </summary>
	private bool hasChanges;
	private PrimitiveStatus status = default(PrimitiveStatus);
	private bool isFlagged;
	private int level;
	private event ChangeHandler changed;
	private event ChangeHandler loaded;


	// Constructor

	internal PdfDictionary()
	{
		items = new Dictionary<PdfName, PdfObject>();
		this.isLoaded = true;
	}

	/// <summary>
	/// The copy is shallow, so both dictionaries hold the same value objects. Afterwards
	/// AttachTo(this) clears hasChanges, because the sender is a PdfDictionary, and isLoaded is
	/// forced to true whatever the source held.
	/// </summary>
	internal PdfDictionary(PdfDictionary dictionary)
	{
		if (dictionary == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b(" Породдприниматели.    \0        1", 16));
		}
		else
		{
			this.items = new Dictionary<PdfName, PdfObject>();
			foreach (KeyValuePair<PdfName, PdfObject> kvp in dictionary.items)
			{
				PdfName key = kvp.Key;
				PdfObject element = kvp.Value;

				this.items[key] = element;
			}
		}
		this.SetStatus(dictionary.GetStatus());
		this.AttachTo(this);
		this.isLoaded = true;
	}

	// Properties

	public PdfObject this[PdfName key]
	{
		// A missing key returns null instead of throwing, so callers can test the result.
		get
		{
			if (PdfName.xax(key, null))
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 9));
			}
			if (items.ContainsKey(key))
			{
				return items[key];
			}
			return null;
		}
		set
		{
			// A null value is stored as PdfEmpty, so the key stays present rather than being
			// removed.
			if (value == null)
			{
				value = new PdfEmpty();
			}
			if (PdfName.xax(key, null))
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 13));
			}
			items[key] = value;
			this.MarkDirty();
		}
	}

	/// <summary>
	/// Null and empty keys are rejected; the getter builds a PdfName directly, while the setter
	/// goes through CreateKey and the PdfName indexer.
	/// </summary>
	public PdfObject this[string key]
	{
		get
		{
			if (key == null || key == string.Empty)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 12));
			}
			return this[new PdfName(key)];
		}
		set
		{
			if (key == null || key == string.Empty)
			{
				throw new ArgumentNullException(Pdf3DActivation.b("", 4));
			}
			PdfName name = this.CreateKey(key);
			this[name] = value;
			this.MarkDirty();
		}
	}

	public int Count()
	{
		return items.Count;
	}

	/// <summary>
	/// Dictionary.Values is a live view, so later changes to the map show up in the returned
	/// collection.
	/// </summary>
	public ICollection ValueCollection()
	{
		return items.Values;
	}

	internal bool IsActive()
	{
		return isActive;
	}

	internal void SetActive(bool value)
	{
		isActive = value;
	}

	internal bool IsLoaded()
	{
		return isLoaded;
	}

	internal void SetLoaded(bool value)
	{
		isLoaded = value;
		this.MarkDirty();
	}

	internal bool IsReadOnly()
	{
		return isReadOnly;
	}

	internal void SetReadOnly(bool value)
	{
		isReadOnly = value;
	}

	internal ICollection KeyCollection()
	{
		return items.Keys;
	}

	/// <summary>
	/// Returns the backing map itself; edits made through it bypass MarkDirty.
	/// </summary>
	internal Dictionary<PdfName, PdfObject> GetEntries()
	{
		return items;
	}

	public PrimitiveStatus GetStatus()
	{
		return status;
	}

	public void SetStatus(PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsFlagged()
	{
		return isFlagged;
	}

	public void SetFlagged(bool value)
	{
		isFlagged = value;
	}

	public int GetLevel()
	{
		return level;
	}

	public void SetLevel(int value)
	{
		level = value;
	}

	internal void AddChanged(ChangeHandler handler)
	{
		changed += handler;
	}

	internal void RemoveChanged(ChangeHandler handler)
	{
		changed -= handler;
	}

	internal void AddLoaded(ChangeHandler handler)
	{
		loaded += handler;
	}

	internal void RemoveLoaded(ChangeHandler handler)
	{
		loaded -= handler;
	}

	public bool ContainsName(string key)
	{
		return ContainsEntry(new PdfName(key));
	}

	public bool ContainsEntry(PdfName key)
	{
		return items.ContainsKey(key);
	}

	public void RemoveEntry(PdfName key)
	{
		if (PdfName.xax(key, null))
		{
			throw new ArgumentNullException(Pdf3DActivation.b("Ковассометили", 6));
		}
		items.Remove(key);
		this.MarkDirty();
	}

	/// <summary>
	/// Removing a key that is absent is a no-op for the map, but RemoveEntry still marks the
	/// dictionary dirty.
	/// </summary>
	public void RemoveByName(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("бакиежат\0Весьма", 18));
		}
		else
		{
			RemoveEntry(new PdfName(key));
		}
	}

	public void Clear()
	{
		items.Clear();
		this.MarkDirty();
	}

	/// <summary>
	/// Two-step lookup: name1 is resolved here first; if that yields null, the entry under name2 is
	/// resolved as a dictionary and name1 is looked up inside it. For example, a key found only in
	/// the dictionary under name2 is returned from there. Only one level is searched.
	/// </summary>
	public PdfObject ResolveObject(PdfObjectResolver doc, String name1, String name2)
	{
		PdfObject obj = null;
		PdfDictionary dict = this;
		obj = PdfObjectResolver.bww(dict[name1]);
		if (obj == null)
		{
			dict = PdfObjectResolver.bww(dict[name2]) as PdfDictionary;
			if (dict != null)
				obj = PdfObjectResolver.bww(dict[name1]);
		}
		return obj;
	}

	/// <summary>
	/// Performs the same two-step lookup as ResolveObject.
	/// </summary>
	public PdfObject ResolveReference(String name1, String name2)
	{
		PdfObject obj = null;

		PdfDictionary dict = this;
		obj = PdfObjectResolver.bww(dict[name1]);
		if (obj == null)
		{
			dict = PdfObjectResolver.bww(dict[name2]) as PdfDictionary;
			if (dict != null)
				obj = PdfObjectResolver.bww(dict[name1]);
		}
		return obj;
	}

	internal PdfString GetTextValue(String key)
	{
		return PdfObjectResolver.bww(this[key]) as PdfString;
	}

	/// <summary>
	/// Returns 0 when the key is missing or does not resolve to a PdfNumber, so a stored zero and
	/// an absent key look the same.
	/// </summary>
	internal int GetIntValue(String key)
	{
		int retval = 0;
		PdfNumber num = PdfObjectResolver.bww(this[key]) as PdfNumber;
		if (num != null)
			retval = (int)num.lxk();
		return retval;
	}

	internal virtual void SaveEntries(PdfWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(Pdf3DActivation.b("", 16));
		// Keys and Values enumerate the same unmodified map in matching order, so index i pairs
		// each key with its own value.
		List<PdfName> keys = new List<PdfName>(items.Keys);
		List<PdfObject> values = new List<PdfObject>(items.Values);
		int count = keys.Count;
		for (int i = 0; i < count; i++)
		{
			KeyValuePair<PdfName, PdfObject> entry = new KeyValuePair<PdfName, PdfObject>(keys[i], values[i]);
			PdfName key = entry.Key;
			// For entries with this key, the child dictionary is taken directly or through its
			// PdfReference. Each child entry that references a dictionary is given a name from the
			// branches below, and the entry is queued for removal when that name is blank.
			if (key.xax() == Pdf3DActivation.b("", 16))
			{
				PdfDictionary child = entry.Value as PdfDictionary;
				if (child == null && entry.Value is PdfReference)
				{
					child = (entry.Value as PdfReference).nan() as PdfDictionary;
				}
				if (child != null)
				{
					List<string> emptyKeys = new List<string>();
					foreach (KeyValuePair<PdfName, PdfObject> item in child.GetEntries())
					{
						if (!(item.Value is PdfReference) || !((item.Value as PdfReference).nan() is PdfDictionary))
						{
							continue;
						}
						string name = string.Empty;
						PdfDictionary target = (item.Value as PdfReference).nan() as PdfDictionary;
						if (target.ContainsName(Pdf3DActivation.b("", 16)))
						{
							if (target[Pdf3DActivation.b("", 16)] is PdfName)
							{
								name = (target[Pdf3DActivation.b("", 16)] as PdfName).xax();
							}
							else if (target[Pdf3DActivation.b("", 16)] is PdfReference)
							{
								name = ((target[Pdf3DActivation.b("", 16)] as PdfReference).nan() as PdfName).xax();
							}
						}
						else if (target.ContainsName(Pdf3DActivation.b("", 16)))
						{
							name = (target[Pdf3DActivation.b("", 16)] as PdfName).xax();
						}
						else if (target.Count() > 0)
						{
							name = Pdf3DActivation.b("", 16);
						}
						// A target with a name entry of another type, or one that falls through
						// all branches, keeps the empty name and is queued.
						if (name.Trim().Length == 0)
						{
							emptyKeys.Add(item.Key.xax());
						}
					}
					// Removal runs after the foreach, because changing child.GetEntries() while it
					// is being enumerated would throw InvalidOperationException.
					for (int j = 0; j < emptyKeys.Count; j++)
					{
						child.RemoveByName(emptyKeys[j]);
					}
				}
			}
			// Each entry is written as key, writer call, value, writer call, in map order.
			key.__n6b86b273ff34fce19d6b804e(writer);
			writer.__n4e07408562bedb8b60ce05c1(Pdf3DActivation.b("", 16));
			PdfObject value = entry.Value;
			value.__n4e07408562bedb8b60ce05c1(writer);
			writer.__n4e07408562bedb8b60ce05c1(Pdf3DActivation.b("", 16));
		}
	}

	protected internal PdfName CreateKey(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("", 15));
		}
		return new PdfName(key);
	}

	protected virtual void OnLoaded(PdfEventArgs arg)
	{
		if (loaded != null)
			loaded(this, arg);
	}

	protected virtual void OnChanged(PdfEventArgs arg)
	{
		if (changed != null)
			changed(this, arg);
	}

	internal void RaiseChanged()
	{
		if (changed != null)
			changed(this, null);
	}

	// Methods

	public virtual void Write(PdfWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(Pdf3DActivation.b("VDaehTaw\0Zie`Xabcdefghijklmnopqrstuvwjyz{|}~", 6));
		}
		// The public path always raises both events.
		this.WriteWithSecurity(writer, true);
	}

	internal void WriteWithSecurity(PdfWriter writer, bool raiseEvents)
	{
		LanvoDex.Security.PdfSecurity sec;
		bool encrypt;

		writer.__n4e07408562bedb8b60ce05c1(Pdf3DActivation.b("здесьличных", 14));

		if (raiseEvents)
		{
			this.OnChanged(new PdfEventArgs(writer));
		}

		// For an empty dictionary the security settings are left untouched and only the
		// surrounding writer calls run.
		if (Count() > 0)
		{
			sec = writer.__nef2d127de37b942baad06145().Security;
			encrypt = sec.Enabled;
			if (!isLoaded)
			{
				sec.Enabled = false;
			}

			SaveEntries(writer);

			// Restores the Enabled value captured before the entries were written.
			if (!isLoaded)
			{
				sec.Enabled = encrypt;
			}
		}

		writer.__n4e07408562bedb8b60ce05c1(Pdf3DActivation.b("здесьличных", 14));
		writer.__n4e07408562bedb8b60ce05c1(Pdf3DActivation.b("здесьличных", 14));

		if (raiseEvents)
		{
			this.OnLoaded(new PdfEventArgs(writer));
		}
	}

	/// <summary>
	/// A null value removes the key straight from the map without MarkDirty, unlike RemoveEntry; a
	/// non-null value goes through the string indexer, which marks the dictionary dirty.
	/// </summary>
	internal void SetEntry(String key, PdfObject value)
	{
		if (value == null)
		{
			items.Remove(new PdfName(key));
			return;
		}
		else
		{
			this[key] = value;
		}
	}

	/// <summary>
	/// The wrapper is unwrapped before storing; if the unwrapped object is null, SetEntry removes
	/// the key.
	/// </summary>
	internal void SetElement(String key, IPdfWrapper value)
	{
		if (value == null)
		{
			items.Remove(new PdfName(key));
			return;
		}
		else
		{
			this.SetEntry(key, value.__n6b86b273ff34fce19d6b804e());
		}
	}

	/// <summary>
	/// The static forms remove through RemoveEntry, so removal here marks the dictionary dirty.
	/// </summary>
	internal static void SetWrappedIn(PdfDictionary dict, string key, IPdfWrapper value)
	{
		if (value == null)
		{
			dict.RemoveEntry(new PdfName(key));
			return;
		}
		else
		{
			SetValueIn(dict, key, value.__n6b86b273ff34fce19d6b804e());
		}
	}

	internal static void SetValueIn(PdfDictionary dict, string key, PdfObject value)
	{
		if (value == null)
		{
			dict.RemoveEntry(new PdfName(key));
		}
		else
		{
			dict[key] = value;
		}
	}

	/// <summary>
	/// An existing PdfBoolean is updated in place, so other holders of that object see the new
	/// value. An entry of any other type is replaced by a new PdfBoolean.
	/// </summary>
	internal void SetBoolean(String key, bool v)
	{
		PdfBoolean b = this[key] as PdfBoolean;
		if (b != null)
		{
			b.rqj(v);
			this.MarkDirty();
		}
		else
		{
			this[key] = new PdfBoolean(v);
		}

	}

	internal void SetInteger(String key, int v)
	{
		PdfNumber f = this[key] as PdfNumber;
		if (f != null)
		{
			f.lxk(v);
			this.MarkDirty();
		}
		else
		{
			this[key] = new PdfNumber(v);
		}
	}

	internal void SetFloat(String key, float v)
	{
		PdfNumber f = this[key] as PdfNumber;
		if (f != null)
		{
			f.lxk(v);
			this.MarkDirty();
		}
		else
		{
			this[key] = new PdfNumber(v);
		}
	}

	/// <summary>
	/// An existing PdfArray is reused after krs is called on it; otherwise a fresh array is stored.
	/// The items of arr are then appended in order either way.
	/// </summary>
	internal void SetArray(String key, params PdfObject[] arr)
	{
		PdfArray a = this[key] as PdfArray;
		if (a != null)
		{
			a.krs();
			this.MarkDirty();
		}
		else
		{
			a = new PdfArray();
			this[key] = a;
		}
		foreach (PdfObject obj in arr)
		{
			a.Add(obj);
		}
	}

	// date
	internal void SetDate(String key, System.DateTime dt)
	{
		PdfString d = this[key] as PdfString;
		if (d != null)
		{
			d.abwg(PdfString.abwl(dt));
			this.MarkDirty();
		}
		else
		{
			this[key] = new PdfString(PdfString.abwl(dt));
		}
	}

	/// <summary>
	/// Fallback chain: the text is trimmed to the format's length, skipping a leading token first
	/// when the text contains it. DateTime.Parse is used when a marker appears past index 0;
	/// otherwise an exact invariant parse is tried, then an exact culture-specific one.
	/// </summary>
	internal System.DateTime ParseDate(PdfString d)
	{
		if (d == null)
			throw new ArgumentNullException(Pdf3DActivation.b("vαvολε2\0ΧľΦЂ", 3));
		try
		{
			var format = Pdf3DActivation.b("µα4<δε3|αηΦЂ0¦", 3);
			var token = Pdf3DActivation.b("ΦЂ0¦", 3);
			var needStrip = d.abwf().Contains(token);
			// The padded string is used only for its length, which equals the format's length.
			var dateStr = string.Empty.PadRight(format.Length);
			System.DateTime res;
			if (needStrip)
			{
				// Text shorter than the skipped token plus the format length makes Substring throw
				// ArgumentOutOfRangeException, which lands in the catch.
				dateStr = d.abwf().Substring(token.Length, dateStr.Length);
			}
			else
			{
				dateStr = d.abwf().Substring(0, dateStr.Length);
			}
			if (dateStr.IndexOf(Pdf3DActivation.b("δε3", 3)) > 0)
			{
				return System.DateTime.Parse(dateStr);
			}
			if (System.DateTime.TryParseExact(dateStr, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowLeadingWhite, out res))
			{
				return res;
			}
			var ic = new CultureInfo(Pdf3DActivation.b("", 3));
			System.DateTime.TryParseExact(dateStr, Pdf3DActivation.b("", 3), ic, DateTimeStyles.None, out res);
			// If the last exact parse fails, res holds default(DateTime), the same value as
			// DateTime.MinValue.
			return res;
		}
		catch
		{
			// Any exception, including one from a short input string, yields new DateTime()
			// instead of propagating.
			return new System.DateTime();
		}
	}

	internal void SetText(String key, String value)
	{
		PdfString token = this[key] as PdfString;
		if (token != null)
		{
			token.abwg(value);
			this.MarkDirty();
		}
		else
		{
			this[key] = new PdfString(value);
		}
	}

	/// <summary>
	/// When the check against null passes, the existing PdfName is renamed in place through xay;
	/// otherwise a new PdfName entry is stored.
	/// </summary>
	internal static void SetNameIn(PdfDictionary dict, string key, string value)
	{
		PdfName n = dict[key] as PdfName;
		if (PdfName.__n6b86b273ff34fce19d6b804e(n, null))
		{
			n.xay(value);
			dict.MarkDirty();
		}
		else
		{
			dict[key] = new PdfName(value);
		}
	}

	internal void SetSimpleName(String key, String value)
	{
		PdfName n = this[key] as PdfName;
		if (PdfName.__n6b86b273ff34fce19d6b804e(n, null))
		{
			n.xay(value);
			this.MarkDirty();
		}
		else
		{
			this[key] = new PdfName(value);
		}
	}

	internal void SetNameReplaced(String key, String value, bool isInstall)
	{
		PdfName n = this[key] as PdfName;
		// The Replace calls run in sequence, so each acts on the output of the previous one; a
		// null value throws NullReferenceException here.
		value = value.Replace(Pdf3DActivation.b("\\3333\\x33", 16), Pdf3DActivation.b("3", 16)).Replace(Pdf3DActivation.b("\x3", 16), Pdf3DActivation.b("\x3", 16)).Replace(Pdf3DActivation.b("4", 16), Pdf3DActivation.b("\\34", 16));
		if (PdfName.__n6b86b273ff34fce19d6b804e(n, null))
		{
			n.xay(value);
			this.MarkDirty();
		}
		else
		{
			this[key] = new PdfName(value);
		}

	}

	/// <summary>
	/// Once true, the result stays cached until SetHasChanges(false) or AttachTo clears it. While
	/// it is false, every call rescans the children, and nested dictionaries recurse through their
	/// own GetHasChanges. For example, editing a child dictionary makes its parent report true and
	/// keep that value.
	/// </summary>
	public bool GetHasChanges()
	{
		if (!this.hasChanges)
			this.hasChanges = this.ComputeHasChanges();
		return hasChanges;
	}

	public void SetHasChanges(bool value)
	{
		this.hasChanges = value;
	}

	/// <summary>
	/// Stops at the first child tracker that reports changes; values that do not track changes are
	/// ignored.
	/// </summary>
	private bool ComputeHasChanges()
	{
		bool v = false;
		foreach (PdfObject o in items.Values)
		{
			IChangeTracker o2 = o as IChangeTracker;
			if (o2 != null && o2.GetHasChanges())
			{
				v = true;
				break;
			}
		}
		return v;
	}

	/// <summary>
	/// Only a PdfDocument or PdfDictionary sender clears the flag; any other sender leaves it
	/// unchanged.
	/// </summary>
	public void AttachTo(object sender)
	{
		if (sender is PdfDocument)
			this.hasChanges = false;
		else if (sender is PdfDictionary)
			this.hasChanges = false;
	}

	internal void MarkDirty()
	{
		this.hasChanges = true;
	}
}
