using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using LanvoDex.IO;
using LanvoDex.Security;

internal partial class PdfDictionary2 : IPdfPrimitive, IChangeTracker
{
    /// <summary>
    /// Opening delimiter of a dictionary.
    /// </summary>
	private const string DictionaryStart = "<<";

    /// <summary>
    /// Closing delimiter of a dictionary.
    /// </summary>
	private const string DictionaryEnd = ">>";

    /// <summary>
    /// Dictionary of primitive values
    /// </summary>
    private Dictionary<PdfName, IPdfPrimitive> items;

    /// <summary>
    /// If the dictionary is direct.
    /// </summary>
    private bool isDirect;

    /// <summary>
    /// If the dictionary is locked.
    /// </summary>
	private bool isLocked;

    /// <summary>
    /// If the dictionary has changed.
    /// </summary>
    private bool isChanged;

    /// <summary>
    /// The status
    /// </summary>
    private PrimitiveStatus status;

    /// <summary>
    /// Indicates whether the dictionary is indirect.
    /// </summary>
    private bool isIndirect;

    /// <summary>
    /// The object index.
    /// </summary>
    private int objectIndex;

	[NonSerialized]
	private ChangedEventHandler changed;

    [NonSerialized]
    private ChangedEventHandler updated;

    public IPdfPrimitive this[PdfName key]
    {
        get
        {
            if (items.ContainsKey(key))
            {
                return items[key];
            }
            if (PdfName.AreEqual(key, null))
            {
                throw new ArgumentNullException("key");
            }
            return null;
        }
        set
        {
            if (PdfName.AreEqual(key, null))
            {
                throw new ArgumentNullException("key");
            }
            if (null == value)
            {
                value = new PdfNull();
            }
            this.items[key] = value;
            MarkChanged();
        }
    }

    public IPdfPrimitive this[string key]
    {
        get
        {
            if (key == null || key == string.Empty)
            {
                throw new ArgumentNullException("key");
            }
            IPdfPrimitive result = this[new PdfName(key)];
            return result;
        }
        set
        {
            if (key == null || key == string.Empty)
            {
                throw new ArgumentNullException("key");
            }
            this[CreateName(key)] = value;
            MarkChanged();
        }
    }

    public int EntryCount()
    {
        return items.Count;
    }

