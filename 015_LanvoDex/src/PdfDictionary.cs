internal partial class PdfDictionary : IPdfPrimitive, IModifiable
{
    private bool m_isLocal = true;

    public IPdfPrimitive this[PdfName key]
    {
        // A null key throws ArgumentNullException. A key that is absent returns null instead of
        // raising KeyNotFoundException. GetValue's walk up to parent dictionaries, GetInt and the
        // typed setters that do `this[key] as ...` all rely on that null.
        get
        {
            if (key == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }

            if (m_items.ContainsKey(key))
            {
                return m_items[key];
            }

            return null;
        }

        set
        {
            // The value is swapped for a PdfNull before the key is checked, so m_items never holds
            // a C# null. Assigning null therefore keeps the key present. Only SetProperty and
            // Remove take a key out.
            if (value == null)
            {
                value = new PdfNull();
            }

            if (key == null)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
            }

            // An existing key is overwritten, so a duplicate key replaces the old value.
            // MarkChanged then sets m_changed, so Changed2 reads true afterwards.
            m_items[key] = value;
            MarkChanged();
        }
    }

    public IPdfPrimitive this[string key]
    {
        get
        {
            // Both null and an empty string are rejected here. ContainsKey(string) and
            // RemoveByName skip this check and pass their argument straight to a new PdfName.
            if (key == null || key == System.String.Empty)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
            }

            return this[new PdfName(key)];
        }

        set
        {
            if (key == null || key == System.String.Empty)
            {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 1));
            }

            // CreateName builds the PdfName and the PdfName setter stores it. That setter already
            // calls MarkChanged, so the call below only sets the same flag a second time.
            PdfName name = CreateName(key);
            this[name] = value;
            MarkChanged();
        }
    }

    public int Count
    {
        get
        {
            return m_items.Count;
        }
    }

    public System.Collections.ICollection Values
    {
        get
        {
            // Values and Keys are live views over m_items rather than snapshots. Changing the
            // dictionary while enumerating either of them throws InvalidOperationException, as
            // with any Dictionary.
            return m_items.Values;
        }
    }

    internal bool IsLocal
    {
        get
        {
            return m_isLocal;
        }

        set
        {
            m_isLocal = value;
        }
    }

    internal bool IsModified
    {
        get
        {
            return m_isModified;
        }

        // Setting IsModified also sets m_changed, even when the new value is false. m_isModified
        // decides whether WriteTo suspends document security; m_changed feeds Changed2.
        set
        {
            m_isModified = value;
            MarkChanged();
        }
    }

    internal bool IsReadOnly
    {
        get
        {
            return m_isReadOnly;
        }

        set
        {
            m_isReadOnly = value;
        }
    }

    internal System.Collections.ICollection Keys
    {
        get
        {
            return m_items.Keys;
        }
    }

    /// <summary>
    /// This returns the backing Dictionary itself. Writes made through it skip MarkChanged and the
    /// null-to-PdfNull substitution done by the indexer.
    /// </summary>
    internal System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive> GetElements
    {
        get
        {
            return m_items;
        }
    }

    public LanvoDex.IO.PrimitiveStatus Status
    {
        get
        {
            return m_status;
        }

        set
        {
            m_status = value;
        }
    }

    public bool Locked
    {
        get
        {
            return m_locked;
        }

        set
        {
            m_locked = value;
        }
    }

    public int Priority
    {
        get
        {
            return m_priority;
        }

        set
        {
            m_priority = value;
        }
    }

    internal event ChangeHandler BeginSave;

    internal event ChangeHandler EndSave;

    internal PdfDictionary()
    {
        // A new dictionary starts with m_isModified true, so WriteTo leaves the document's
        // security state alone when writing it.
        m_items = new System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive>();
        m_isModified = true;
    }

    /// <summary>
    /// Makes a shallow copy: keys and values are the same object references as in the source, so
    /// changing a nested value affects both dictionaries. Status is copied, and FreezeChanges(this)
    /// clears m_changed because this is a PdfDictionary. IsReadOnly, Locked, Priority, IsLocal and
    /// the event subscribers keep their defaults.
    /// </summary>
    internal PdfDictionary(PdfDictionary dictionary)
    {
        if (dictionary == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        m_items = new System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive>();

        foreach (System.Collections.Generic.KeyValuePair<PdfName, IPdfPrimitive> pair in dictionary.m_items)
        {
            PdfName key = pair.Key;

            IPdfPrimitive value = pair.Value;
            this.m_items[key] = value;
        }

        this.Status = dictionary.Status;
        this.FreezeChanges(this);
        m_isModified = true;
    }

    public bool ContainsKey(string key)
    {
        // There is no null or empty check here; the key goes directly to the PdfName constructor.
        return ContainsKey(new PdfName(key));
    }

    public bool ContainsKey(PdfName key)
    {
        return m_items.ContainsKey(key);
    }

    public void Remove(PdfName key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }

        // Removing an absent key does nothing in Dictionary, but MarkChanged still runs, so
        // Changed2 becomes true anyway.
        m_items.Remove(key);
        MarkChanged();
    }

    public void RemoveByName(string key)
    {
        if (key == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        Remove(new PdfName(key));
    }

    public void Clear()
    {
        // The dictionary is marked changed even when it was already empty.
        m_items.Clear();
        MarkChanged();
    }

    // The indexer under the accessor names that its callers in the other folders use.
    internal IPdfPrimitive GetItem(string key) { return this[key]; }
    internal IPdfPrimitive GetItem(PdfName key) { return this[key]; }
    internal void SetItem(string key, IPdfPrimitive value) { this[key] = value; }
    internal void SetItem(PdfName key, IPdfPrimitive value) { this[key] = value; }

    /// <summary>
    /// Resolves an inherited value. It looks up key here and dereferences any indirect reference.
    /// While the result is null, it follows the entry under parentKey to the parent dictionary and
    /// retries there. The loop stops when a value is found or a level has no dictionary under
    /// parentKey, and then null is returned. For example, if the key is missing here and in the
    /// parent but present in the grandparent, the grandparent's value comes back after two hops.
    /// </summary>
    public IPdfPrimitive GetValue(PdfCrossTable crossTable, string key, string parentKey)
    {
        IPdfPrimitive result = null;
        PdfDictionary dictionary = this;
        result = PdfCrossTable.Dereference(dictionary[key]);

        while (result == null)
        {
            dictionary = PdfCrossTable.Dereference(dictionary[parentKey]) as PdfDictionary;
            if (dictionary == null)
            {
                break;
            }

            result = PdfCrossTable.Dereference(dictionary[key]);
        }

        return result;
    }

    /// <summary>
    /// Performs the same parent walk as the overload above. A null or empty key or parentKey throws
    /// through the string indexer.
    /// </summary>
    public IPdfPrimitive GetValue(string key, string parentKey)
    {
        IPdfPrimitive result = null;
        PdfDictionary dictionary = this;
        result = PdfCrossTable.Dereference(dictionary[key]);

        while (result == null)
        {
            dictionary = PdfCrossTable.Dereference(dictionary[parentKey]) as PdfDictionary;
            if (dictionary == null)
            {
                break;
            }

            result = PdfCrossTable.Dereference(dictionary[key]);
        }

        return result;
    }

    internal PdfString GetDictionary(string key)
    {
        // Returns null when the key is missing or the dereferenced value is not a PdfString.
        PdfString result = PdfCrossTable.Dereference(this[key]) as PdfString;
        return result;
    }

    /// <summary>
    /// Returns 0 both for a missing key and for a non-number value, so a caller cannot tell either
    /// case apart from a stored 0.
    /// </summary>
    internal int GetInt(string key)
    {
        PdfNumber number = PdfCrossTable.Dereference(this[key]) as PdfNumber;

        int result = 0;

        if (number != null)
        {
            result = number.IntValue;
        }

        return result;
    }

    /// <summary>
    /// Keys and values are copied into two lists from the same unmodified dictionary. Dictionary
    /// enumerates both collections in the same order, so index i in each list belongs to one entry,
    /// and the loop does not enumerate m_items live.
    /// </summary>
    internal virtual void SaveItems(IPdfWriter writer)
    {
        writer.WriteName(LanvoDex.Actions.PdfNamedAction.b("", 8));

        System.Collections.Generic.List<PdfName> keys = new System.Collections.Generic.List<PdfName>(m_items.Keys);

        System.Collections.Generic.List<IPdfPrimitive> values = new System.Collections.Generic.List<IPdfPrimitive>(m_items.Values);

        int count = keys.Count;

        for (int index = 0; index < count; index++)
        {
            System.Collections.Generic.KeyValuePair<PdfName, IPdfPrimitive> entry = new System.Collections.Generic.KeyValuePair<PdfName, IPdfPrimitive>(keys[index], values[index]);
            PdfName key = entry.Key;

            // For this one key, the value is treated as a dictionary, either directly or through
            // the object behind a PdfReferenceHolder. Its entries are screened before writing, and
            // those whose computed type string is blank are removed. This permanently changes that
            // nested dictionary, not just the written output.
            if (key.Value == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                PdfDictionary dictionary = entry.Value as PdfDictionary;

                if (dictionary == null && entry.Value is PdfReferenceHolder)
                {
                    dictionary = (entry.Value as PdfReferenceHolder).Object as PdfDictionary;
                }

                if (dictionary != null)
                {
                    System.Collections.Generic.List<string> emptyKeys = new System.Collections.Generic.List<string>();

                    foreach (System.Collections.Generic.KeyValuePair<PdfName, IPdfPrimitive> item in dictionary.GetElements)
                    {
                        // Direct values and references to objects that are not dictionaries are
                        // kept untouched.
                        if (!(item.Value is PdfReferenceHolder))
                        {
                            continue;
                        }

                        if (!((item.Value as PdfReferenceHolder).Object is PdfDictionary))
                        {
                            continue;
                        }

                        string type = string.Empty;
                        PdfDictionary child = (item.Value as PdfReferenceHolder).Object as PdfDictionary;

                        // The type comes from the child's entry: a PdfName gives its Value, and a
                        // reference holder is resolved and read as a PdfName.
                        if (child.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                        {
                            if (child[LanvoDex.Actions.PdfNamedAction.b("", 8)] is PdfName)
                            {
                                type = (child[LanvoDex.Actions.PdfNamedAction.b("", 8)] as PdfName).Value;
                            }
                            else if (child[LanvoDex.Actions.PdfNamedAction.b("", 8)] is PdfReferenceHolder)
                            {
                                type = ((child[LanvoDex.Actions.PdfNamedAction.b("", 8)] as PdfReferenceHolder).Object as PdfName).Value;
                            }
                        }
                        else if (child.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 8)))
                        {
                            type = (child[LanvoDex.Actions.PdfNamedAction.b("", 8)] as PdfName).Value;
                        }
                        else if (child.Count > 0)
                        {
                            type = LanvoDex.Actions.PdfNamedAction.b("", 8);
                        }

                        // Trim makes a whitespace-only type count as blank too.
                        if (type.Trim().Length == 0)
                        {
                            emptyKeys.Add(item.Key.Value);
                        }
                    }

                    // Removal waits until after the foreach because removing from GetElements
                    // while it is being enumerated would throw InvalidOperationException.
                    // RemoveByName also marks the nested dictionary changed.
                    for (int n = 0; n < emptyKeys.Count; n++)
                    {
                        dictionary.RemoveByName(emptyKeys[n]);
                    }
                }
            }

            // Each entry is written as key, then a name token, then value, then a name token, with
            // the key and value serialising themselves through Accept.
            key.Accept(writer);
            writer.WriteName(LanvoDex.Actions.PdfNamedAction.b("", 8));
            IPdfPrimitive value = entry.Value;
            value.Accept(writer);
            writer.WriteName(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    protected internal PdfName CreateName(string key)
    {
        // Only null is rejected; an empty string reaches PdfName unchanged.
        if (key == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        return new PdfName(key);
    }

    protected virtual void OnBeginSave(ResourceEventArgs args)
    {
        // Both save hooks fire only when the event has subscribers. They are virtual so subclasses
        // can add work around a save.
        if (BeginSave != null)
        {
            BeginSave(this, args);
        }
    }

    protected virtual void OnEndSave(ResourceEventArgs args)
    {
        if (EndSave != null)
        {
            EndSave(this, args);
        }
    }

    internal void OnChanged()
    {
        // This reuses the BeginSave event with null arguments, so BeginSave handlers must cope
        // with a null ResourceEventArgs.
        if (BeginSave != null)
        {
            BeginSave(this, null);
        }
    }

    public virtual void WriteTo(IPdfWriter writer)
    {
        // The public entry point checks writer for null and always raises the save events.
        if (writer == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
        }

        this.WriteTo(writer, true);
    }

    internal void WriteTo(IPdfWriter writer, bool raiseEvents)
    {
        // The sequence is: opening name written, BeginSave raised, items written, two closing
        // names written, EndSave raised. BeginSave handlers run before SaveItems, so entries they
        // change are still written.
        writer.WriteName(LanvoDex.Actions.PdfNamedAction.b("", 19));

        if (raiseEvents)
        {
            ResourceEventArgs beginArgs = new ResourceEventArgs(writer);
            this.OnBeginSave(beginArgs);
        }

        // An empty dictionary skips SaveItems and never touches writer.Document. When there are
        // entries, writer.Document must be non-null.
        if (Count > 0)
        {
            LanvoDex.Security.PdfSecurity security = writer.Document.Security;
            bool enabled = security.Enabled;

            // When m_isModified is false, document security is turned off while the items are
            // written and then restored from enabled. For example, with security on and
            // m_isModified false, it is off during SaveItems and back on afterwards.
            if (!m_isModified)
            {
                security.Enabled = false;
            }

            SaveItems(writer);

            if (!m_isModified)
            {
                security.Enabled = enabled;
            }
        }

        writer.WriteName(LanvoDex.Actions.PdfNamedAction.b("", 19));
        writer.WriteName(LanvoDex.Actions.PdfNamedAction.b("", 19));

        if (raiseEvents)
        {
            ResourceEventArgs endArgs = new ResourceEventArgs(writer);
            OnEndSave(endArgs);
        }
    }

    internal void SetProperty(string key, IPdfPrimitive primitive)
    {
        // A null primitive removes the key directly from m_items without calling MarkChanged,
        // unlike Remove. A non-null primitive goes through the indexer.
        if (primitive == null)
        {
            m_items.Remove(new PdfName(key));
            return;
        }

        this[key] = primitive;
    }

    internal void SetProperty(string key, IPdfWrapper wrapper)
    {
        // A null wrapper removes the key; otherwise the wrapper's Element is stored through the
        // primitive overload.
        if (wrapper == null)
        {
            m_items.Remove(new PdfName(key));
            return;
        }

        SetProperty(key, wrapper.Element);
    }

    internal static void SetProperty(PdfDictionary dictionary, string key, IPdfWrapper wrapper)
    {
        // The static overloads remove through Remove, which does mark the dictionary changed.
        if (wrapper == null)
        {
            dictionary.Remove(new PdfName(key));
            return;
        }

        SetProperty(dictionary, key, wrapper.Element);
    }

    internal static void SetProperty(PdfDictionary dictionary, string key, IPdfPrimitive primitive)
    {
        if (primitive == null)
        {
            dictionary.Remove(new PdfName(key));
            return;
        }

        dictionary[key] = primitive;
    }

    internal void SetBoolean(string key, bool value)
    {
        // An existing PdfBoolean is changed in place, so every holder of that same object sees the
        // new value. A missing key or a value of another type is replaced with a new PdfBoolean.
        PdfBoolean primitive = this[key] as PdfBoolean;

        if (primitive != null)
        {
            primitive.Value = value;
            MarkChanged();
            return;
        }

        this[key] = new PdfBoolean(value);
    }

    internal void SetNumber(string key, int value)
    {
        // Follows the same in-place-or-replace rule: an existing PdfNumber gets the new IntValue,
        // and anything else becomes a new PdfNumber.
        PdfNumber number = this[key] as PdfNumber;

        if (number != null)
        {
            number.IntValue = value;
            MarkChanged();
            return;
        }

        this[key] = new PdfNumber(value);
    }

    internal void SetNumber(string key, float value)
    {
        PdfNumber number = this[key] as PdfNumber;

        if (number != null)
        {
            // The float is stored in the existing PdfNumber through AsFloat rather than by
            // replacing the object.
            number.AsFloat(value);
            MarkChanged();
            return;
        }

        this[key] = new PdfNumber(value);
    }

    internal void SetArray(string key, params IPdfPrimitive[] values)
    {
        // An existing PdfArray is cleared and refilled, so references already held to it see the
        // new contents. Any other value is replaced by a fresh array. Passing zero values leaves
        // an empty array under the key.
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

        IPdfPrimitive[] items = values;

        for (int index = 0; index < items.Length; index++)
        {
            IPdfPrimitive item = items[index];
            array.Add(item);
        }
    }

    internal void SetDateTime(string key, System.DateTime dateTime)
    {
        // The date is converted to text by PdfString.DateToString before it is stored.
        PdfString primitive = this[key] as PdfString;

        if (primitive != null)
        {
            primitive.Value = PdfString.DateToString(dateTime);
            MarkChanged();
            return;
        }

        this[key] = new PdfString(PdfString.DateToString(dateTime));
    }

    /// <summary>
    /// A null argument throws. Any exception inside the try, such as Substring running past the end
    /// of a value shorter than the format, yields default(DateTime), which is DateTime.MinValue.
    /// </summary>
    internal System.DateTime GetDateTime(PdfString dateTimeString)
    {
        if (dateTimeString == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        System.DateTime result = default(System.DateTime);

        try
        {
            System.DateTime parsed;

            string format = LanvoDex.Actions.PdfNamedAction.b("", 5);

            string prefix = LanvoDex.Actions.PdfNamedAction.b("", 5);

            bool hasPrefix = dateTimeString.Value.Contains(prefix);

            // The padded string only supplies a length: exactly format.Length characters are
            // sliced out. When the prefix is present, the slice begins prefix.Length characters
            // from the start of the value.
            string text = System.String.Empty.PadRight(format.Length);

            if (hasPrefix)
            {
                text = dateTimeString.Value.Substring(prefix.Length, text.Length);
            }
            else
            {
                text = dateTimeString.Value.Substring(0, text.Length);
            }

            // When the marker occurs after index 0, DateTime.Parse runs with the current culture.
            // Otherwise an invariant exact parse is tried, with a second format and culture as
            // fallback. If both fail, parsed holds DateTime.MinValue, because TryParseExact sets
            // its out value to that on failure.
            if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 5)) > 0)
            {
                result = System.DateTime.Parse(text);
            }
            else
            {
                if (!System.DateTime.TryParseExact(text, format, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AllowLeadingWhite, out parsed))
                {
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", 5));

                    System.DateTime.TryParseExact(text, LanvoDex.Actions.PdfNamedAction.b("", 5), culture, System.Globalization.DateTimeStyles.None, out parsed);
                }

                result = parsed;
            }

            // A matching suffix only sets Kind to Utc; the clock value itself is not converted.
            if (dateTimeString.Value.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                result = System.DateTime.SpecifyKind(result, System.DateTimeKind.Utc);
            }
        }
        catch
        {
            result = default(System.DateTime);
        }

        return result;
    }

    internal void SetString(string key, string value)
    {
        // Follows the same in-place-or-replace rule as SetBoolean, applied to PdfString.
        PdfString primitive = this[key] as PdfString;

        if (primitive != null)
        {
            primitive.Value = value;
            MarkChanged();
            return;
        }

        this[key] = new PdfString(value);
    }

    internal static void SetName(PdfDictionary dictionary, string key, string value)
    {
        // This static form updates an existing PdfName in place or stores a new one, and marks the
        // given dictionary changed.
        PdfName name = dictionary[key] as PdfName;

        if (name != null)
        {
            name.Value = value;
            dictionary.MarkChanged();
            return;
        }

        dictionary[key] = new PdfName(value);
    }

    internal void SetName(string key, string value)
    {
        PdfName name = this[key] as PdfName;

        if (name != null)
        {
            name.Value = value;
            MarkChanged();
            return;
        }

        this[key] = new PdfName(value);
    }

    internal void SetName(string key, string value, bool processSpecialCharacters)
    {
        PdfName name = this[key] as PdfName;

        // The value passes through three Replace calls before it is stored. A null value throws
        // NullReferenceException at the first Replace.
        string text = value.Replace(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17)).Replace(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17)).Replace(LanvoDex.Actions.PdfNamedAction.b("", 17), LanvoDex.Actions.PdfNamedAction.b("", 17));

        if (name != null)
        {
            name.Value = text;
            MarkChanged();
            return;
        }

        this[key] = new PdfName(text);
    }

    /// <summary>
    /// The value is computed lazily. When the own flag is false, the direct children are asked and
    /// the result is cached in m_changed. Once a child reports a change, the dictionary stays
    /// changed until the setter or FreezeChanges clears it.
    /// </summary>
    public bool Changed2
    {
        get
        {
            if (!m_changed)
            {
                m_changed = ChildrenChanged();
            }

            return m_changed;
        }

        set
        {
            m_changed = value;
        }
    }

    bool IModifiable.GetStatus()
    {
        return Changed2;
    }

    /// <summary>
    /// Only direct values that implement IModifiable are checked. A nested dictionary answers
    /// through its own Changed2, so the check recurses. The scan stops at the first changed child.
    /// </summary>
    private bool ChildrenChanged()
    {
        bool changed = false;

        foreach (IPdfPrimitive primitive in Values)
        {
            IModifiable changeable = primitive as IModifiable;

            if (changeable != null && changeable.GetStatus())
            {
                changed = true;
                break;
            }
        }

        return changed;
    }

    public void FreezeChanges(object freezer)
    {
        // Only a PdfStream or PdfDictionary freezer clears the flag; any other object is ignored.
        // Children keep their flags, so the next Changed2 read can turn true again.
        if (freezer is PdfStream || freezer is PdfDictionary)
        {
            m_changed = false;
        }
    }

    internal void MarkChanged()
    {
        // This only sets the flag; it neither raises events nor touches m_isModified.
        m_changed = true;
    }

    private const string Prefix = "<<";
    private const string Suffix = ">>";
    /// <summary>
    /// This is the backing store for all entries, keyed by PdfName equality.
    /// </summary>
    private System.Collections.Generic.Dictionary<PdfName, IPdfPrimitive> m_items;

    /// <summary>
    /// This is kept separate from m_changed: m_isModified steers security in WriteTo, while
    /// m_changed feeds Changed2.
    /// </summary>
    private bool m_isModified;

    private bool m_isReadOnly;

    private bool m_changed;

    private LanvoDex.IO.PrimitiveStatus m_status;

    private bool m_locked;

    private int m_priority;
}
