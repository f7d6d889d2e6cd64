/*
 * Holds a map from PdfName2 keys to PdfObject2 values, offers typed getters and setters over it,
 * serializes it through an IPdfWriter, and tracks whether it has changed. Writes through the
 * indexers, RemoveKey, Clear and the typed setters call MarkModified. IsModified also turns true
 * when any directly held value that implements IPdfChangeTracker reports itself modified. The
 * typed setters update an existing value of the matching type in place and otherwise store a new
 * object. SaveObject writes a fixed token, raises Saved, writes the entries, writes two more
 * tokens and then raises Saving.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Actions;

internal class PdfDictionary : PdfObject2, IPdfChangeTracker
{
    #region ConstantFields

    private const string DictionaryStart = "<<";
    private const string DictionaryEnd = ">>";

    #endregion

    #region Fields

    /// <summary>
    /// Backing store for all entries; the copy constructor puts the source's value objects in here
    /// as they are, so both dictionaries share them.
    /// </summary>
    private System.Collections.Generic.Dictionary<PdfName2, PdfObject2> items;
    private bool isDirect = true;
    /// <summary>
    /// Set to true by both constructors; when it is false, SaveObject switches document security
    /// off while the entries are written.
    /// </summary>
    private bool isNew;
    private bool isLocked;
    /// <summary>
    /// Set by MarkModified and cleared by SetOwner; the IsModified getter can also latch it to true
    /// after finding a modified child.
    /// </summary>
    private bool isModified;
    private LanvoDex.IO.PrimitiveStatus status;
    private bool isCompressed;
    private int objectNumber;

    #endregion

    #region Indexers

    public PdfObject2 this[PdfName2 key]
    {
        get
        {
            if (key == null)
            {

                throw new ArgumentNullException(PdfNamedAction.b("", 19));
            }

            // An absent key yields null instead of the exception the underlying Dictionary indexer
            // would throw, so callers test the result for null.
            if (!items.ContainsKey(key))
            {

                return null;
            }

            return items[key];
        }

        set
        {
            if (key == null)
            {

                throw new ArgumentNullException(PdfNamedAction.b("", 14));
            }

            // Assigning null stores a new ObjectState placeholder rather than removing the key;
            // use RemoveKey or SetValue to delete an entry.
            if (value == null)
            {

                value = new ObjectState();
            }

            this.items[key] = value;
            this.MarkModified();
        }
    }

    public PdfObject2 this[string key]
    {
        get
        {
            PdfObject2 result;
            if (key == null)
            {

                throw new ArgumentNullException(PdfNamedAction.b("", 0));
            }

            // An empty key is rejected with the same exception type as a null key.
            if (key == string.Empty)
            {

                throw new ArgumentNullException(PdfNamedAction.b("", 0));
            }

            // Wraps the string in a new PdfName2 and defers to the name indexer, so the lookup
            // rules are the same.
            result = this[new PdfName2(key)];
            return result;
        }

        set
        {
            if (key == null)
            {

                throw new ArgumentNullException(PdfNamedAction.b("", 13));
            }
            if (key == string.Empty)
            {

                throw new ArgumentNullException(PdfNamedAction.b("", 13));
            }
            PdfName2 name = this.ToName(key);
            this[name] = value;
            // The name indexer has already marked the dictionary modified; this sets the same flag
            // again.
            this.MarkModified();
        }
    }

    #endregion

    #region Properties

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    public System.Collections.ICollection Values
    {
        get
        {
            // Live view of the backing dictionary's values; changing the dictionary while
            // enumerating it throws, as for any Dictionary.
            return this.items.Values;
        }
    }

    internal bool IsDirect
    {
        get
        {
            return this.isDirect;
        }

        set
        {
            this.isDirect = value;
        }
    }

    internal bool IsNew
    {
        get
        {
            return this.isNew;
        }

        set
        {
            this.isNew = value;

            // Assigning either true or false marks the dictionary modified.
            this.MarkModified();
        }
    }

    internal bool IsLocked
    {

        get
        {

            return this.isLocked;
        }

        set
        {

            this.isLocked = value;
        }
    }

    internal System.Collections.ICollection Keys
    {
        get
        {
            return this.items.Keys;
        }
    }

    /// <summary>
    /// Gets dictionary itself.
    /// </summary>
    internal System.Collections.Generic.Dictionary<PdfName2, PdfObject2> Entries
    {
        // Hands out the backing dictionary itself, so writes made through it skip MarkModified and
        // are invisible to IsModified.
        get
        {
            return this.items;
        }
    }

    /// <inheritdoc/>
    public LanvoDex.IO.PrimitiveStatus Status
    {
        get
        {
            return this.status;
        }

        set
        {
            this.status = value;
        }
    }

    public bool IsCompressed
    {
        get
        {
            return this.isCompressed;
        }

        set
        {
            this.isCompressed = value;
        }
    }

    public int ObjectNumber
    {
        get
        {
            return this.objectNumber;
        }

        set
        {
            this.objectNumber = value;
        }
    }

    /// <summary>
    /// Raised by OnSaved before the entries are written, and by OnChanged with null event
    /// arguments.
    /// </summary>
    internal event DictionaryEventHandler Saved;

    /// <summary>
    /// Raised by OnSaving after the closing tokens have been written.
    /// </summary>
    internal event DictionaryEventHandler Saving;

    #endregion

    #region .ctor

    internal PdfDictionary()
    {

        this.items = new System.Collections.Generic.Dictionary<PdfName2, PdfObject2>();
        // A fresh dictionary is empty, counts as new, and is not yet marked modified.
        this.isNew = true;
    }

    internal PdfDictionary(PdfDictionary dictionary)
    {

        if (dictionary == null)
        {

            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        }

        this.items = new System.Collections.Generic.Dictionary<PdfName2, PdfObject2>();
        // Shallow copy: keys and values are stored as references to the source's objects, not
        // cloned.
        foreach (System.Collections.Generic.KeyValuePair<PdfName2, PdfObject2> pair in dictionary.items)
        {

            PdfName2 name = pair.Key;
            PdfObject2 element = pair.Value;
            this.items[name] = element;
        }

        this.Status = dictionary.Status;
        // Because this is a PdfDictionary, SetOwner clears isModified, so the copy starts
        // unmodified; IsDirect keeps its default of true and ObjectNumber stays zero.
        this.SetOwner(this);
        this.isNew = true;
    }

    #endregion
    public bool HasKey(
      string key)
    {

        // Unlike the string indexer, an empty key is not rejected here before the PdfName2 is
        // built.
        return this.ContainsKey2(new PdfName2(key));
    }

    public bool ContainsKey2(
      PdfName2 key)
    {
        return this.items.ContainsKey(key);

    }

    /// <inheritdoc/>
    public void RemoveKey(PdfName2 key)
    {
        if (key == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 6));
        }

        // Removing a key that is not present still marks the dictionary modified.
        items.Remove(key);
        this.MarkModified();
    }

    /// <inheritdoc/>
    public void RemoveKey(string key)
    {
        if (key == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 0));
        }

        this.RemoveKey(new PdfName2(key));
    }

    public void Clear()
    {
        this.items.Clear();
        // Marks the dictionary modified even when it was already empty.
        this.MarkModified();
    }

    /// <summary>
    /// Gets the element by its name, looking in the dictionary stored under the alternate name when it is missing.
    /// </summary>
    /// <param name="name">Name of the first element.</param>
    /// <param name="alternateName">Alternate name of the element.</param>
    /// <returns>Founded element.</returns>
    public PdfObject2 GetNestedItem(ObjectResolver resolver, string name, string alternateName)
    {

        // Looks one level deep only: if name resolves to null here, the entry under alternateName
        // is dereferenced and, when it is a PdfDictionary, name is looked up in it. For example,
        // with no entry "X" here but "Y" referring to a dictionary holding "X", the call (…, "X",
        // "Y") returns that inner value.
        PdfObject2 result = null;
        PdfDictionary dictionary = this;
        // Null or empty names throw from the string indexer; an absent name falls through to the
        // alternate lookup.
        result = ObjectResolver.Dereference(dictionary[name]);
        if (result == null)
        {

            dictionary = ObjectResolver.Dereference(dictionary[alternateName]) as PdfDictionary;
            if (dictionary != null)
            {
                result = ObjectResolver.Dereference(dictionary[name]);
            }
        }

        return result;
    }

    /// <summary>
    /// Gets the element by its name, looking in the dictionary stored under the alternate name when it is missing.
    /// </summary>
    /// <param name="name">Name of the first element.</param>
    /// <param name="alternateName">Alternate name of the element.</param>
    /// <returns>Founded element.</returns>
    public PdfObject2 GetItemByPath(string name, string alternateName)
    {

        PdfObject2 result = null;
        PdfDictionary dictionary = this;
        // Same resolution as GetNestedItem: direct lookup first, then one step into the dictionary
        // under alternateName.
        result = ObjectResolver.Dereference(dictionary[name]);
        if (result == null)
        {

            dictionary = ObjectResolver.Dereference(dictionary[alternateName]) as PdfDictionary;
            if (dictionary != null)
            {
                result = ObjectResolver.Dereference(dictionary[name]);
            }
        }

        return result;
    }

    internal PdfString GetString(string key)
    {
        // Returns null both when the key is absent and when its resolved value is not a PdfString.
        return ObjectResolver.Dereference(this[key]) as PdfString;
    }

    internal int GetInteger(string key)
    {
        PdfNumber num = ObjectResolver.Dereference(this[key]) as PdfNumber;
        // An absent or non-numeric value yields 0, which cannot be told apart from a stored zero.
        int result = 0;
        if (num != null)
        {

            result = num.IntValue;
        }

        return result;
    }

    internal virtual void WriteEntries(IPdfWriter writer)
    {

        writer.Write(PdfNamedAction.b("", 17));
        // Keys and values are copied into two lists and paired by index; this works because the
        // Keys and Values of an unchanged Dictionary enumerate in the same order.
        System.Collections.Generic.List<PdfName2> list = new System.Collections.Generic.List<PdfName2>(this.items.Keys);
        System.Collections.Generic.List<PdfObject2> list2 = new System.Collections.Generic.List<PdfObject2>(this.items.Values);
        int num = list.Count;
        int i = 0;
        while (i < num)
        {

            KeyValuePair<PdfName2, PdfObject2> pair = new KeyValuePair<PdfName2, PdfObject2>(list[i], list2[i]);
            PdfName2 name = pair.Key;
            // For the entry under this particular key, the value (held directly or behind a
            // PdfReference) is pruned before it is written: each of its entries that refers to a
            // dictionary is checked and dropped when no non-blank text can be derived for it.
            if (name.Value == PdfNamedAction.b("", 17))
            {

                PdfDictionary entries = pair.Value as PdfDictionary;
                if (entries == null && pair.Value is PdfReference)
                {

                    entries = (pair.Value as PdfReference).Object as PdfDictionary;
                }

                if (entries != null)
                {

                    System.Collections.Generic.List<string> emptyKeys = new System.Collections.Generic.List<string>();
                    foreach (KeyValuePair<PdfName2, PdfObject2> kvp in entries.Entries)
                    {

                        // Entries that are not references to dictionaries are kept without
                        // inspection.
                        if (!(kvp.Value is PdfReference) || !((kvp.Value as PdfReference).Object is PdfDictionary))
                        {
                            continue;
                        }

                        // The text stays empty unless the referenced dictionary has the checked
                        // key holding a name, directly or by reference, or has at least one entry.
                        // An empty referenced dictionary therefore yields "" and its key is
                        // removed.
                        string text = string.Empty;
                        PdfDictionary obj = (kvp.Value as PdfReference).Object as PdfDictionary;
                        if (obj.HasKey(PdfNamedAction.b("", 17)))
                        {

                            if (obj[PdfNamedAction.b("", 17)] is PdfName2)
                            {

                                text = (obj[PdfNamedAction.b("", 17)] as PdfName2).Value;
                            }
                            else if (obj[PdfNamedAction.b("", 17)] is PdfReference)
                            {

                                text = ((obj[PdfNamedAction.b("", 17)] as PdfReference).Object as PdfName2).Value;
                            }
                        }
                        else if (obj.HasKey(PdfNamedAction.b("", 17)))
                        {

                            text = (obj[PdfNamedAction.b("", 17)] as PdfName2).Value;
                        }
                        else if (obj.Count > 0)
                        {

                            text = PdfNamedAction.b("", 17);
                        }

                        // Trim makes a whitespace-only value count as empty too.
                        if (text.Trim().Length == 0)
                        {

                            emptyKeys.Add(kvp.Key.Value);
                        }
                    }

                    // Removal is deferred until enumeration has finished, because removing from
                    // entries.Entries inside the foreach would throw InvalidOperationException;
                    // each RemoveKey also marks the nested dictionary modified.
                    int n = 0;
                    while (n < emptyKeys.Count)
                    {

                        entries.RemoveKey(emptyKeys[n]);
                        n++;
                    }
                }
            }

            // Each entry is written as its name, a fixed token, the value's own serialization, and
            // another fixed token.
            name.Serialize(writer);
            writer.Write(PdfNamedAction.b("", 17));
            PdfObject2 element = pair.Value;
            element.WriteTo(writer);
            writer.Write(PdfNamedAction.b("", 17));

            i++;
        }
    }

    protected internal PdfName2 ToName(string name)
    {
        if (name == null)
        {
            // Only null is rejected; unlike the string indexer, an empty string still produces a
            // PdfName2.
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }
        PdfName2 result = new PdfName2(name);
        return result;
    }

    protected virtual void OnSaved(ItemEventArgs args)
    {
        // The null check avoids a NullReferenceException when no handler is attached.
        if (this.Saved != null)
        {
            this.Saved(this, args);
        }
    }

    protected virtual void OnSaving(ItemEventArgs args)
    {
        if (this.Saving != null)
        {
            this.Saving(this, args);
        }
    }

    /// <summary>
    /// Raises Saved rather than an event of its own, passing null arguments, so Saved handlers must
    /// accept null args.
    /// </summary>
    internal void OnChanged()
    {
        if (this.Saved != null)
        {
            this.Saved(this, null);
        }
    }

    public virtual void Save(IPdfWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 10));
        }
        // Public saving always raises both events.
        this.SaveObject(writer, true);
    }

    /// <summary>
    /// Passing raiseEvents false writes the same output without notifying Saved or Saving handlers.
    /// </summary>
    internal void SaveObject(IPdfWriter writer, bool raiseEvents)
    {
        LanvoDex.Security.PdfSecurity pdfSecurity = null;
        bool flag = false;
        writer.Write(PdfNamedAction.b("", 11));
        if (raiseEvents)
        {
            ItemEventArgs args = new ItemEventArgs(writer);
            this.OnSaved(args);
        }
        // An empty dictionary writes only the surrounding tokens and never reads
        // writer.Document.Security.
        if (this.Count > 0)
        {
            pdfSecurity = writer.Document.Security;
            flag = pdfSecurity.Enabled;
            // For a dictionary that is not new, security is turned off while its entries are
            // written and then set back to its earlier value, saved in flag.
            if (!this.isNew)
            {
                pdfSecurity.Enabled = false;
            }
            this.WriteEntries(writer);
            if (!this.isNew)
            {
                pdfSecurity.Enabled = flag;
            }
        }
        writer.Write(PdfNamedAction.b("", 11));
        writer.Write(PdfNamedAction.b("", 11));
        if (raiseEvents)
        {
            ItemEventArgs args2 = new ItemEventArgs(writer);
            this.OnSaving(args2);
        }
    }

    /// <summary>
    /// A null value removes the key straight from items without calling MarkModified; a non-null
    /// value goes through the string indexer, which does mark it.
    /// </summary>
    internal void SetValue(string key, PdfObject2 value)
    {
        if (value != null)
        {
            this[key] = value;
            return;
        }

        items.Remove(new PdfName2(key));
    }

    /// <summary>
    /// Stores the wrapper's Element; a null wrapper removes the key without marking the dictionary
    /// modified.
    /// </summary>
    internal void SetWrapped(string key, DestinationObject wrapper)
    {
        if (wrapper != null)
        {
            this.SetValue(key, wrapper.Element);
            return;
        }
        PdfName2 name = new PdfName2(key);
        items.Remove(name);
    }

    /// <summary>
    /// Static counterpart of SetWrapped, but a null wrapper removes the key through RemoveKey,
    /// which does mark the dictionary modified.
    /// </summary>
    internal static void AssignWrapped(PdfDictionary dictionary, string key, DestinationObject wrapper)
    {
        if (wrapper == null)
        {

            dictionary.RemoveKey(new PdfName2(key));
            return;
        }

        PdfDictionary.AssignValue(dictionary, key, wrapper.Element);
    }

    /// <summary>
    /// A null value removes the key through RemoveKey, so unlike SetValue the removal is recorded
    /// as a modification.
    /// </summary>
    internal static void AssignValue(PdfDictionary dictionary, string key, PdfObject2 value)
    {
        if (value == null)
        {
            dictionary.RemoveKey(new PdfName2(key));

            return;
        }

        dictionary[key] = value;
    }

    internal void SetBoolean(string key, bool value)
    {
        // The indexer does not dereference, so a PdfReference or a value of another type stored
        // here is replaced by a new PdfBoolean rather than updated; an in-place update keeps the
        // same object for anyone else holding it.
        PdfBoolean pdfBoolean = this[key] as PdfBoolean;
        if (pdfBoolean != null)
        {
            pdfBoolean.Value = value;
            this.MarkModified();
            return;
        }

        this[key] = new PdfBoolean(value);
    }

    internal void SetInteger(string key, int value)
    {
        // Updates IntValue in place when a PdfNumber is stored directly; otherwise the entry is
        // replaced by a new PdfNumber.
        PdfNumber pdfNumber = this[key] as PdfNumber;
        if (pdfNumber != null)
        {

            pdfNumber.IntValue = value;
            this.MarkModified();
            return;
        }

        this[key] = new PdfNumber(value);
    }

    internal void SetReal(string key, float value)
    {
        // Same pattern as SetInteger, writing FloatValue instead.
        PdfNumber pdfNumber = this[key] as PdfNumber;
        if (pdfNumber != null)
        {

            pdfNumber.FloatValue = value;
            this.MarkModified();
            return;
        }

        this[key] = new PdfNumber(value);
    }

    internal void SetArray(string key, params PdfObject2[] values)
    {
        // An existing PdfArray is cleared and refilled, keeping its identity; otherwise a new
        // array is stored first. Calling with no values leaves an empty array under the key.
        PdfArray pdfArray = this[key] as PdfArray;
        if (pdfArray == null)
        {

            pdfArray = new PdfArray();
            this[key] = pdfArray;
        }

        else
        {
            pdfArray.Clear();

            this.MarkModified();
        }
        PdfObject2[] array = values;
        int num = 0;
        while (num < array.Length)
        {

            PdfObject2 iPrimitive = array[num];
            pdfArray.Add(iPrimitive);
            num++;
        }
    }

    internal void SetDate(string key, DateTime date)
    {
        // Stores the text produced by PdfString.FormatDate, either in the existing PdfString or in
        // a new one.
        PdfString pdfString = this[key] as PdfString;
        if (pdfString != null)
        {
            pdfString.Value = PdfString.FormatDate(date);
            this.MarkModified();
            return;
        }

        this[key] = new PdfString(PdfString.FormatDate(date));
    }

    internal DateTime ParseDate(PdfString dateString)
    {

        // Any exception in the try block, including a Substring past the end of a short value,
        // makes the method return default(DateTime), which is DateTime.MinValue.
        DateTime result = default(DateTime);
        if (dateString == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 19));
        }

        try
        {
            string separator = PdfNamedAction.b("", 19);
            string allowedHour = PdfNamedAction.b("", 19);
            bool flag = dateString.Value.Contains(allowedHour);
            // Only the length of this padded string matters: it fixes how many characters are
            // taken from the value.
            string substitution = string.Empty.PadRight(separator.Length);
            if (flag)
            {

                // When the marker is present, the slice starts after as many characters as the
                // marker holds; otherwise it starts at index 0.
                substitution = dateString.Value.Substring(allowedHour.Length, substitution.Length);
            }

            else
            {

                substitution = dateString.Value.Substring(0, substitution.Length);
            }

            if (substitution.IndexOf(PdfNamedAction.b("", 19)) > 0)
            {
                // A slice containing the checked token after its first character is parsed with
                // DateTime.Parse under the current culture.
                result = DateTime.Parse(substitution);
            }

            else
            {
                DateTime dateTime = DateTime.Now;
                // The DateTime.Now start value never survives, because TryParseExact sets its out
                // value to DateTime.MinValue on failure; if both exact parses fail, the result is
                // MinValue.
                if (!DateTime.TryParseExact(substitution, separator, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowLeadingWhite, out dateTime))
                {

                    CultureInfo invariantCulture = new CultureInfo(PdfNamedAction.b("", 19));
                    DateTime.TryParseExact(substitution, PdfNamedAction.b("", 19), invariantCulture, DateTimeStyles.None, out dateTime);
                }

                result = dateTime;
            }

            if (dateString.Value.EndsWith(PdfNamedAction.b("", 19)))
            {
                // SpecifyKind only labels the value as UTC; it does not shift the time.
                result = DateTime.SpecifyKind(result, DateTimeKind.Utc);
            }
        }

        catch
        {

            result = default(DateTime);
        }

        return result;
    }

    internal void SetText(string key, string text)
    {
        // Non-null text updates an existing PdfString in place or stores a new one; null removes
        // the key and marks the dictionary modified only if the key was present.
        if (text != null)
        {
            PdfString pdfString = this[key] as PdfString;
            if (pdfString != null)
            {

                pdfString.Value = text;
                this.MarkModified();
                return;
            }

            this[key] = new PdfString(text);
            return;
        }

        PdfName2 name = new PdfName2(key);
        if (this.items.ContainsKey(name))
        {

            this.items.Remove(name);
            this.MarkModified();
        }
    }

    internal static void AssignName(PdfDictionary dictionary, string key, string value)
    {
        // Static counterpart of SetName: updates an existing PdfName2 in place or stores a new
        // one.
        PdfName2 name = dictionary[key] as PdfName2;
        if (name != null)
        {
            name.Value = value;
            dictionary.MarkModified();
            return;
        }

        dictionary[key] = new PdfName2(value);
    }

    internal void SetName(string key, string value)
    {
        PdfName2 name = this[key] as PdfName2;
        if (name != null)
        {

            name.Value = value;
            this.MarkModified();
            return;
        }

        this[key] = new PdfName2(value);
    }

    internal void SetEscapedName(string key, string value, bool escape)
    {

        PdfName2 name = this[key] as PdfName2;
        // The value passes through three successive replacements before it is stored.
        string strValue = value.Replace(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12))
          .Replace(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12))
          .Replace(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));

        if (name != null)
        {

            name.Value = strValue;
            this.MarkModified();
            return;
        }

        this[key] = new PdfName2(strValue);
    }

    #region IPdfChangeTracker Members
    /// <summary>
    /// Gets or sets a value indicating whether this instance is modified.
    /// </summary>
    /// <value><c>true</c> if this instance is modified; otherwise, <c>false</c>.</value>
    public bool IsModified
    {
        get
        {
            // Once true, the flag stays set; children are scanned only while it is false, and
            // assigning false makes the next read scan them again.
            if (!this.isModified)
            {
                this.isModified = this.HasModifiedItems();
            }

            return this.isModified;
        }

        set
        {
            this.isModified = value;
        }
    }

    #endregion

    #region Memeber functions

    private bool HasModifiedItems()
    {
        // Only directly held values are checked, and the scan stops at the first modified one.
        bool result = false;
        foreach (object obj in this.Values)
        {

            PdfObject2 iPrimitive = (PdfObject2)obj;
            IPdfChangeTracker iPdfWrapper = iPrimitive as IPdfChangeTracker;
            if (iPdfWrapper != null && iPdfWrapper.IsModified)
            {

                result = true;
                break;
            }
        }

        return result;
    }

    public void SetOwner(object owner)
    {

        // Only a PdfDictionary2 or PdfDictionary owner clears the modified flag; any other owner
        // leaves it unchanged.
        if (owner is PdfDictionary2 || owner is PdfDictionary)
        {

            this.isModified = false;
        }
    }

    /// <summary>
    /// Sets the changed.
    /// </summary>
    internal void MarkModified()
    {
        // Only sets the flag; it raises no event, unlike OnChanged.
        this.isModified = true;
    }
    #endregion
}
