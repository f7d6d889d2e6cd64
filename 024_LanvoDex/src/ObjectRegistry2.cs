/*
 * Keeps an ordered list of PDF objects, each optionally paired with a PdfReference key, plus a
 * dictionary from each key to its list position for direct lookup by key. Objects enter through
 * Add, which stores them without a key, or AddWithKey; TryAdd can later attach a key to an object
 * already in the list, updating both structures together. Lookups by object scan the list, while
 * lookups by key go through the dictionary. Positions stay valid because nothing removes single
 * entries; only Dispose clears both collections. currentIndex records the position touched by the
 * last Add, IndexOfKey or TryAdd.
 */
using System;
using System.Collections.Generic;

internal class ObjectRegistry2 : IDisposable
{
    /// <summary>
    /// List order defines the positions returned by IndexOf, IndexOfKey and FindIndex, and those
    /// positions stay stable because entries are only appended or cleared all at once.
    /// </summary>
    private List<RegistryEntry> entries = new List<RegistryEntry>();
    /// <summary>
    /// Maps each key to the position in entries of the entry holding it; a key added twice points
    /// at the newer entry.
    /// </summary>
    private Dictionary<PdfReference, int> keyIndices = new Dictionary<PdfReference, int>();
    private int currentIndex;

    internal ObjectRegistry2()
    {
    }

    internal RegistryEntry this[int index]
    {
        get
        {
            // Bounds are checked here so that an out-of-range index raises the shared message
            // rather than the List indexer's own exception.
            if ((index < 0) || (index >= this.entries.Count))
            {
                throw new ArgumentOutOfRangeException(FormatMessages.InvalidFormat);
            }
            return this.entries[index];
        }
    }

    internal int Count
    {
        get
        {
            return this.entries.Count;
        }
    }

    internal void Add(PdfObject obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        // A brush provider is stored as the object its GetBrush returns, so later lookups by
        // object match that stored value, not the provider passed in.
        if (obj is IBrushProvider)
        {
            obj = (obj as IBrushProvider).GetBrush();
        }
        this.entries.Add(new RegistryEntry(obj));
        this.currentIndex = this.entries.Count - 1;
        // The Referenced status goes on the object actually stored, which may be the brush rather
        // than the argument.
        obj.SetStatus(LanvoDex.IO.PrimitiveStatus.Referenced);
    }

    internal void AddWithKey(PdfObject obj, PdfReference key)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        if (key == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        if (obj is IBrushProvider)
        {
            obj = (obj as IBrushProvider).GetBrush();
        }
        RegistryEntry item = new RegistryEntry(obj, key);
        this.entries.Add(item);
        // Any earlier mapping for the same key is overwritten; the older entry stays in the list
        // but can no longer be reached by key.
        this.keyIndices[key] = this.entries.Count - 1;
    }

    internal bool Contains(PdfObject obj)
    {
        return this.FindIndex(obj) >= 0;
    }

    internal bool ContainsKey(PdfReference key)
    {
        return this.FindKeyIndex(key) >= 0;
    }

    internal PdfReference GetKey(int index)
    {
        // There is no explicit bounds check here, so an invalid index throws from the List indexer
        // itself.
        RegistryEntry entry = this.entries[index];
        return entry.Key;
    }

    /// <summary>
    /// notFound separates an absent object from a found entry that has no key, since both cases can
    /// return null.
    /// </summary>
    internal PdfReference GetKey(PdfObject obj, out bool notFound)
    {
        int num = this.FindIndex(obj);
        if (num >= 0)
        {
            notFound = false;
            RegistryEntry entry = this.entries[num];
            return entry.Key;
        }
        notFound = true;
        return null;
    }

    internal PdfObject GetObject(int index)
    {
        return this.entries[index].Value;
    }

    internal int IndexOfKey(PdfReference key)
    {
        // The reset makes a missing key leave currentIndex at -1 instead of at the previous
        // position.
        this.currentIndex = -1;
        if (this.keyIndices.ContainsKey(key))
        {
            this.currentIndex = this.keyIndices[key];
        }
        return this.currentIndex;
    }

    /// <summary>
    /// Returns true only when obj is listed without a key, and that key is then attached. For
    /// example, an object added with Add at position 2 gets the key, the dictionary maps the key to
    /// 2, and the call returns true; a second call finds the key already set and returns false,
    /// with found still true.
    /// </summary>
    internal bool TryAdd(PdfObject obj, PdfReference key, out bool found)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        if (key == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        bool result = true;
        found = true;
        this.currentIndex = this.FindIndex(obj);
        if ((this.currentIndex < 0) || (this.currentIndex >= this.entries.Count))
        {
            found = false;
            return false;
        }
        RegistryEntry entry = this.entries[this.currentIndex];
        // An existing key is never replaced, because SetKey would throw on an entry that already
        // has one.
        if (entry.Key == null)
        {
            entry.SetKey(key);
            // The dictionary is updated together with the entry so that IndexOfKey and ContainsKey
            // see the new key.
            this.keyIndices[key] = this.currentIndex;
        }
        else
        {
            result = false;
        }
        return result;
    }