    public ICollection Values()
    {
        return items.Values;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is extensible.
    /// </summary>
    internal bool IsExtensible()
    {
        return isExtensible;
    }

    internal void SetExtensible(bool value)
    {
        isExtensible = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is direct.
    /// </summary>
	internal bool IsDirect()
    {
        return isDirect;
    }

    internal void SetDirect(bool value)
    {
        isDirect = value;
        MarkChanged();
    }

    /// <summary>
    /// Gets a value indicating whether this instance is locked.
    /// </summary>
    internal bool IsLocked()
    {
        return isLocked;
    }

    internal void SetLocked(bool value)
    {
        isLocked = value;
    }

    /// <summary>
    /// Get the dictionary's keys
    /// </summary>
	internal ICollection Keys()
    {
        return items.Keys;
    }

    /// <summary>
    /// Get the dictionary's entries.
    /// </summary>
    /// <returns></returns>
    internal Dictionary<PdfName, IPdfPrimitive> Entries()
    {
        return items;
    }

    PrimitiveStatus IPdfPrimitive.GetStatus()
    {
        return status;
    }

    public void SetPrimitiveStatus(PrimitiveStatus value)
    {
        this.status = value;
    }

    bool IPdfPrimitive.IsIndirect()
    {
        return isIndirect;
    }

    public void ApplyIndirect(bool value)
    {
        this.isIndirect = value;
    }

    void IPdfPrimitive.SetIndirect(bool value)
    {
        this.ApplyIndirect(value);
    }

    /// <summary>
    /// Gets the object index.
    /// </summary>
    public int ObjectIndex()
    {
        return this.objectIndex;
    }

    int IPdfPrimitive.GetObjectIndex()
    {
        return this.ObjectIndex();
    }

    /// <summary>
    /// Sets the object index.
    /// </summary>
    public void ApplyObjectIndex(int value)
    {
        this.objectIndex = value;
    }

    void IPdfPrimitive.SetObjectIndex(int value)
    {
        this.ApplyObjectIndex(value);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void AddChangedHandler(ChangedEventHandler handler)
    {
        changed = (ChangedEventHandler)Delegate.Combine(changed, handler);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RemoveChangedHandler(ChangedEventHandler handler)
    {
        changed = (ChangedEventHandler)Delegate.Remove(changed, handler);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void AddUpdatedHandler(ChangedEventHandler handler)
    {
        updated = (ChangedEventHandler)Delegate.Combine(updated, handler);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void RemoveUpdatedHandler(ChangedEventHandler handler)
    {
        updated = (ChangedEventHandler)Delegate.Remove(updated, handler);
    }

    private bool isExtensible = true;

    /// <summary>
    /// Creates a new instance of a PdfDictionary class.
    /// </summary>
    internal PdfDictionary2()
    {
        this.items = new Dictionary<PdfName, IPdfPrimitive>();
        this.isDirect = true;
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfDictionary2"/> class.
	/// </summary>
	/// <param name="dictionary">the dictionary to copy from.</param>
	internal PdfDictionary2(PdfDictionary2 dictionary)
    {
        isExtensible = true;
        if (dictionary != null)
        {
            this.items = new Dictionary<PdfName, IPdfPrimitive>();
            foreach (KeyValuePair<PdfName, IPdfPrimitive> item in dictionary.items)
            {
                PdfName key = item.Key;
                IPdfPrimitive value = item.Value;
                this.items[key] = value;
            }
        }
        else
        {
            throw new ArgumentNullException("dict");
        }
        this.SetPrimitiveStatus(((IPdfPrimitive)dictionary).GetStatus());
        this.ResetChanged(this);
        this.isDirect = true;
    }

    /// <summary>
    /// Determines whether the <see cref="PdfDictionary2"/> contains an element with the specified key/name.
    /// </summary>
    /// <param name="key">key to locate.</param>
    /// <returns>
    /// <c>true</c> if the <see cref="PdfDictionary2"/> contains an element with the specified key; otherwise, <c>false</c>.
    /// </returns>
    public bool ContainsKey2(string key)
    {
        return ContainsKey3(new PdfName(key));
    }

    /// <summary>
    /// Determines whether the <see cref="PdfDictionary2"/> contains an element with the specified key/name.
    /// </summary>
    /// <param name="key">key to locate.</param>
    /// <returns>
    /// <c>true</c> if the <see cref="PdfDictionary2"/> contains an element with the specified key; otherwise, <c>false</c>.
    /// </returns>
    public bool ContainsKey3(PdfName key)
    {
        return this.items.ContainsKey(key);
    }

    /// <summary>
    /// Removes the dictionary item with the specified key.
    /// </summary>
    /// <param name="key">The key to locate.</param>
    public void RemoveKey(PdfName key)
    {
        if (PdfName.AreEqual(key, null))
        {
            throw new ArgumentNullException("key");
        }
        this.items.Remove(key);
        MarkChanged();
    }

    /// <summary>
    /// Removes the dictionary item with the specified key.
    /// </summary>
    /// <param name="key">The key to locate.</param>
    public void RemoveKey(string key)
    {
        if (key == null)
        {
            throw new ArgumentNullException("key");
        }
        this.RemoveKey(new PdfName(key));
    }

    /// <summary>
    /// Removes all keys and values.
    /// </summary>
    public void Clear()
    {
        this.items.Clear();
        MarkChanged();
    }

    /// <summary>
	/// Gets the value, following the parent chain when the key is missing.
	/// </summary>
	/// <param name="crossTable">The cross table.</param>
	/// <param name="key">The key.</param>
	/// <param name="parentKey">The key of the parent dictionary.</param>
	/// <returns></returns>
	public IPdfPrimitive ResolveEntry(PdfCrossTable crossTable, string key, string parentKey)
    {
        PdfDictionary2 dictionary = this;
        IPdfPrimitive result = PdfCrossTable.Dereference(dictionary[key]);
        while (result == null)
        {
            dictionary = PdfCrossTable.Dereference(dictionary[parentKey]) as PdfDictionary2;
            if (dictionary == null)
            {
                break;
            }
            result = PdfCrossTable.Dereference(dictionary[key]);
        }
        return result;
    }

    /// <summary>
    /// Gets the value, following the parent chain when the key is missing.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="parentKey">The key of the parent dictionary.</param>
    /// <returns></returns>
    public IPdfPrimitive FindEntry(string key, string parentKey)
    {
        PdfDictionary2 dictionary = this;
        IPdfPrimitive result = PdfCrossTable.Dereference(dictionary[key]);
        while (result == null)
        {
            dictionary = PdfCrossTable.Dereference(dictionary[parentKey]) as PdfDictionary2;
            if (dictionary == null)
            {
                break;
            }
            result = PdfCrossTable.Dereference(dictionary[key]);
        }
        return result;
    }

    internal PdfString GetStringEntry(string key)
    {
        return PdfCrossTable.Dereference(this[key]) as PdfString;
    }

    internal int GetIntValue(string key)
    {
        int num = 0;
        PdfNumber number = PdfCrossTable.Dereference(this[key]) as PdfNumber;
        if (number != null)
        {
            num = number.GetIntValue();
        }
        return num;
    }

    /// <summary>
    /// Writes the entries to the stream.
    /// </summary>
    /// <param name="writer">The stream.</param>
    internal virtual void WriteEntries(ChangeValue writer)
    {
        writer.Write(DictionaryEnd);
        List<PdfName> list = new List<PdfName>(this.items.Keys);
        List<IPdfPrimitive> list2 = new List<IPdfPrimitive>(this.items.Values);
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            KeyValuePair<PdfName, IPdfPrimitive> keyValuePair = new KeyValuePair<PdfName, IPdfPrimitive>(list[i], list2[i]);
            PdfName key = keyValuePair.Key;
            if (key.GetValue() == "<<")
            {
                PdfDictionary2 dictionary = keyValuePair.Value as PdfDictionary2;
                if (dictionary == null && keyValuePair.Value is PdfReferenceHolder)
                {
                    dictionary = (keyValuePair.Value as PdfReferenceHolder).GetObject() as PdfDictionary2;
                }
                if (dictionary != null)
                {
                    List<string> list3 = new List<string>();
                    foreach (KeyValuePair<PdfName, IPdfPrimitive> item in dictionary.Entries())
                    {
                        PdfReferenceHolder holder = item.Value as PdfReferenceHolder;
                        if (holder == null)
                        {
                            continue;
                        }
                        PdfDictionary2 child = holder.GetObject() as PdfDictionary2;
                        if (child == null)
                        {
                            continue;
                        }
                        string text = string.Empty;
                        if (child.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17)))
                        {
                            if (child[LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17)] is PdfName)
                            {
                                text = (child[LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17)] as PdfName).GetValue();
                            }
                            else if (child[LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17)] is PdfReferenceHolder)
                            {
                                text = ((child[LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17)] as PdfReferenceHolder).GetObject() as PdfName).GetValue();
                            }
                        }
                        else if (child.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17)))
                        {
                            text = (child[LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17)] as PdfName).GetValue();
                        }
                        else if (child.EntryCount() > 0)
                        {
                            text = LanvoDex.Actions.PdfNamedAction.b.ᜀ(179, 17);
                        }
                        if (text.Trim().Length == 0)
                        {
                            list3.Add(item.Key.GetValue());
                        }
                    }
                    for (int j = 0; j < list3.Count; j++)
                    {
                        dictionary.RemoveKey(list3[j]);
                    }
                }
            }
            key.Write(writer);
            writer.Write(DictionaryEnd);
            IPdfPrimitive value = keyValuePair.Value;
            value.Write(writer);
            writer.Write(LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17));
        }
    }

    /// <summary>
    /// Converts key to name.
    /// </summary>
    /// <param name="key">Key string representation.</param>
    /// <returns>A name object.</returns>
    protected internal PdfName CreateName(string key)
    {
        if (key == null)
        {
            throw new ArgumentNullException("key");
        }
        PdfName result = new PdfName(key);
        return result;
    }

    /// <summary>
    /// Raises the changed event.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnChanged(SavePdfPrimitiveEventArgs e)
    {
        this.changed?.Invoke(this, e);
    }

    /// <summary>
    /// Raises the updated event.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected virtual void OnUpdated(SavePdfPrimitiveEventArgs e)
    {
        this.updated?.Invoke(this, e);
    }

    internal void NotifyChanged()
    {
        if (this.changed != null)
        {
            this.changed(this, null);
        }
    }

    /// <summary>
    /// Save to stream as PDF.
    /// </summary>
    /// <param name="writer">The stream to save to.</param>
    public virtual void Write(ChangeValue writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("stream");
        }
        this.WriteWithSecurity(writer, true);
    }

	/// <summary>
	/// Writes the dictionary to the stream.
	/// </summary>
	/// <param name="writer">The stream.</param>
	/// <param name="raiseEvents">Whether to raise the changed and updated events.</param>
	internal void WriteWithSecurity(ChangeValue writer, bool raiseEvents)
    {
        writer.Write(DictionaryStart);
        if (raiseEvents)
        {
            SavePdfPrimitiveEventArgs e = new SavePdfPrimitiveEventArgs(writer);
            this.OnChanged(e);
        }
        if (EntryCount() > 0)
        {
            PdfSecurity security = writer.GetDocument().Security;
            bool enabled = security.Enabled;
            if (!isDirect)
            {
                security.Enabled = false;
            }
            WriteEntries(writer);
            if (!isDirect)
            {
                security.Enabled = enabled;
            }
        }
        writer.Write(LanvoDex.Actions.PdfNamedAction.b.ᜀ(449, 17));
        writer.Write(LanvoDex.Actions.PdfNamedAction.b.ᜀ(179, 17));
        if (raiseEvents)
        {
            SavePdfPrimitiveEventArgs e2 = new SavePdfPrimitiveEventArgs(writer);
            OnUpdated(e2);
        }
    }

	/// <summary>
	/// Sets the optional value.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <param name="value">The value.</param>
	internal void SetEntry(string key, IPdfPrimitive value)
    {
        if (value != null)
        {
            this[key] = value;
        }
        else
        {
            items.Remove(new PdfName(key));
        }
    }

    /// <summary>
    /// Sets the optional value.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    internal void SetEntryFrom(string key, IPdfWrapper value)
    {
        if (value != null)
        {
            SetEntry(key, value.GetElement());
        }
        else
        {
            items.Remove(new PdfName(key));
        }
    }

    /// <summary>
    /// Sets the optional value.
    /// </summary>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    internal static void SetEntryFrom(PdfDictionary2 dictionary, string key, IPdfWrapper value)
    {
        if (value != null)
        {
            SetPrimitive(dictionary, key, value.GetElement());
        }
        else
        {
            dictionary.RemoveKey(new PdfName(key));
        }
    }

    /// <summary>
    /// Sets the optional value.
    /// </summary>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    internal static void SetPrimitive(PdfDictionary2 dictionary, string key, IPdfPrimitive value)
    {
        if (value != null)
        {
            dictionary[key] = value;
        }
        else
        {
            dictionary.RemoveKey(new PdfName(key));
        }
    }

    /// <summary>
    /// Sets the boolean.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    internal void SetBool(string key, bool value)
    {
        PdfBoolean boolean = this[key] as PdfBoolean;
        if (boolean != null)
        {
            boolean.SetValue(value);
            MarkChanged();
        }
        else
        {
            this[key] = new PdfBoolean(value);
        }
    }

    /// <summary>
    /// Sets the int.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    internal void SetInt(string key, int value)
    {
        PdfNumber number = this[key] as PdfNumber;
        if (number != null)
        {
            number.SetIntValue(value);
            MarkChanged();
        }
        else
        {
            this[key] = new PdfNumber(value);
        }
    }

    /// <summary>
    /// Sets the real.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="value">The value.</param>
    internal void SetFloat(string key, float value)
    {
        PdfNumber number = this[key] as PdfNumber;
        if (number != null)
        {
            number.SetFloatValue(value);
            MarkChanged();
        }
        else
        {
            this[key] = new PdfNumber(value);
        }
    }

    /// <summary>
    /// Sets the array.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="values">The items.</param>
    internal void AddItems(string key, params IPdfPrimitive[] values)
    {
        PdfArray array = this[key] as PdfArray;
        if (array == null)
        {
            array = new PdfArray();
            this[key] = array;
        }
        else
        {
            array.Clear();
            MarkChanged();
        }
        IPdfPrimitive[] array2 = values;
        foreach (IPdfPrimitive value in array2)
        {
            array.Add(value);
        }
    }

    /// <summary>
    /// Sets the date.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="date">The date.</param>
    internal void SetDate(string key, DateTime date)
    {
        PdfString text = this[key] as PdfString;
        if (text != null)
        {
            text.SetValue(PdfString.FromDate(date));
            MarkChanged();
        }
        else
        {
            this[key] = new PdfString(PdfString.FromDate(date));
        }
    }

    /// <summary>
    /// Retrieves value from PdfString as DateTime.
    /// </summary>
    /// <param name="s">The <see cref="PdfString"/> object.</param>
    /// <returns><see cref="DateTime"/> converted from <see cref="PdfString"/>.</returns>
    internal DateTime ToDateTime(PdfString s)
    {
        if (s == null)
        {
            throw new ArgumentNullException("s");
        }
        DateTime result = default(DateTime);
        try
        {
            string text = LanvoDex.Actions.PdfNamedAction.b.ᜀ(289, 17);
            string text2 = LanvoDex.Actions.PdfNamedAction.b.ᜀ(88, 17);
            bool flag = s.GetValue().Contains(text2);
            string text3 = string.Empty.PadRight(text.Length);
            if (flag)
            {
                text3 = s.GetValue().Substring(text2.Length, text3.Length);
            }
            else
            {
                text3 = s.GetValue().Substring(0, text3.Length);
            }
            if (text3.IndexOf(LanvoDex.Actions.PdfNamedAction.b.ᜀ(75, 17)) > 0)
            {
                result = DateTime.Parse(text3);
            }
            else
            {
                DateTime parsed;
                if (!DateTime.TryParseExact(text3, text, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowLeadingWhite, out parsed))
                {
                    CultureInfo provider = new CultureInfo(LanvoDex.Actions.PdfNamedAction.b.ᜀ(48, 17));
                    DateTime.TryParseExact(text3, LanvoDex.Actions.PdfNamedAction.b.ᜀ(48, 17), provider, DateTimeStyles.None, out parsed);
                }
                result = parsed;
            }
            if (s.GetValue().EndsWith(LanvoDex.Actions.PdfNamedAction.b.ᜀ(70, 17)))
            {
                result = DateTime.SpecifyKind(result, DateTimeKind.Utc);
            }
        }
        catch
        {
            result = default(DateTime);
        }
        return result;
    }

    /// <summary>
    /// Sets the string.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="text">The text.</param>
    internal void SetString(string key, string text)
    {
        PdfString value = this[key] as PdfString;
        if (value != null)
        {
            value.SetValue(text);
            MarkChanged();
        }
        else
        {
            this[key] = new PdfString(text);
        }
    }

    /// <summary>
    /// Sets the name.
    /// </summary>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <param name="text">The text.</param>
    internal static void SetName(PdfDictionary2 dictionary, string key, string text)
    {
        PdfName name = dictionary[key] as PdfName;
        if (PdfName.AreNotEqual(name, null))
        {
            name.SetValue(text);
            dictionary.MarkChanged();
        }
        else
        {
            dictionary[key] = new PdfName(text);
        }
    }

    /// <summary>
    /// Sets the name.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="text">The text.</param>
    internal void SetName(string key, string text)
    {
        PdfName name = this[key] as PdfName;
        if (PdfName.AreNotEqual(name, null))
        {
            name.SetValue(text);
            MarkChanged();
        }
        else
        {
            this[key] = new PdfName(text);
        }
    }

    /// <summary>
    /// Sets the name.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="text">The name.</param>
    /// <param name="unused">Not used.</param>
    internal void SetNameText(string key, string text, bool unused)
    {
        string a = text.Replace(LanvoDex.Actions.PdfNamedAction.b.ᜀ(320, 17), LanvoDex.Actions.PdfNamedAction.b.ᜀ(322, 17)).Replace(LanvoDex.Actions.PdfNamedAction.b.ᜀ(321, 17), LanvoDex.Actions.PdfNamedAction.b.ᜀ(291, 17)).Replace(LanvoDex.Actions.PdfNamedAction.b.ᜀ(324, 17), LanvoDex.Actions.PdfNamedAction.b.ᜀ(323, 17));
        PdfName name = this[key] as PdfName;
        if (PdfName.AreNotEqual(name, null))
        {
            name.SetValue(a);
            MarkChanged();
        }
        else
        {
            this[key] = new PdfName(a);
        }
    }

    public bool HasChanges()
    {
        if (!this.isChanged)
        {
            this.isChanged = this.HasChildChanges();
        }
        return isChanged;
    }

    bool IChangeTracker.IsChanged()
    {
        return this.HasChanges();
    }

    public void SetChanged(bool value)
    {
        this.isChanged = value;
    }

    private bool HasChildChanges()
    {
        bool result = false;
        IEnumerator enumerator = Values().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IPdfPrimitive primitive = (IPdfPrimitive)enumerator.Current;
                if (primitive is IChangeTracker)
                {
                    IChangeTracker tracker = (IChangeTracker)primitive;
                    if (tracker.IsChanged())
                    {
                        return true;
                    }
                }
            }
            return result;
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Resets the changed state.
    /// </summary>
    /// <param name="source">The source.</param>
	public void ResetChanged(object source)
    {
        if (source is PdfDocument || source is PdfDictionary2)
        {
            this.isChanged = false;
        }
    }

    internal void MarkChanged()
    {
        this.isChanged = true;
    }
}
