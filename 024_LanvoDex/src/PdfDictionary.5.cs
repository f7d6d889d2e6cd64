/*
 * Holds a PDF dictionary as a map from PdfName keys to PdfObject values, along with a modified
 * flag and two lists of change handlers. Entries change through the indexers, the Remove and Clear
 * methods and the typed setters. The typed setters reuse an existing value object of the right
 * type when one is present, and otherwise store a new object. Most reads pass the raw entry
 * through OperandResolver.afjq before casting it. Saving runs WriteTo, then WriteObject, which
 * raises the modified handlers, writes the entries through WriteEntries and then raises the
 * refreshed handlers. IsModified is true after any mutation through these setters, and it also
 * turns true when any child value reports itself modified.
 */
using LanvoDex.Actions;
using LanvoDex.IO;
using LanvoDex.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

internal class PdfDictionary : PdfObject, IModifiable
{
	private const string DictionaryStart = "<<";

	private const string DictionaryEnd = ">>";

	private Dictionary<PdfName, PdfObject> entries;

	private bool isInline = true;

	private bool isDirect;

	private bool isLoaded;

	private bool isModified;

	private PrimitiveStatus status;

	private bool isEncrypted;

	private int objectNumber;

	/// <summary>
	/// Multicast handler lists. The Add and Remove methods below change them without a lock.
	/// </summary>
	private ObjectChangedHandler modified;

	private ObjectChangedHandler refreshed;