    internal int IndexOf(PdfObject obj)
    {
        return this.FindIndex(obj);
    }

    internal void SetObjectAt(int index, PdfObject obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        if ((index < 0) || (index >= this.Count))
        {
            throw new ArgumentOutOfRangeException(FormatMessages.InvalidFormat);
        }
        RegistryEntry entry = this.entries[index];
        // The value is replaced in place, so the entry's key and position are unchanged and
        // keyIndices needs no update.
        entry.SetValue(obj);
    }

    internal void ReplaceObject(PdfObject oldObject, PdfObject newObject)
    {
        if (oldObject == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        if (newObject == null)
        {
            throw new ArgumentNullException(FormatMessages.InvalidFormat);
        }
        int index = this.IndexOf(oldObject);
        if (index < 0)
        {
            throw new ArgumentException(FormatMessages.InvalidFormat, FormatMessages.InvalidFormat);
        }
        this.SetObjectAt(index, newObject);
    }

    /// <summary>
    /// The search runs from the end, so when an object appears more than once the most recently
    /// added position is returned. The cost is linear in Count, and -1 means no entry holds obj.
    /// </summary>
    private int FindIndex(PdfObject obj)
    {
        int num = -1;
        for (int i = this.Count - 1; i >= 0; i--)
        {
            RegistryEntry item = this.entries[i];
            if (item.Value != obj)
            {
                continue;
            }
            num = i;
            break;
        }
        return num;
    }

    private int FindKeyIndex(PdfReference key)
    {
        int num = -1;
        if (this.keyIndices.ContainsKey(key))
        {
            num = this.keyIndices[key];
        }
        return num;
    }

    public void Dispose()
    {
        this.keyIndices.Clear();
        this.entries.Clear();
    }

    internal class RegistryEntry
    {
        /// <summary>
        /// This is set by the one-argument constructor or by MarkKeyless, and SetKey does not clear
        /// it, so an entry keyed later through TryAdd still reads as keyless here.
        /// </summary>
        private bool keyless;
        private PdfObject value;
        private PdfReference key;

        /// <summary>
        /// True when the entry is keyless, or when its value is an IFlagHolder whose GetFlag
        /// returns true.
        /// </summary>
        internal bool IsEmbedded
        {
            get
            {
                bool flag = keyless;
                IFlagHolder holder = Value as IFlagHolder;
                if (holder != null)
                    flag |= holder.GetFlag();
                return flag;
            }
        }

        internal PdfReference Key
        {
            get
            {
                return key;
            }
        }

        internal PdfObject Value
        {
            get
            {
                return value;
            }
        }

        internal void SetValue(PdfObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(FormatMessages.InvalidFormat);
            }
            value = obj;
        }

        internal RegistryEntry(PdfObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(FormatMessages.InvalidFormat);
            }
            value = obj;
            keyless = true;
        }

        internal RegistryEntry(PdfObject obj, PdfReference reference)
        {
            if ((obj == null) || (reference == null))
            {
                throw new ArgumentNullException(FormatMessages.InvalidFormat);
            }
            value = obj;
            key = reference;
        }

        public void MarkKeyless()
        {
            keyless = true;
        }

        internal void SetKey(PdfReference reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException(FormatMessages.InvalidFormat);
            }
            if (this.key != null)
            {
                throw new ArgumentException(FormatMessages.InvalidFormat, FormatMessages.InvalidFormat);
            }
            this.key = reference;
        }

        public override string ToString()
        {
            string text = string.Empty;
            if (this.key != null)
            {
                // A keyed entry renders as the key text in parentheses followed by the value's
                // type name; a keyless entry renders as the type name alone.
                text += @" (" + this.key.ToString() + @") ";
            }
            return text + this.Value.GetType().Name;
        }

        /// <summary>
        /// A null entry yields false even when other is also null.
        /// </summary>
        public static bool AreEqual(RegistryEntry entry, object other)
        {
            bool result = false;
            if (entry != null)
            {
                result = entry.Equals(other);
            }
            return result;
        }

        public static bool AreNotEqual(RegistryEntry entry, object other)
        {
            return !AreEqual(entry, other);
        }

        public override bool Equals(object obj)
        {
            bool result = false;
            // A PdfObject argument is compared with Value, and a RegistryEntry argument is
            // compared by its Value. Keys are ignored, so two entries with different keys but the
            // same value are equal.
            switch (obj)
            {
                case null:
                    result = false;
                    break;
                default:
                    {
                        PdfObject other = obj as PdfObject;
                        RegistryEntry entry = obj as RegistryEntry;
                        result = (other != null) ? this.Value == other : (entry != null && entry.Value == this.Value);
                        break;
                    }
            }
            return result;
        }
    }
}
