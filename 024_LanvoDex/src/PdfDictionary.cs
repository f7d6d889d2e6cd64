/*
 * Holds a PDF dictionary, which maps PdfName keys to IStatusHolder values, and provides typed
 * getters and setters, lookup along a parent chain, change tracking and serialization. Writers
 * call Attach, which passes through SaveWithOptions. That method writes the delimiters, raises the
 * changed and changing events around the body and calls WriteEntries to emit each key/value pair.
 * The indexers, removal methods, Clear and the typed setters set the modified flag. IsModified
 * also reports a change when any direct value implementing IModifiable has changes. When autoSave
 * is false, document security is turned off while the entries are written and restored afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.IO;
using LanvoDex.Security;

/// <summary>
/// Implements IStatusHolder itself, so a dictionary can be stored as a value in another dictionary.
/// WriteEntries relies on this when it inspects nested dictionaries.
/// </summary>
internal class PdfDictionary : IStatusHolder, IModifiable
{
    private const string DictionaryOpen = "<<";
    private const string DictionaryClose = ">>";
    /// <summary>
    /// The backing map. WriteEntries emits pairs in this map's enumeration order.
    /// </summary>
    private Dictionary<PdfName, IStatusHolder> items;
    private bool tracked = true;
    /// <summary>
    /// Both constructors set this to true. When it is false, SaveWithOptions disables document
    /// encryption while the entries are written.
    /// </summary>
    private bool autoSave;
    private bool frozen;
    /// <summary>
    /// Cached change flag. IsModified can raise it from children, and only SetModified or
    /// OnPersisted clears it.
    /// </summary>
    private bool modified;
    /// <summary>
    /// The status, indirect flag and generation are reached by callers through the explicit
    /// IStatusHolder members IntValue, IsFlagged and Priority.
    /// </summary>
    private PrimitiveStatus status;
    private bool indirect;
    private int objectGeneration;
    /// <summary>
    /// Raised by SaveWithOptions after the opening write. The changing event below is raised after
    /// the closing writes.
    /// </summary>
    private DocumentEventHandler changed;
    private DocumentEventHandler changing;

    /// <summary>
    /// Starts empty with autoSave on. Status, indirect flag and generation keep their default
    /// values.
    /// </summary>
    internal PdfDictionary()
    {
        items = new Dictionary<PdfName, IStatusHolder>();
        autoSave = true;
    }

    /// <summary>
    /// Copies the key/value pairs into a new map, so adding or removing keys on the copy leaves the
    /// source untouched. The value objects themselves are shared. The status is copied, and
    /// OnPersisted(this) leaves the copy unmodified. The indirect flag and generation keep their
    /// defaults.
    /// </summary>
    internal PdfDictionary(PdfDictionary dictionary)
    {
        if (dictionary == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        }
        this.items = new Dictionary<PdfName, IStatusHolder>();
        foreach (KeyValuePair<PdfName, IStatusHolder> kvp in dictionary.items)
        {
            PdfName key = kvp.Key;
            IStatusHolder value = kvp.Value;
            items[key] = value;
        }

        this.Status(((IStatusHolder)dictionary).IntValue());

        this.OnPersisted((object)this);
        autoSave = true;
    }

    public IStatusHolder this[PdfName key]
    {
        get
        {
            // A null key throws. A missing key returns null rather than throwing, so callers can
            // test the result for null.
            if (PdfName.AreSameName(key, null))
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 9));
            }
            if (!this.items.ContainsKey(key))
            {
                return null;
            }
            return this.items[key];
        }
        set
        {
            // A null value is stored as a PdfNullValue, so the key stays present and HasKey
            // reports true for it.
            if (value == null)
            {
                value = new PdfNullValue();
            }
            if (PdfName.AreSameName(key, null))
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 6));
            }
            this.items[key] = value;
            this.MarkModified();
        }
    }

    public IStatusHolder this[string key]
    {
        get
        {
            // Null and empty keys both raise ArgumentNullException before the string is wrapped in
            // a PdfName.
            if (key == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
            }
            if (key == string.Empty)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
            }
            IStatusHolder returnValue = this[new PdfName(key)];
            return returnValue;
        }
        set
        {
            if (key == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
            }
            if (key == string.Empty)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
            }
            // Goes through ToName and then the PdfName indexer, which substitutes PdfNullValue for
            // null values.
            PdfName name = this.ToName(key);
            this[name] = value;
            this.MarkModified();
        }
    }

    public int ItemCount()
    {
        return this.items.Count;
    }

    /// <summary>
    /// Returns the map's live values collection. AnyChildModified enumerates it.
    /// </summary>
    public ICollection GetValues()
    {
        return this.items.Values;
    }

    internal bool GetTracked()
    {
        return this.tracked;
    }

    internal void SetTracked(bool value)
    {
        this.tracked = value;
    }

    internal bool GetAutoSave()
    {
        return this.autoSave;
    }

    /// <summary>
    /// Changing autoSave counts as a modification.
    /// </summary>
    internal void SetAutoSave(bool value)
    {
        this.autoSave = value;
        this.MarkModified();
    }

    internal bool GetFrozen()
    {
        return this.frozen;
    }

    internal void SetFrozen(bool value)
    {
        this.frozen = value;
    }

    internal ICollection GetKeys()
    {
        return this.items.Keys;
    }

    /// <summary>
    /// Returns the backing map itself, so edits made through it do not call MarkModified.
    /// </summary>
    internal Dictionary<PdfName, IStatusHolder> GetEntries()
    {
        return this.items;
    }

    PrimitiveStatus IStatusHolder.IntValue()
    {
        return this.status;
    }

    public void Status(PrimitiveStatus value)
    {
        this.status = value;
    }

    bool IStatusHolder.IsFlagged()
    {
        return this.indirect;
    }

    public void SetIndirect(bool value)
    {
        this.indirect = value;
    }

    void IStatusHolder.IsFlagged(bool value)
    {
        this.SetIndirect(value);
    }

    public int GetObjectGeneration()
    {
        return this.objectGeneration;
    }

    int IStatusHolder.Priority()
    {
        return this.GetObjectGeneration();
    }

    public void SetObjectGeneration(int value)
    {
        this.objectGeneration = value;
    }

    void IStatusHolder.Priority(int value)
    {
        this.SetObjectGeneration(value);
    }

    internal void AddChanged(DocumentEventHandler handler)
    {
        changed += handler;
    }

    internal void RemoveChanged(DocumentEventHandler handler)
    {
        changed -= handler;
    }

    internal void AddChanging(DocumentEventHandler handler)
    {
        changing += handler;
    }

    internal void RemoveChanging(DocumentEventHandler handler)
    {
        changing -= handler;
    }

    public bool HasName(string name)
    {
        return HasKey(new PdfName(name));
    }

    /// <summary>
    /// Looks only at this dictionary. ResolvePath follows the parent chain.
    /// </summary>
    public bool HasKey(PdfName key)
    {
        return this.items.ContainsKey(key);
    }

    public void RemoveKey(PdfName key)
    {
        if (PdfName.AreSameName(key, null))
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 11));
        }
        // Removing a key that is absent is a no-op for the map, but the dictionary is still marked
        // modified.
        this.items.Remove(key);
        MarkModified();
    }

    public void RemoveName(string name)
    {
        // Checks for null before wrapping; RemoveKey then repeats the check on the PdfName.
        if (name == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 0));
        }
        RemoveKey(new PdfName(name));
    }

    public void Clear()
    {
        items.Clear();
        MarkModified();
    }

    /// <summary>
    /// Walks the parent chain. It looks up key here after unwrapping references. If the result is
    /// null, it follows parentKey to the parent dictionary and repeats. It stops at the first
    /// non-null value, or when the parent entry is missing or is not a dictionary. Example: if a
    /// child lacks key and its parent holds it, the parent's value is returned.
    /// </summary>
    public IStatusHolder ResolvePath(PdfCrossTable crossTable, string key, string parentKey)
    {
        IStatusHolder a = null;
        PdfDictionary pDFDictionary = this;
        a = PdfCrossTable.UnwrapReference(pDFDictionary[key]);
        while (a == null)
        {
            pDFDictionary = PdfCrossTable.UnwrapReference(pDFDictionary[parentKey]) as PdfDictionary;
            if (pDFDictionary == null)
            {
                break;
            }
            a = PdfCrossTable.UnwrapReference(pDFDictionary[key]);
        }

        return a;
    }

    /// <summary>
    /// Performs the same walk as ResolvePath and returns null when no dictionary in the chain
    /// yields a value for key.
    /// </summary>
    public IStatusHolder ResolveOrNull(string key, string parentKey)
    {
        IStatusHolder a = null;
        PdfDictionary pDFDictionary = this;
        a = PdfCrossTable.UnwrapReference(pDFDictionary[key]);
        while (a == null)
        {
            pDFDictionary = PdfCrossTable.UnwrapReference(pDFDictionary[parentKey]) as PdfDictionary;
            if (pDFDictionary == null)
            {
                break;
            }
            a = PdfCrossTable.UnwrapReference(pDFDictionary[key]);
        }
        return a;
    }

    internal PdfString GetString(string key)
    {
        PdfString pDFLangString = null;

        // Returns null when the key is missing or the unwrapped value is not a PdfString.
        pDFLangString = PdfCrossTable.UnwrapReference(this[key]) as PdfString;
        return pDFLangString;
    }

    /// <summary>
    /// Returns 0 both for a missing key and for a non-numeric value, so use HasKey to tell an
    /// absent entry apart from a stored zero.
    /// </summary>
    internal int GetInt(string key)
    {
        int num = 0;
        NumericPrimitive pDFNumber = null;

        pDFNumber = PdfCrossTable.UnwrapReference(this[key]) as NumericPrimitive;

        if (pDFNumber != null)
        {
            num = pDFNumber.IntValue();
        }
        return num;
    }

    internal virtual void WriteEntries(IPdfStream writer)
    {
        writer.WriteString(PdfNamedAction.DecodeString("", 10));
        // Keys and Values of one Dictionary enumerate in matching order, so index num pairs each
        // key with its own value.
        var keys = new List<PdfName>(this.items.Keys);
        var values = new List<IStatusHolder>(this.items.Values);

        int count = keys.Count;
        int num = 0;
        while (num < count)
        {
            var current = new KeyValuePair<PdfName, IStatusHolder>(keys[num], values[num]);

            PdfName key = current.Key;

            // For this one key, the value is examined either directly or through a reference.
            // Entries of that dictionary that reference a dictionary with a blank derived text are
            // removed before anything is written.
            if (key.EncodedValue() == PdfNamedAction.DecodeString("", 10))
            {
                PdfDictionary pDFDictionary = current.Value as PdfDictionary;
                if (pDFDictionary == null && current.Value is PdfReference)
                {
                    pDFDictionary = (current.Value as PdfReference).ResolvedObject as PdfDictionary;
                }
                if (pDFDictionary != null)
                {
                    // Keys are collected first and removed after the loop, because removing from a
                    // Dictionary while enumerating it throws.
                    List<string> list = new List<string>();

                    foreach (KeyValuePair<PdfName, IStatusHolder> entry in pDFDictionary.GetEntries())
                    {
                        if (entry.Value is PdfReference)
                        {
                            if ((entry.Value as PdfReference).ResolvedObject is PdfDictionary)
                            {
                                // A referenced dictionary with no entries fails every branch
                                // below, so text stays empty and its key is queued for removal.
                                string text = string.Empty;
                                PdfDictionary pDFDictionary2 = (entry.Value as PdfReference).ResolvedObject as PdfDictionary;
                                if (pDFDictionary2.HasName(PdfNamedAction.DecodeString("", 10)))
                                {
                                    if (pDFDictionary2[PdfNamedAction.DecodeString("", 10)] is PdfName)
                                    {
                                        text = (pDFDictionary2[PdfNamedAction.DecodeString("", 10)] as PdfName).EncodedValue();
                                    }
                                    else if (pDFDictionary2[PdfNamedAction.DecodeString("", 10)] is PdfReference)
                                    {
                                        text = ((pDFDictionary2[PdfNamedAction.DecodeString("", 10)]
                                            as PdfReference).ResolvedObject as PdfName).EncodedValue();
                                    }
                                }
                                else if (pDFDictionary2.HasName(PdfNamedAction.DecodeString("", 10)))
                                {
                                    text = (pDFDictionary2[PdfNamedAction.DecodeString("", 10)] as PdfName).EncodedValue();
                                }
                                else if (pDFDictionary2.ItemCount() > 0)
                                {
                                    text = PdfNamedAction.DecodeString("", 10);
                                }
                                if (text.Trim().Length == 0)
                                {
                                    list.Add(entry.Key.EncodedValue());
                                }
                            }
                        }
                    }

                    for (int num2 = 0; num2 < list.Count; num2++)
                    {
                        // RemoveName goes through RemoveKey, so the nested dictionary is marked
                        // modified by this pruning.
                        pDFDictionary.RemoveName(list[num2]);
                    }
                }
            }

            // Each pair is written as the key, a separator, the value's own Attach output, and
            // another separator.
            key.Attach(writer);
            writer.WriteString(PdfNamedAction.DecodeString("", 10));
            IStatusHolder pDFBase = current.Value;
            pDFBase.Attach(writer);
            writer.WriteString(PdfNamedAction.DecodeString("", 10));
            num++;
        }
    }

    /// <summary>
    /// Rejects only null. The string indexer rejects empty keys before calling this.
    /// </summary>
    protected internal PdfName ToName(string name)
    {
        if (name == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 5));
        }
        return new PdfName(name);
    }

    /// <summary>
    /// Virtual so subclasses can react. It is invoked only from SaveWithOptions when raiseEvents is
    /// true.
    /// </summary>
    protected virtual void OnChanged(DocumentEventArgs e)
    {
        if (changed != null)
        {
            changed(this, e);
        }
    }

    protected virtual void OnChanging(DocumentEventArgs e)
    {
        if (changing != null)
        {
            changing(this, e);
        }
    }

    /// <summary>
    /// Passes null event arguments, so changed handlers must accept a null e.
    /// </summary>
    internal void NotifyChanged()
    {
        if (changed != null)
        {
            changed(this, null);
        }
    }

    public virtual void Attach(IPdfStream writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 4));
        }
        // Attach always raises both events. Call SaveWithOptions directly to write without them.
        this.SaveWithOptions(writer, true);
    }

    internal void SaveWithOptions(IPdfStream writer, bool raiseEvents)
    {
        writer.WriteString(PdfNamedAction.DecodeString("", 11));
        if (raiseEvents)
        {
            DocumentEventArgs e = new DocumentEventArgs(writer);
            // Handlers run after the opening delimiter is written and before any entries, and they
            // receive the same writer.
            this.OnChanged(e);
        }
        // An empty dictionary skips WriteEntries and the security toggle entirely, and only the
        // delimiters are written.
        if (this.ItemCount() > 0)
        {
            PdfSecurity security = writer.Document().Security;
            bool encrypt = security.Enabled;
            if (!autoSave)
            {
                // The previous Enabled value is saved in encrypt and restored right after the
                // entries are written.
                security.Enabled = false;
            }
            WriteEntries(writer);
            if (!autoSave)
            {
                security.Enabled = encrypt;
            }
        }
        writer.WriteString(PdfNamedAction.DecodeString("", 11));
        writer.WriteString(PdfNamedAction.DecodeString("", 11));
        if (raiseEvents)
        {
            DocumentEventArgs e2 = new DocumentEventArgs(writer);
            // Raised last, after the closing writes.
            this.OnChanging(e2);
        }
    }

    internal void SetOrRemove(string key, IStatusHolder value)
    {
        // A null value removes the key straight from the map without calling MarkModified. A
        // non-null value goes through the string indexer, which rejects null or empty keys.
        if (value == null)
        {
            this.items.Remove(new PdfName(key));
        }
        else
        {
            this[key] = value;
        }
    }

    internal void SetProvider(string key, IAutomaticFieldCollection provider)
    {
        if (provider != null)
        {
            // If GetElement returns null, SetOrRemove removes the key instead of storing it.
            this.SetOrRemove(key, provider.GetElement());
        }
        else
        {
            this.items.Remove(new PdfName(key));
        }
    }

    internal static void SetProviderOn(PdfDictionary dictionary, string key, IAutomaticFieldCollection provider)
    {
        if (provider != null)
        {
            SetValueOn(dictionary, key, provider.GetElement());
            return;
        }
        // Unlike SetProvider, the static form removes through RemoveKey, so the dictionary is
        // marked modified.
        dictionary.RemoveKey(new PdfName(key));
    }

    internal static void SetValueOn(PdfDictionary dictionary, string key, IStatusHolder value)
    {
        if (value != null)
        {
            dictionary[key] = value;
            return;
        }
        dictionary.RemoveKey(new PdfName(key));
    }

    internal void SetBoolean(string key, bool value)
    {
        // An existing PdfBoolean is updated in place and keeps its identity. A missing key, or a
        // value of another type, is replaced by a new PdfBoolean.
        PdfBoolean pDFBoolean = this[key] as PdfBoolean;
        if (pDFBoolean != null)
        {
            pDFBoolean.SetValue(value);
            MarkModified();
            return;
        }
        this[key] = new PdfBoolean(value);
    }

    internal void SetInteger(string key, int value)
    {
        // Reuses an existing numeric object, whether it currently holds an integer or a float, and
        // sets its integer value through Priority.
        NumericPrimitive pDFNumber = this[key] as NumericPrimitive;
        if (pDFNumber != null)
        {
            pDFNumber.Priority(value);
            MarkModified();
            return;
        }
        this[key] = new NumericPrimitive(value);
    }

    internal void SetFloat(string key, float value)
    {
        // Reuses an existing numeric object in the same way and sets its float value through
        // FloatValue.
        NumericPrimitive pDFNumber = this[key] as NumericPrimitive;
        if (pDFNumber != null)
        {
            pDFNumber.FloatValue(value);
            MarkModified();
            return;
        }
        this[key] = new NumericPrimitive(value);
    }

    internal void SetArray(string key, params IStatusHolder[] elements)
    {
        // An existing array is cleared and refilled in place. Passing no elements leaves an empty
        // array under the key.
        var pDFArray = this[key] as PdfArray;
        if (pDFArray == null)
        {
            pDFArray = new PdfArray();
            this[key] = pDFArray;
        }
        else
        {
            pDFArray.Clear();
            MarkModified();
        }
        IStatusHolder[] array = elements;
        foreach (IStatusHolder item in array)
        {
            pDFArray.Add(item);
        }
    }

    internal void SetDate(string key, DateTime value)
    {
        PdfString pDFLangString = this[key] as PdfString;
        if (pDFLangString != null)
        {
            // The date text comes from PdfString.FormatDate whether the string is reused or
            // created.
            pDFLangString.WriteText(PdfString.FormatDate(value));
            MarkModified();
            return;
        }
        this[key] = new PdfString(PdfString.FormatDate(value));
    }

    internal DateTime ParseDate(PdfString dateString)
    {
        DateTime time;
        // The null check sits outside the try block, so it propagates instead of being swallowed
        // by the catch.
        if (dateString == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 9));
        }

        try
        {
            string format = PdfNamedAction.DecodeString("", 9);
            string value = PdfNamedAction.DecodeString("", 9);
            // An optional prefix is detected with Contains and skipped by its length. A slice
            // exactly as long as the format string is then taken.
            bool hasDSymbol = dateString.ReadText().Contains(value);
            string dateStr = string.Empty.PadRight(format.Length);
            if (hasDSymbol)
            {
                dateStr = dateString.ReadText().Substring(value.Length, dateStr.Length);
            }
            else
            {
                dateStr = dateString.ReadText().Substring(0, dateStr.Length);
            }
            // If the marker is found past position 0, the slice goes to the general
            // DateTime.Parse. Otherwise exact parsing is used.
            if (dateStr.IndexOf(PdfNamedAction.DecodeString("", 9)) > 0)
            {
                time = DateTime.Parse(dateStr);
            }
            else
            {
                DateTime parsed;
                if (!DateTime.TryParseExact(dateStr,
                   format,
                   DateTimeFormatInfo.InvariantInfo,
                   DateTimeStyles.AllowLeadingWhite, out parsed))
                {
                    // Fallback exact parse with a specific culture. If it also fails, parsed is
                    // DateTime.MinValue, because TryParseExact outputs the default value.
                    var cultureInfo = new CultureInfo(PdfNamedAction.DecodeString("", 9));
                    DateTime.TryParseExact(dateStr, PdfNamedAction.DecodeString("", 9),
                        cultureInfo,
                        DateTimeStyles.None, out parsed);
                }
                time = parsed;
            }
            if (dateString.ReadText().EndsWith(PdfNamedAction.DecodeString("", 9)))
            {
                // Only the Kind is set to Utc. The clock value is not converted.
                time = DateTime.SpecifyKind(time, DateTimeKind.Utc);
            }
        }
        catch
        {
            // Any exception, such as Substring throwing when the text is shorter than the slice,
            // yields DateTime.MinValue instead of an error.
            time = new DateTime();
        }
        return time;
    }

    internal void SetText(string key, string value)
    {
        // Reuses an existing PdfString in place; otherwise a new one is stored through the
        // indexer.
        PdfString pDFLangString = this[key] as PdfString;
        if (pDFLangString != null)
        {
            pDFLangString.WriteText(value);
            MarkModified();
            return;
        }
        this[key] = new PdfString(value);
    }

    internal static void SetNameOn(PdfDictionary dictionary, string key, string value)
    {
        PdfName pDFName = dictionary[key] as PdfName;
        // This is true when the key already holds a PdfName, which is then rewritten in place
        // rather than replaced.
        if (PdfName.AreDifferentNames(pDFName, null))
        {
            pDFName.RawValue(value);
            dictionary.MarkModified();
        }
        else
        {
            dictionary[key] = new PdfName(value);
        }
    }

    internal void SetName(string key, string value)
    {
        PdfName pDFName = this[key] as PdfName;
        if (PdfName.AreDifferentNames(pDFName, null))
        {
            pDFName.RawValue(value);
            MarkModified();
            return;
        }
        this[key] = new PdfName(value);
    }

    internal void SetNameSanitized(string key, string name, bool sanitize)
    {
        PdfName pDFName = this[key] as PdfName;
        // The name passes through three chained Replace calls before it is stored with the same
        // reuse-or-replace logic as SetName.
        string value = name.Replace(PdfNamedAction.DecodeString("", 13), PdfNamedAction.DecodeString("", 13)).Replace(
            PdfNamedAction.DecodeString("", 13), PdfNamedAction.DecodeString("", 13)).Replace(PdfNamedAction.DecodeString("", 13), PdfNamedAction.DecodeString("", 13));
        if (PdfName.AreDifferentNames(pDFName, null))
        {
            pDFName.RawValue(value);
            MarkModified();
            return;
        }
        this[key] = new PdfName(value);
    }

    public bool IsModified()
    {
        // The flag is sticky. Once any child reports changes, true is cached and children are not
        // checked again until SetModified(false) or OnPersisted clears it.
        if (!this.modified)
        {
            this.modified = this.AnyChildModified();
        }
        return this.modified;
    }

    bool IModifiable.HasChanges()
    {
        return this.IsModified();
    }

    public void SetModified(bool value)
    {
        this.modified = value;
    }

    /// <summary>
    /// Only direct values implementing IModifiable are asked. Deeper levels are covered because a
    /// nested dictionary's HasChanges checks its own children. The loop stops at the first child
    /// with changes.
    /// </summary>
    private bool AnyChildModified()
    {
        bool result = false;
        IEnumerator enumerator = this.GetValues().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                IStatusHolder child = (IStatusHolder)enumerator.Current;
                IModifiable modifiable = child as IModifiable;
                if (modifiable != null && modifiable.HasChanges())
                {
                    result = true;
                    break;
                }
            }
        }
        finally
        {
            // Disposes the enumerator by hand, as foreach would.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }

    public void OnPersisted(object sender)
    {
        // Only a PdfDictionary or PdfParser sender clears the flag. Notifications from any other
        // sender are ignored.
        if (sender is PdfDictionary || sender is PdfParser)
        {
            this.modified = false;
        }
    }

    internal void MarkModified()
    {
        this.modified = true;
    }
}