	public PdfObject this[PdfName key]
	{
		get
		{
			// A null key throws, but a missing key returns null, so callers must check for null
			// rather than catch an exception.
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (entries.ContainsKey(key))
			{
				return entries[key];
			}
			return null;
		}
		set
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			// A null value is stored as a PdfPrimitiveWrapper, so entries never hold a null value.
			if (value == null)
			{
				value = new PdfPrimitiveWrapper();
			}
			entries[key] = value;
			MarkModified();
		}
	}

	public PdfObject GetEntry(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		// An empty key is rejected with the same exception type as a null key.
		if (key == string.Empty)
		{
			throw new ArgumentNullException("key");
		}
		return this[new PdfName(key)];
	}

	public PdfObject this[string key]
	{
		set
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (key == string.Empty)
			{
				throw new ArgumentNullException("key");
			}
			PdfName name = CreateName(key);
			this[name] = value;
			MarkModified();
		}
	}

	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	public ICollection Values
	{
		get
		{
			return entries.Values;
		}
	}

	internal bool IsInline
	{
		get
		{
			return isInline;
		}
		set
		{
			isInline = value;
		}
	}

	internal bool IsDirect
	{
		get
		{
			return isDirect;
		}
		set
		{
			isDirect = value;
			MarkModified();
		}
	}

	internal bool IsLoaded
	{
		get
		{
			return isLoaded;
		}
		set
		{
			isLoaded = value;
		}
	}

	internal ICollection Keys
	{
		get
		{
			return entries.Keys;
		}
	}

	internal Dictionary<PdfName, PdfObject> Entries
	{
		get
		{
			return entries;
		}
	}

	public PrimitiveStatus Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
		set
		{
			isEncrypted = value;
		}
	}

	public int ObjectNumber
	{
		get
		{
			return objectNumber;
		}
		set
		{
			objectNumber = value;
		}
	}

	internal void AddModified(ObjectChangedHandler handler)
	{
		ObjectChangedHandler current = modified;
		ObjectChangedHandler original;
		// Lock-free update: the combined list is published only if the field still holds the list
		// that was read. If another thread changed it in between, CompareExchange returns that
		// newer list and the loop retries on top of it.
		do
		{
			original = current;
			ObjectChangedHandler combined = (ObjectChangedHandler)Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange<ObjectChangedHandler>(ref modified, combined, original);
		}
		while ((object)current != (object)original);
	}

	internal void RemoveModified(ObjectChangedHandler handler)
	{
		ObjectChangedHandler current = modified;
		ObjectChangedHandler original;
		do
		{
			original = current;
			ObjectChangedHandler remaining = (ObjectChangedHandler)Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange<ObjectChangedHandler>(ref modified, remaining, original);
		}
		while ((object)current != (object)original);
	}

	internal void AddRefreshed(ObjectChangedHandler handler)
	{
		ObjectChangedHandler current = refreshed;
		ObjectChangedHandler original;
		do
		{
			original = current;
			ObjectChangedHandler combined = (ObjectChangedHandler)Delegate.Combine(original, handler);
			current = Interlocked.CompareExchange<ObjectChangedHandler>(ref refreshed, combined, original);
		}
		while ((object)current != (object)original);
	}

	internal void RemoveRefreshed(ObjectChangedHandler handler)
	{
		ObjectChangedHandler current = refreshed;
		ObjectChangedHandler original;
		do
		{
			original = current;
			ObjectChangedHandler remaining = (ObjectChangedHandler)Delegate.Remove(original, handler);
			current = Interlocked.CompareExchange<ObjectChangedHandler>(ref refreshed, remaining, original);
		}
		while ((object)current != (object)original);
	}

	/// <summary>
	/// Both the initializer and this constructor leave a new dictionary inline and direct.
	/// </summary>
	internal PdfDictionary()
	{
		entries = new Dictionary<PdfName, PdfObject>();
		isDirect = true;
	}

	internal PdfDictionary(PdfDictionary dictionary)
	{
		isInline = true;
		if (dictionary == null)
		{
			throw new ArgumentNullException("dictionary");
		}
		entries = new Dictionary<PdfName, PdfObject>();
		// Shallow copy: the new map holds the same PdfObject instances as the source, so changing
		// a shared value object is visible through both dictionaries.
		foreach (KeyValuePair<PdfName, PdfObject> keyValuePair in dictionary.entries)
		{
			PdfName key = keyValuePair.Key;
			PdfObject value = keyValuePair.Value;
			entries[key] = value;
		}
		Status = dictionary.Status;
		// Passing this, a PdfDictionary, clears the flag that the entry copy would otherwise leave
		// behind.
		ResetModified(this);
		isDirect = true;
	}

	public bool ContainsName(string key)
	{
		return ContainsKey(new PdfName(key));
	}

	public bool ContainsKey(PdfName key)
	{
		return entries.ContainsKey(key);
	}

	public void Remove(PdfName key)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		entries.Remove(key);
		MarkModified();
	}

	public void RemoveName(string key)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		Remove(new PdfName(key));
	}

	public void Clear()
	{
		entries.Clear();
		MarkModified();
	}

	/// <summary>
	/// Gets the value of a key. When the key is missing, the search goes on through the
	/// dictionaries that are linked by the parent key.
	/// </summary>
	/// <param name="resolver">Operand resolver.</param>
	/// <param name="key">Key of the value.</param>
	/// <param name="parentKey">Key of the parent dictionary.</param>
	/// <returns>Value of the key</returns>
	public PdfObject GetNestedValue(OperandResolver resolver, string key, string parentKey)
	{
		PdfObject value = OperandResolver.afjq(this.GetEntry(key));
		PdfDictionary dictionary = this;
		// Follows the chain of parent links until the key is found. The loop ends only when a
		// value resolves to non-null or a parent link does not resolve to a PdfDictionary; in the
		// second case the result is null.
		while (value == null)
		{
			dictionary = OperandResolver.afjq(dictionary.GetEntry(parentKey)) as PdfDictionary;
			if (dictionary == null)
			{
				break;
			}
			value = OperandResolver.afjq(dictionary.GetEntry(key));
		}
		return value;
	}

	/// <summary>
	/// Gets the value of a key. When the key is missing, the search goes on through the
	/// dictionaries that are linked by the parent key.
	/// </summary>
	/// <param name="key">Key of the value.</param>
	/// <param name="parentKey">Key of the parent dictionary.</param>
	/// <returns>Value of the key</returns>
	public PdfObject GetNestedEntry(string key, string parentKey)
	{
		PdfObject value = OperandResolver.afjq(this.GetEntry(key));
		PdfDictionary dictionary = this;
		while (value == null)
		{
			dictionary = OperandResolver.afjq(dictionary.GetEntry(parentKey)) as PdfDictionary;
			if (dictionary == null)
			{
				break;
			}
			value = OperandResolver.afjq(dictionary.GetEntry(key));
		}
		return value;
	}

	internal PdfString GetString(string key)
	{
		return OperandResolver.afjq(this.GetEntry(key)) as PdfString;
	}

	internal int GetNumber(string key)
	{
		PdfNumber number = OperandResolver.afjq(this.GetEntry(key)) as PdfNumber;
		// A missing entry and an entry that is not a PdfNumber both give 0, so callers cannot tell
		// them apart from a stored zero.
		if (number != null)
		{
			return number.acam();
		}
		return 0;
	}

	/// <summary>
	/// Saves dictionary entries to the specified writer.
	/// </summary>
	/// <param name="writer">Writer to save to.</param>
	internal virtual void WriteEntries(IPdfWriter writer)
	{
		writer.__n4e07408562bedb8b60ce05c1("<<");
		// Copies keys and values so the loop does not enumerate entries itself. Keys and Values of
		// one Dictionary enumerate in the same order, so index i pairs each key with its own
		// value.
		List<PdfName> keys = new List<PdfName>(entries.Keys);
		List<PdfObject> values = new List<PdfObject>(entries.Values);
		int count = keys.Count;
		for (int i = 0; i < count; i++)
		{
			KeyValuePair<PdfName, PdfObject> keyValuePair = new KeyValuePair<PdfName, PdfObject>(keys[i], values[i]);
			PdfName key = keyValuePair.Key;
			// For this one key, the value is taken as a dictionary either directly or through a
			// PdfReference via aivy. Its entries are then pruned before anything is written.
			if (key.acay() == PdfNamedAction.b("", 8))
			{
				PdfDictionary resources = keyValuePair.Value as PdfDictionary;
				if (resources == null && keyValuePair.Value is PdfReference)
				{
					resources = (keyValuePair.Value as PdfReference).aivy() as PdfDictionary;
				}
				if (resources != null)
				{
					List<string> emptyKeys = new List<string>();
					foreach (KeyValuePair<PdfName, PdfObject> item in resources.Entries)
					{
						PdfReference reference = item.Value as PdfReference;
						// Only entries whose value is a reference to a dictionary are examined.
						// All other entries stay as they are.
						if (reference == null || !(reference.aivy() is PdfDictionary))
						{
							continue;
						}
						string text = string.Empty;
						PdfDictionary target = reference.aivy() as PdfDictionary;
						if (target.ContainsName(PdfNamedAction.b("", 8)))
						{
							if (target.GetEntry(PdfNamedAction.b("", 8)) is PdfName)
							{
								text = (target.GetEntry(PdfNamedAction.b("", 8)) as PdfName).acay();
							}
							else if (target.GetEntry(PdfNamedAction.b("", 8)) is PdfReference)
							{
								text = ((target.GetEntry(PdfNamedAction.b("", 8)) as PdfReference).aivy() as PdfName).acay();
							}
						}
						else if (target.ContainsName(PdfNamedAction.b("", 8)))
						{
							text = (target.GetEntry(PdfNamedAction.b("", 8)) as PdfName).acay();
						}
						else if (target.Count > 0)
						{
							text = PdfNamedAction.b("", 8);
						}
						// An entry whose derived text is blank or whitespace is marked for
						// removal. This also happens when the target dictionary is empty, because
						// text then stays string.Empty.
						if (text.Trim().Length == 0)
						{
							emptyKeys.Add(item.Key.acay());
						}
					}
					// Removal is deferred until the foreach over resources.Entries has finished,
					// because removing from a Dictionary while enumerating it throws.
					for (int j = 0; j < emptyKeys.Count; j++)
					{
						resources.RemoveName(emptyKeys[j]);
					}
				}
			}
			// Each entry is written as key, space, value, space. This method writes no closing
			// token itself.
			key.__n6b86b273ff34fce19d6b804e(writer);
			writer.__n4e07408562bedb8b60ce05c1(" ");
			PdfObject value = keyValuePair.Value;
			value.__n4e07408562bedb8b60ce05c1(writer);
			writer.__n4e07408562bedb8b60ce05c1(" ");
		}
	}

	protected internal PdfName CreateName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name");
		}
		return new PdfName(name);
	}

	/// <summary>
	/// Raised with writer context during WriteObject. NotifyModified calls the same handlers with
	/// null arguments instead.
	/// </summary>
	protected virtual void OnModified(WriterEventArgs args)
	{
		if (this.modified == null)
		{
			return;
		}
		this.modified(this, args);
	}

	protected virtual void OnRefreshed(WriterEventArgs args)
	{
		if (this.refreshed == null)
		{
			return;
		}
		this.refreshed(this, args);
	}

	internal void NotifyModified()
	{
		if (this.modified == null)
		{
			return;
		}
		this.modified(this, null);
	}

	public virtual void WriteTo(IPdfWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		this.WriteObject(writer, true);
	}

	internal void WriteObject(IPdfWriter writer, bool notify)
	{
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("PdfDictionary FlateEncode", 19));
		// Modified handlers run before any entry is written, and refreshed handlers run after the
		// closing writes, so handlers can act on both sides of the output.
		if (notify)
		{
			this.OnModified(new WriterEventArgs(writer));
		}
		// An empty dictionary skips WriteEntries entirely and gets only the surrounding writes.
		if (this.Count > 0)
		{
			PdfSecurity security = writer.__nef2d127de37b942baad06145().Security;
			bool enabled = security.Enabled;
			// For a dictionary that is not direct, the writer's security is switched off while the
			// entries are written. The saved Enabled value is put back afterwards.
			if (!this.isDirect)
			{
				security.Enabled = false;
			}
			this.WriteEntries(writer);
			if (!this.isDirect)
			{
				security.Enabled = enabled;
			}
		}
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("PdfDictionary FlateEncode", 19));
		writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("PdfDictionary FlateEncode", 19));
		if (notify)
		{
			this.OnRefreshed(new WriterEventArgs(writer));
		}
	}

	internal void SetEntry(string key, PdfObject value)
	{
		if (value == null)
		{
			// A null value removes the key straight from entries instead of storing a wrapper as
			// the indexer would.
			entries.Remove(new PdfName(key));
			return;
		}
		this[key] = value;
	}

	internal void SetWrapper(string key, IValueHolder wrapper)
	{
		if (wrapper == null)
		{
			entries.Remove(new PdfName(key));
			return;
		}
		this.SetEntry(key, wrapper.Source);
	}

	/// <summary>
	/// Static form of SetWrapper for a given dictionary. A null wrapper removes the key through
	/// Remove, which also marks that dictionary modified.
	/// </summary>
	internal static void SetWrapperOn(PdfDictionary dictionary, string key, IValueHolder wrapper)
	{
		if (wrapper == null)
		{
			dictionary.Remove(new PdfName(key));
			return;
		}
		PdfDictionary.SetEntryOn(dictionary, key, wrapper.Source);
	}

	internal static void SetEntryOn(PdfDictionary dictionary, string key, PdfObject value)
	{
		if (value == null)
		{
			dictionary.Remove(new PdfName(key));
			return;
		}
		dictionary[key] = value;
	}

	internal void SetBoolean(string key, bool value)
	{
		// An existing PdfBoolean is updated in place, so any other holder of that object sees the
		// new value. A missing entry, or one of another type, is replaced by a new PdfBoolean
		// through the indexer.
		PdfBoolean boolean = this.GetEntry(key) as PdfBoolean;
		if (boolean != null)
		{
			boolean.zvb(value);
			this.MarkModified();
			return;
		}
		this[key] = new PdfBoolean(value);
	}

	internal void SetInteger(string key, int value)
	{
		PdfNumber number = this.GetEntry(key) as PdfNumber;
		if (number != null)
		{
			number.acam(value);
			this.MarkModified();
			return;
		}
		this[key] = new PdfNumber(value);
	}

	internal void SetFloat(string key, float value)
	{
		PdfNumber number = this.GetEntry(key) as PdfNumber;
		if (number != null)
		{
			number.acam(value);
			this.MarkModified();
			return;
		}
		this[key] = new PdfNumber(value);
	}

	internal void SetArray(string key, params PdfObject[] items)
	{
		// An existing PdfArray is cleared and refilled in place. Otherwise a new array is stored
		// first and then filled. With no items, the result is an empty array in either case.
		PdfArray array = this.GetEntry(key) as PdfArray;
		if (array == null)
		{
			array = new PdfArray();
			this[key] = array;
		}
		else
		{
			array.Clear();
			this.MarkModified();
		}
		foreach (PdfObject item in items)
		{
			array.Add(item);
		}
	}

	internal void SetDate(string key, DateTime date)
	{
		// Like the other setters, this keeps an existing PdfString object and changes only its
		// content, which is produced by PdfString.mhy from the date.
		PdfString text = this.GetEntry(key) as PdfString;
		if (text != null)
		{
			text.mht(PdfString.mhy(date));
			this.MarkModified();
			return;
		}
		this[key] = new PdfString(PdfString.mhy(date));
	}

	internal DateTime ParseDate(PdfString date)
	{
		if (date == null)
		{
			throw new ArgumentNullException("date");
		}
		// Any exception while slicing or parsing ends in default(DateTime), so callers get that
		// value rather than an error for bad input.
		try
		{
			DateTime result;
			string format = "D:";
			string prefix = "D:";
			bool hasPrefix = date.mhs().Contains(prefix);
			// The slice length equals format.Length, which is 2 here. When the prefix is present,
			// slicing starts right after it; otherwise it starts at index 0.
			string text = string.Empty.PadRight(format.Length);
			if (hasPrefix)
			{
				text = date.mhs().Substring(prefix.Length, text.Length);
			}
			else
			{
				text = date.mhs().Substring(0, text.Length);
			}
			if (text.IndexOf("H") > 0)
			{
				result = DateTime.Parse(text);
			}
			else
			{
				DateTime parsed = DateTime.Now;
				// If the exact parse fails, a second pattern is tried with the en-US culture. If
				// that also fails, parsed keeps the value TryParseExact gave it, which is
				// default(DateTime).
				if (!DateTime.TryParseExact(text, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowLeadingWhite, out parsed))
				{
					CultureInfo cultureInfo = new CultureInfo("en-US");
					DateTime.TryParseExact(text, "yyyyMMddHH'ijk'mm'ZZZ''", cultureInfo, DateTimeStyles.None, out parsed);
				}
				result = parsed;
			}
			// A trailing Z on the full stored string marks the result as UTC. Other results keep
			// the kind the parse produced.
			if (date.mhs().EndsWith("Z"))
			{
				result = DateTime.SpecifyKind(result, DateTimeKind.Utc);
			}
			return result;
		}
		catch
		{
			return default(DateTime);
		}
	}

	internal void SetString(string key, string value)
	{
		PdfString text = this.GetEntry(key) as PdfString;
		if (text != null)
		{
			text.mht(value);
			this.MarkModified();
			return;
		}
		this[key] = new PdfString(value);
	}

	/// <summary>
	/// Static counterpart of SetName. It updates an existing PdfName in place or stores a new one
	/// on the given dictionary.
	/// </summary>
	internal static void SetNameOn(PdfDictionary dictionary, string key, string value)
	{
		PdfName name = dictionary.GetEntry(key) as PdfName;
		if (name != null)
		{
			name.acaz(value);
			dictionary.MarkModified();
			return;
		}
		dictionary[key] = new PdfName(value);
	}

	internal void SetName(string key, string value)
	{
		PdfName name = this.GetEntry(key) as PdfName;
		if (name != null)
		{
			name.acaz(value);
			this.MarkModified();
			return;
		}
		this[key] = new PdfName(value);
	}

	internal void SetNameSanitized(string key, string value, bool sanitize)
	{
		PdfName name = this.GetEntry(key) as PdfName;
		// Normalizes every line break to CRLF. The first two replacements turn CRLF and LF into
		// CR, and the last turns every CR into CRLF. For example, "a\nb\r\nc" becomes
		// "a\r\nb\r\nc".
		string text = value.Replace("\r\n", "\r").Replace("\n", "\r").Replace("\r", "\r\n");
		if (name != null)
		{
			name.acaz(text);
			this.MarkModified();
			return;
		}
		this[key] = new PdfName(text);
	}

	public bool IsModified
	{
		get
		{
			// The flag is sticky: once a child reports a change, the true result is cached here
			// and stays until the setter or ResetModified clears it.
			if (!this.isModified)
			{
				this.isModified = this.HasModifiedValues();
			}
			return this.isModified;
		}
		set
		{
			this.isModified = value;
		}
	}

	private bool HasModifiedValues()
	{
		bool result = false;
		// Checks only direct values that implement IModifiable. A nested dictionary covers its own
		// children through its own IsModified, so the check reaches deeper levels through them.
		foreach (object obj in this.Values)
		{
			PdfObject value = (PdfObject)obj;
			IModifiable modifiable = value as IModifiable;
			if (modifiable != null && modifiable.IsModified)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	public void ResetModified(object source)
	{
		// Only a PdfNullObject or a PdfDictionary source clears the flag. Any other source leaves
		// it unchanged.
		if (source is PdfNullObject)
		{
			this.isModified = false;
			return;
		}
		if (source is PdfDictionary)
		{
			this.isModified = false;
		}
	}

	internal void MarkModified()
	{
		this.isModified = true;
	}
}
