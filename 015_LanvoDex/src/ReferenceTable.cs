/*
 * Keeps an ordered list of entries, each pairing a stored object with an optional
 * IndirectReference name, and answers lookups in either direction. Objects come in through
 * AddObject (unnamed, marked modified, status set to Referenced) or AddEntry (already named), and
 * a later TryAddEntry can give a name to an unnamed entry. Every lookup scans from the end of the
 * list, so when an object or name occurs more than once the newest entry wins. The currentIndex
 * field records the index of the most recent add or search.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class ReferenceTable
{
    /// <summary>
    /// Set by AddObject to the new entry's index, and by IndexOfName and TryAddEntry to their
    /// search result, which is -1 when nothing matched.
    /// </summary>
    private int currentIndex;

    /// <summary>
    /// Checks the index against entries.Count before reading, so a bad index gets this class's own
    /// ArgumentOutOfRangeException rather than the list's.
    /// </summary>
    internal ReferenceTable.ReferenceEntry this[int index]
    {
        get
        {
            int key = 13;
            if (index < 0 || index >= entries.Count)
            {
                throw new System.ArgumentOutOfRangeException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
            }
            return entries[index];
        }
    }

    internal int GetCount()
    {
        return entries.Count;
    }

    private System.Collections.Generic.List<ReferenceTable.ReferenceEntry> entries = new System.Collections.Generic.List<ReferenceTable.ReferenceEntry>();

    internal ReferenceTable()
    {
    }

    /// <summary>
    /// Adds the object as a new entry with no name, without checking for duplicates, so adding the
    /// same object twice leaves two entries.
    /// </summary>
    internal void AddObject(IFlagHolder obj)
    {
        int key = 13;
        if (obj == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        // An IFlagProvider is replaced by the object its Flag() returns, so the entry, and the
        // Referenced status set below, apply to that object and not to the provider.
        if (obj is IFlagProvider)
        {
            obj = (obj as IFlagProvider).Flag();
        }
        entries.Add(new ReferenceTable.ReferenceEntry(obj));
        // After an add, the new entry is always the last one in the list.
        currentIndex = entries.Count - 1;
        obj.SetStatus(PrimitiveStatus.Referenced);
    }

    /// <summary>
    /// Unlike AddObject, the entry is created with its name already set, its modified flag stays
    /// false, and the object's status is left unchanged.
    /// </summary>
    internal void AddEntry(IFlagHolder obj, IndirectReference reference)
    {
        ReferenceTable.ReferenceEntry entry;
        int key = 18;
        if (obj == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        if (reference == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        if (obj is IFlagProvider)
        {
            obj = (obj as IFlagProvider).Flag();
        }
        entry = new ReferenceTable.ReferenceEntry(obj, reference);
        entries.Add(entry);
    }

    internal bool Contains(IFlagHolder obj)
    {
        bool result = LastIndexOfObject(obj) >= 0;
        return result;
    }

    internal bool ContainsName(IndirectReference reference)
    {
        int index = LastIndexOfName(reference);
        return index >= 0;
    }

    /// <summary>
    /// No range check here, so a bad index fails inside List&lt;T&gt;.
    /// </summary>
    internal IndirectReference GetNameAt(int index)
    {
        ReferenceTable.ReferenceEntry entry = entries[index];
        return entry.GetName();
    }

    /// <summary>
    /// isNew is true only when no entry holds obj, and the result is then null. A found entry that
    /// has not been named yet also returns null, but with isNew false.
    /// </summary>
    internal IndirectReference FindName(IFlagHolder obj, out bool isNew)
    {
        IndirectReference result;
        int index = LastIndexOfObject(obj);
        if (index >= 0)
        {
            isNew = false;
            ReferenceTable.ReferenceEntry entry = entries[index];
            result = entry.GetName();
        }
        else
        {
            isNew = true;
            result = null;
        }
        return result;
    }

    internal IFlagHolder GetObjectAt(int index)
    {
        return entries[index].GetObject();
    }

    /// <summary>
    /// Matches names with == from the last entry backwards and, unlike ContainsName, also stores
    /// the result in currentIndex.
    /// </summary>
    internal int IndexOfName(IndirectReference reference)
    {
        currentIndex = -1;
        for (int i = entries.Count - 1; i >= 0; i--)
        {
            ReferenceTable.ReferenceEntry entry = entries[i];
            if (entry.GetName() == reference)
            {
                currentIndex = i;
                break;
            }
        }
        return currentIndex;
    }

    /// <summary>
    /// Names an entry that was added without a name. found reports whether obj is in the table. The
    /// result is true only when the last entry holding obj had no name and now has this reference.
    /// If that entry already has a name, the name is kept and the method returns false with found
    /// true.
    /// </summary>
    internal bool TryAddEntry(IFlagHolder obj, IndirectReference reference, out bool found)
    {
        bool result;
        ReferenceTable.ReferenceEntry entry;
        int key = 10;
        if (obj == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        if (reference == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        result = true;
        found = true;
        // obj is searched for as given, without the IFlagProvider unwrapping that the add methods
        // apply.
        currentIndex = LastIndexOfObject(obj);
        if (currentIndex < 0 || currentIndex >= entries.Count)
        {
            result = false;
            found = false;
            return result;
        }
        entry = entries[currentIndex];
        if (entry.GetName() == null)
        {
            entry.SetName(reference);
        }
        else
        {
            result = false;
        }
        return result;
    }

    internal int IndexOfObject(IFlagHolder obj)
    {
        return LastIndexOfObject(obj);
    }

    /// <summary>
    /// Swaps only the stored object. The entry's name and modified flag stay as they were, so the
    /// new object takes over the old one's name.
    /// </summary>
    internal void SetObjectAt(int index, IFlagHolder obj)
    {
        ReferenceTable.ReferenceEntry entry;
        int key = 12;
        if (obj == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        if (index < 0 || index >= GetCount())
        {
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        entry = entries[index];
        entry.SetObject(obj);
    }

    /// <summary>
    /// Finds the last entry holding oldObject. For example, with entries [A, B, A] the entry at
    /// index 2 is changed and index 0 still holds A. Throws if oldObject is absent.
    /// </summary>
    internal void ReplaceObject(IFlagHolder oldObject, IFlagHolder newObject)
    {
        int index;
        int key = 18;
        if (oldObject == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        if (newObject == null)
        {
            throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        index = IndexOfObject(oldObject);
        if (index < 0)
        {
            throw new System.ArgumentException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key), PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
        }
        SetObjectAt(index, newObject);
    }

    /// <summary>
    /// Compares with ==, scanning backwards, so the highest matching index is returned, or -1 for
    /// an empty table or no match.
    /// </summary>
    private int LastIndexOfObject(IFlagHolder obj)
    {
        int result = -1;
        for (int i = GetCount() - 1; i >= 0; i--)
        {
            ReferenceTable.ReferenceEntry entry = entries[i];
            if (entry.GetObject() == obj)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    private int LastIndexOfName(IndirectReference reference)
    {
        int result = -1;
        for (int i = GetCount() - 1; i >= 0; i--)
        {
            ReferenceTable.ReferenceEntry entry = entries[i];
            if (entry.GetName() == reference)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// One table slot. Its object can be replaced, but its name can be set only once and never
    /// cleared.
    /// </summary>
    internal class ReferenceEntry
    {
        /// <summary>
        /// True for entries made with the one-argument constructor or after MarkModified, and never
        /// reset within this class.
        /// </summary>
        private bool modified;
        private IFlagHolder obj;
        private IndirectReference name;

        /// <summary>
        /// Also reports true when the object is a PdfDictionary2 whose Changed2 is set, even if the
        /// entry's own flag is false.
        /// </summary>
        internal bool IsModified()
        {
            bool result = modified;
            PdfDictionary2 dictionary = GetObject() as PdfDictionary2;
            if (dictionary != null)
            {
                result |= dictionary.Changed2;
            }
            return result;
        }

        internal IndirectReference GetName()
        {
            return name;
        }

        internal IFlagHolder GetObject()
        {
            return obj;
        }

        internal void SetObject(IFlagHolder value)
        {
            int key = 13;
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
            }
            obj = value;
        }

        /// <summary>
        /// Entries made without a name start as modified.
        /// </summary>
        internal ReferenceEntry(IFlagHolder obj)
        {
            int key = 1;
            if (obj == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
            }
            this.obj = obj;
            modified = true;
        }

        internal ReferenceEntry(IFlagHolder obj, IndirectReference name)
        {
            int key = 4;
            if (obj == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
            }
            if (name == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
            }
            this.obj = obj;
            this.name = name;
        }

        public void MarkModified()
        {
            modified = true;
        }

        /// <summary>
        /// Throws if a name is already present, which is why TryAddEntry calls this only after
        /// checking that GetName() is null.
        /// </summary>
        internal void SetName(IndirectReference value)
        {
            int key = 17;
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
            }
            if (name != null)
            {
                throw new System.ArgumentException(PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key), PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key));
            }
            name = value;
        }

        /// <summary>
        /// Gives an empty name part for unnamed entries, then a fixed separator, then the stored
        /// object's runtime type name.
        /// </summary>
        public override string ToString()
        {
            string result;
            int key = 16;
            string nameText;
            if (name != null)
            {
                nameText = name.ToString();
            }
            else
            {
                nameText = string.Empty;
            }
            result = string.Concat(nameText, PdfNamedAction.DecryptString("qyOo\u00ac\u00aa\u00aa", key), GetObject().GetType().Name);
            return result;
        }

        /// <summary>
        /// Returns false whenever left is null, even when right is also null.
        /// </summary>
        public static bool AreEqual(ReferenceTable.ReferenceEntry left, object right)
        {
            bool result = false;
            if ((object)left != null)
            {
                result = left.Equals(right);
            }
            return result;
        }

        public static bool AreNotEqual(ReferenceTable.ReferenceEntry left, object right)
        {
            return !AreEqual(left, right);
        }

        /// <summary>
        /// Compares stored objects with ==, whether other is a bare IFlagHolder or another entry.
        /// Any other type, or null, gives false.
        /// </summary>
        public override bool Equals(object other)
        {
            bool result = false;
            if (other == null)
            {
                return result;
            }
            IFlagHolder holder = other as IFlagHolder;
            ReferenceTable.ReferenceEntry entry = other as ReferenceTable.ReferenceEntry;
            if (holder != null)
            {
                result = GetObject() == holder;
            }
            else if ((object)entry != null)
            {
                result = entry.GetObject() == GetObject();
            }
            return result;
        }
    }
}
