/*
 * Holds a PDF dictionary as a map from names to values, with typed setters and readers, a writer
 * that emits the entries, and a sticky dirty flag. Reads resolve indirect references through
 * PdfFileWriter.ResolveObject. Writes through the indexers call MarkDirty, and IsFlagged also
 * reports dirtiness found in child values. Output goes through WriteTo, then WriteWithSecurity,
 * then WriteEntries: changing and changed handlers can run around the write, and document security
 * is switched off while a detached dictionary writes its entries. Handler lists are changed with
 * lock-free compare-and-swap loops, so handlers can be added and removed from several threads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

internal partial class PdfObjectDictionary : IEnabledState, IFlagged
{
    /// <summary>
    /// Standard PDF dictionary delimiters.
    /// </summary>
    private const string StartMark = "<<";

    private const string EndMark = ">>";

    /// <summary>
    /// Backing store, created by both constructors; GetEntries hands out this same instance.
    /// </summary>
    private Dictionary<PdfName, IEnabledState> items = null;

    private bool isNew = true;

    private bool isAttached = true;

    private bool isSealed = false;

    /// <summary>
    /// Sticky: set by MarkDirty or by a dirty child found in IsFlagged, and cleared only by
    /// SetIsDirty(false) or MarkClean.
    /// </summary>
    private bool isDirty;

    private LanvoDex.IO.PrimitiveStatus status;

    private bool isHidden;

    private int revision;

    /// <summary>
    /// Multicast handler lists, invoked by OnChanging, OnChanged and RaiseChanging.
    /// </summary>
    private ChangeHandler changing;

    private ChangeHandler changed;

    /// <summary>
    /// Reading a missing key returns null instead of throwing; a null name throws on both get and
    /// set.
    /// </summary>
    public IEnabledState this[PdfName key]
    {
        get
        {
            if (PdfName.Equal(key, (PdfName)null))
            {
                throw new ArgumentNullException("");
            }
            if (!items.ContainsKey(key))
            {
                return null;
            }
            return items[key];
        }
        set
        {
            // A null value is stored as a new PrimitiveStateHolder, so after a set the entry is
            // never null and the key stays present.
            if (value == null)
            {
                value = new PrimitiveStateHolder();
            }
            if (PdfName.Equal(key, (PdfName)null))
            {
                throw new ArgumentNullException("");
            }
            items[key] = value;
            MarkDirty();
        }
    }

    /// <summary>
    /// A null or empty string key throws; any other string is wrapped in a PdfName and passed to
    /// the PdfName indexer.
    /// </summary>
    public IEnabledState this[string key]
    {
        get
        {
            if (key == null)
            {
                throw new ArgumentNullException("");
            }
            if (key == string.Empty)
            {
                throw new ArgumentNullException("");
            }
            return this[new PdfName(key)];
        }
        set
        {
            if (key == null)
            {
                throw new ArgumentNullException("");
            }
            if (key == string.Empty)
            {
                throw new ArgumentNullException("");
            }
            // The PdfName setter already marks the dictionary dirty, so the second MarkDirty below
            // changes nothing more.
            PdfName name = CreateName(key);
            this[name] = value;
            MarkDirty();
        }
    }

    public int GetCount()
    {
        return items.Count;
    }

    /// <summary>
    /// Dictionary.Values and Keys are live views, so later changes to the dictionary show through
    /// them.
    /// </summary>
    public ICollection GetValues()
    {
        return items.Values;
    }

    internal bool GetIsNew()
    {
        return isNew;
    }

    internal void SetIsNew(bool value)
    {
        isNew = value;
    }

    internal bool GetIsAttached()
    {
        return isAttached;
    }

    internal void SetIsAttached(bool value)
    {
        isAttached = value;
        MarkDirty();
    }

    internal bool GetIsSealed()
    {
        return isSealed;
    }

    internal void SetIsSealed(bool value)
    {
        isSealed = value;
    }

    internal ICollection GetKeys()
    {
        return items.Keys;
    }

    /// <summary>
    /// Changes made through the returned dictionary skip MarkDirty.
    /// </summary>
    internal Dictionary<PdfName, IEnabledState> GetEntries()
    {
        return items;
    }

    public LanvoDex.IO.PrimitiveStatus GetStatus()
    {
        return status;
    }

    public void SetStatus(LanvoDex.IO.PrimitiveStatus value)
    {
        status = value;
    }

    /// <summary>
    /// Returns the hidden flag set by SetIsHidden.
    /// </summary>
    public bool Flag()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public int GetRevision()
    {
        return revision;
    }

    public void SetRevision(int value)
    {
        revision = value;
    }

    /// <summary>
    /// Compare-and-swap loop: it builds a combined delegate from the value it read, and retries if
    /// another thread replaced the field in the meantime.
    /// </summary>
    internal void AddChanging(ChangeHandler handler)
    {
        ChangeHandler current = changing;
        ChangeHandler previous;
        do
        {
            previous = current;
            ChangeHandler combined = (ChangeHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<ChangeHandler>(ref changing, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    internal void RemoveChanging(ChangeHandler handler)
    {
        ChangeHandler current = changing;
        ChangeHandler previous;
        do
        {
            previous = current;
            ChangeHandler reduced = (ChangeHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<ChangeHandler>(ref changing, reduced, previous);
        }
        while ((object)current != (object)previous);
    }

    internal void AddChanged(ChangeHandler handler)
    {
        ChangeHandler current = changed;
        ChangeHandler previous;
        do
        {
            previous = current;
            ChangeHandler combined = (ChangeHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<ChangeHandler>(ref changed, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    internal void RemoveChanged(ChangeHandler handler)
    {
        ChangeHandler current = changed;
        ChangeHandler previous;
        do
        {
            previous = current;
            ChangeHandler reduced = (ChangeHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<ChangeHandler>(ref changed, reduced, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// Starts empty; isNew and isAttached both begin true.
    /// </summary>
    internal PdfObjectDictionary()
    {
        items = new Dictionary<PdfName, IEnabledState>();
        isAttached = true;
    }

    /// <summary>
    /// The copy is shallow: it gets its own map, but the value objects are shared with the source.
    /// </summary>
    internal PdfObjectDictionary(PdfObjectDictionary source)
    {
        isNew = true;
        if (source == null)
        {
            throw new ArgumentNullException("");
        }
        items = new Dictionary<PdfName, IEnabledState>();
        foreach (KeyValuePair<PdfName, IEnabledState> item in source.items)
        {
            PdfName key = item.Key;
            IEnabledState value = item.Value;
            items[key] = value;
        }
        SetStatus(source.GetStatus());
        // Passing this clears isDirty, because MarkClean accepts a PdfObjectDictionary as the
        // owner.
        MarkClean(this);
        isAttached = true;
    }

    public bool ContainsName(string key)
    {
        return ContainsKey2(new PdfName(key));
    }

    public bool ContainsKey2(PdfName key)
    {
        return items.ContainsKey(key);
    }

    public void Remove(PdfName key)
    {
        if (PdfName.Equal(key, (PdfName)null))
        {
            throw new ArgumentNullException("");
        }
        items.Remove(key);
        MarkDirty();
    }

    public void RemoveName(string key)
    {
        if (key == null)
        {
            throw new ArgumentNullException("");
        }
        Remove(new PdfName(key));
    }

    public void Clear()
    {
        items.Clear();
        MarkDirty();
    }

    /// <summary>
    /// Looks up key here, then follows parentKey links upward until some ancestor has a resolvable
    /// value or the chain stops at something that isn't a dictionary; the writer argument is not
    /// used.
    /// </summary>
    public IEnabledState ResolveNamedObject(PdfFileWriter writer, string key, string parentKey)
    {
        IEnabledState result = null;
        PdfObjectDictionary dictionary = this;
        result = PdfFileWriter.ResolveObject(dictionary[key]);
        // The loop ends either with a value or with null when an ancestor has no parentKey
        // dictionary.
        while (result == null)
        {
            dictionary = PdfFileWriter.ResolveObject(dictionary[parentKey]) as PdfObjectDictionary;
            if (dictionary == null)
            {
                break;
            }
            result = PdfFileWriter.ResolveObject(dictionary[key]);
        }
        return result;
    }

    /// <summary>
    /// Same upward search as ResolveNamedObject, without a writer parameter.
    /// </summary>
    public IEnabledState ResolveObjectPath(string key, string parentKey)
    {
        IEnabledState result = null;
        PdfObjectDictionary dictionary = this;
        result = PdfFileWriter.ResolveObject(dictionary[key]);
        while (result == null)
        {
            dictionary = PdfFileWriter.ResolveObject(dictionary[parentKey]) as PdfObjectDictionary;
            if (dictionary == null)
            {
                break;
            }
            result = PdfFileWriter.ResolveObject(dictionary[key]);
        }
        return result;
    }

    /// <summary>
    /// Returns null when the key is missing or the resolved value isn't a PdfString.
    /// </summary>
    internal PdfString GetText(string key)
    {
        PdfString result = PdfFileWriter.ResolveObject(this[key]) as PdfString;
        return result;
    }

    /// <summary>
    /// Returns 0 both for a missing key and for a value that isn't a PdfNumber, so callers can't
    /// tell those cases from a stored zero.
    /// </summary>
    internal int GetIntegerValue(string key)
    {
        PdfNumber number = PdfFileWriter.ResolveObject(this[key]) as PdfNumber;
        int result = 0;
        if (number != null)
        {
            result = number.IntValue();
        }
        return result;
    }

    /// <summary>
    /// Writes the opening delimiter, then each entry as key, space, value, space.
    /// </summary>
    internal virtual void WriteEntries(IStreamSource writer)
    {
        writer.Write("<<");
        // Keys and Values of a Dictionary enumerate in matching order, so index i pairs each key
        // with its own value.
        List<PdfName> keys = new List<PdfName>((IEnumerable<PdfName>)items.Keys);
        List<IEnabledState> values = new List<IEnabledState>((IEnumerable<IEnabledState>)items.Values);
        int count = keys.Count;
        for (int index = 0; index < count; index++)
        {
            KeyValuePair<PdfName, IEnabledState> entry = new KeyValuePair<PdfName, IEnabledState>(keys[index], values[index]);
            PdfName key = entry.Key;
            // For one particular key, the value (a dictionary, or one reached through an
            // IndirectObjectEntry) is pruned before it is written.
            if (key.Encoded() == "")
            {
                PdfObjectDictionary dictionary = entry.Value as PdfObjectDictionary;
                if (dictionary == null && entry.Value is IndirectObjectEntry)
                {
                    dictionary = (entry.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                }
                if (dictionary != null)
                {
                    List<string> emptyKeys = new List<string>();
                    // Only children that are indirect references to dictionaries are examined;
                    // other children are kept.
                    foreach (KeyValuePair<PdfName, IEnabledState> child in dictionary.GetEntries())
                    {
                        if (!(child.Value is IndirectObjectEntry))
                        {
                            continue;
                        }
                        if (!((child.Value as IndirectObjectEntry).GetOrCreateObject() is PdfObjectDictionary))
                        {
                            continue;
                        }
                        string name = string.Empty;
                        PdfObjectDictionary childDictionary = (child.Value as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                        // The child's name is read from a name entry, either stored directly as a
                        // PdfName or reached through an indirect reference; a child that lacks
                        // this entry keeps an empty name.
                        if (childDictionary.ContainsName(""))
                        {
                            if (childDictionary[""] is PdfName)
                            {
                                name = (childDictionary[""] as PdfName).Encoded();
                            }
                            else if (childDictionary[""] is IndirectObjectEntry)
                            {
                                name = ((childDictionary[""] as IndirectObjectEntry).GetOrCreateObject() as PdfName).Encoded();
                            }
                        }
                        else if (childDictionary.ContainsName(""))
                        {
                            name = (childDictionary[""] as PdfName).Encoded();
                        }
                        else if (childDictionary.GetCount() > 0)
                        {
                            name = "";
                        }
                        // Any child whose name is blank or only whitespace is queued for removal.
                        if (name.Trim().Length == 0)
                        {
                            emptyKeys.Add(child.Key.Encoded());
                        }
                    }
                    // Removal happens after the foreach, because removing keys while enumerating a
                    // Dictionary would invalidate the enumerator.
                    for (int i = 0; i < emptyKeys.Count; i++)
                    {
                        dictionary.RemoveName(emptyKeys[i]);
                    }
                }
            }
            key.WriteTo(writer);
            writer.Write(" ");
            IEnabledState value = entry.Value;
            value.WriteTo(writer);
            writer.Write(" ");
        }
    }

    protected internal PdfName CreateName(string key)
    {
        if (key == null)
        {
            throw new ArgumentNullException("MurmurHash2.cs");
        }
        PdfName result = new PdfName(key);
        return result;
    }

    /// <summary>
    /// Changing and changed handlers receive a PayloadEventArgs that carries the writer.
    /// </summary>
    protected virtual void OnChanging(PayloadEventArgs args)
    {
        if (changing != null)
        {
            changing.Invoke(this, args);
        }
    }

    protected virtual void OnChanged(PayloadEventArgs args)
    {
        if (changed != null)
        {
            changed.Invoke(this, args);
        }
    }

    /// <summary>
    /// Unlike OnChanging, this passes null event arguments.
    /// </summary>
    internal void RaiseChanging()
    {
        if (changing != null)
        {
            changing.Invoke(this, null);
        }
    }

    /// <summary>
    /// Always raises the changing and changed handlers around the write.
    /// </summary>
    public virtual void WriteTo(IStreamSource writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        WriteWithSecurity(writer, true);
    }

    /// <summary>
    /// When raiseEvents is false, no handlers run; the entries are written the same way.
    /// </summary>
    internal void WriteWithSecurity(IStreamSource writer, bool raiseEvents)
    {
        LanvoDex.Security.PdfSecurity security = null;
        bool securityEnabled = false;
        writer.Write("");
        if (raiseEvents)
        {
            OnChanging(new PayloadEventArgs(writer));
        }
        // An empty dictionary skips WriteEntries and never touches the document's security object.
        if (GetCount() > 0)
        {
            security = writer.GetDocument().Security;
            securityEnabled = security.Enabled;
            // A detached dictionary is written with document security switched off, and the
            // previous Enabled value is restored afterward.
            if (!isAttached)
            {
                security.Enabled = false;
            }
            WriteEntries(writer);
            if (!isAttached)
            {
                security.Enabled = securityEnabled;
            }
        }
        writer.Write("");
        writer.Write("");
        if (raiseEvents)
        {
            OnChanged(new PayloadEventArgs(writer));
        }
    }

    /// <summary>
    /// A null value deletes the key directly from the map, which, unlike the indexer, does not mark
    /// the dictionary dirty.
    /// </summary>
    internal void PutEntry(string key, IEnabledState value)
    {
        if (value == null)
        {
            items.Remove(new PdfName(key));
            return;
        }
        this[key] = value;
    }

    internal void PutEntryOrRemove(string key, IProvider2 provider)
    {
        if (provider == null)
        {
            items.Remove(new PdfName(key));
            return;
        }
        PutEntry(key, provider.Content());
    }

    /// <summary>
    /// The static helpers call the public Remove, which marks the dictionary dirty, whereas
    /// PutEntry and PutEntryOrRemove do not.
    /// </summary>
    internal static void SetEntryOrRemove(PdfObjectDictionary dictionary, string key, IProvider2 provider)
    {
        if (provider == null)
        {
            dictionary.Remove(new PdfName(key));
            return;
        }
        SetEntry(dictionary, key, provider.Content());
    }

    internal static void SetEntry(PdfObjectDictionary dictionary, string key, IEnabledState value)
    {
        if (value == null)
        {
            dictionary.Remove(new PdfName(key));
            return;
        }
        dictionary[key] = value;
    }

    /// <summary>
    /// Updates an existing PdfActionState in place so other holders of it see the change; otherwise
    /// a new one replaces whatever value was there.
    /// </summary>
    internal void SetBoolean(string key, bool value)
    {
        PdfActionState state = this[key] as PdfActionState;
        if (state != null)
        {
            state.Enabled(value);
            MarkDirty();
            return;
        }
        this[key] = new PdfActionState(value);
    }

    internal void SetInteger(string key, int value)
    {
        PdfNumber number = this[key] as PdfNumber;
        if (number != null)
        {
            number.IntValue(value);
            MarkDirty();
            return;
        }
        this[key] = new PdfNumber(value);
    }

    internal void SetFloat(string key, float value)
    {
        PdfNumber number = this[key] as PdfNumber;
        if (number != null)
        {
            number.FloatValue(value);
            MarkDirty();
            return;
        }
        this[key] = new PdfNumber(value);
    }

    /// <summary>
    /// An existing PdfArray2 is emptied and refilled, and any other value under the key is replaced
    /// by a new array; with no values passed, the array ends up empty.
    /// </summary>
    internal void SetArray(string key, params IEnabledState[] values)
    {
        PdfArray2 array = this[key] as PdfArray2;
        if (array != null)
        {
            array.Clear();
            MarkDirty();
        }
        else
        {
            array = new PdfArray2();
            this[key] = array;
        }
        foreach (IEnabledState item in values)
        {
            array.Add(item);
        }
    }

    /// <summary>
    /// Stores the date as text produced by PdfString.FormatPdfDate, reusing an existing PdfString
    /// when there is one.
    /// </summary>
    internal void SetDate(string key, DateTime value)
    {
        PdfString text = this[key] as PdfString;
        if (text != null)
        {
            text.SetText(PdfString.FormatPdfDate(value));
            MarkDirty();
            return;
        }
        this[key] = new PdfString(PdfString.FormatPdfDate(value));
    }

    /// <summary>
    /// Every exception, including a Substring call on text that is too short, is caught, and the
    /// method then returns default(DateTime).
    /// </summary>
    internal DateTime GetDate(PdfString value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("");
        }
        DateTime result = default(DateTime);
        DateTime parsed = default(DateTime);
        try
        {
            string text = "\\\\";
            string text2 = "\\";
            bool hasPrefix = value.GetText().Contains(text2);
            // The slice taken for parsing is as long as the format string, and it starts after the
            // prefix when the text contains it.
            string text3 = string.Empty.PadRight(text.Length);
            if (hasPrefix)
            {
                text3 = value.GetText().Substring(text2.Length, text3.Length);
            }
            else
            {
                text3 = value.GetText().Substring(0, text3.Length);
            }
            // If the exact parse and the fallback both fail, parsed stays default(DateTime) and is
            // returned without an error.
            if (text3.IndexOf("D:") > 0)
            {
                result = DateTime.Parse(text3);
            }
            else
            {
                if (!DateTime.TryParseExact(text3, text, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowLeadingWhite, out parsed))
                {
                    CultureInfo provider = new CultureInfo("en-US");
                    DateTime.TryParseExact(text3, "D:yyyyMMddHHmmss", provider, DateTimeStyles.None, out parsed);
                }
                result = parsed;
            }
            // Text ending in this marker gets its result tagged as UTC.
            if (value.GetText().EndsWith("D:"))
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

    internal void SetText(string key, string value)
    {
        PdfString text = this[key] as PdfString;
        if (text != null)
        {
            text.SetText(value);
            MarkDirty();
            return;
        }
        this[key] = new PdfString(value);
    }

    internal static void SetNameEntry(PdfObjectDictionary dictionary, string key, string value)
    {
        PdfName pdfName = dictionary[key] as PdfName;
        if (PdfName.NotEqual(pdfName, (PdfName)null))
        {
            pdfName.SetValue(value);
            dictionary.MarkDirty();
            return;
        }
        dictionary[key] = new PdfName(value);
    }

    internal void SetNameValue(string key, string value)
    {
        PdfName pdfName = this[key] as PdfName;
        if (PdfName.NotEqual(pdfName, (PdfName)null))
        {
            pdfName.SetValue(value);
            MarkDirty();
            return;
        }
        this[key] = new PdfName(value);
    }

    /// <summary>
    /// The escape argument is not read; the escaping below is applied every time.
    /// </summary>
    internal void SetEscapedName(string key, string value, bool escape)
    {
        PdfName pdfName = this[key] as PdfName;
        // Replaces '/', '(' and ')' with PDF #xx hex escapes, so the stored name text never
        // contains them.
        string text = value.Replace("/", "#2F").Replace("(", "#28").Replace(")", "#29");
        if (PdfName.NotEqual(pdfName, (PdfName)null))
        {
            pdfName.SetValue(text);
            MarkDirty();
        }
        else
        {
            this[key] = new PdfName(text);
        }
    }

    /// <summary>
    /// Once the flag is true it is not recomputed, and later cleaning of the children does not
    /// reset it.
    /// </summary>
    public bool IsFlagged()
    {
        if (!isDirty)
        {
            isDirty = HasFlaggedValue();
        }
        return isDirty;
    }

    public void SetIsDirty(bool value)
    {
        isDirty = value;
    }

    /// <summary>
    /// Only direct values that implement IFlagged are checked; deeper levels are reached through
    /// their own IsFlagged, and the check stops at the first dirty child.
    /// </summary>
    private bool HasFlaggedValue()
    {
        bool result = false;
        foreach (IEnabledState value in GetValues())
        {
            IFlagged flagged = value as IFlagged;
            if (flagged != null && flagged.IsFlagged())
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Any owner that is neither a StreamObject nor a PdfObjectDictionary leaves the flag
    /// unchanged.
    /// </summary>
    public void MarkClean(object owner)
    {
        if (owner is StreamObject || owner is PdfObjectDictionary)
        {
            isDirty = false;
        }
    }

    internal void MarkDirty()
    {
        isDirty = true;
    }
}
