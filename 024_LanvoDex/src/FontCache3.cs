/// <summary>
/// Partitions items into groups in which every member is linked to the group's first item, and
/// keeps two font-keyed maps, one for sizes and one for byte data. Each group is a dictionary that
/// maps an item to itself. GetOrAdd, Contains, GetCount and Remove all find a group through
/// FindGroup, which tests an item against each group's first value with IsLinkedTo. Groups are
/// created on demand and dropped once they become empty. ClearAll empties only the groups, while
/// ClearCaches(true) also empties the font maps.
/// </summary>
internal class FontCache3 {
    /// <summary>
    /// Keys and values in each dictionary are the same objects; only the values are read back,
    /// through GetFirstItem.
    /// </summary>
    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<object, object>> groups;
    private System.Collections.Generic.Dictionary<System.Drawing.Font, int> fontSizes;
    private System.Collections.Generic.Dictionary<System.Drawing.Font, byte[]> fontData;
    internal FontCache3() {
        this.groups = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<object, object>>();
        this.fontData = new System.Collections.Generic.Dictionary<System.Drawing.Font, byte[]>();
    }
    private System.Collections.Generic.Dictionary<object, object> GetGroup(int index) {
        return this.groups[index];
    }
    /// <summary>
    /// Created lazily on first request, unlike the data map built in the constructor, so
    /// ClearCaches has to check it for null before clearing.
    /// </summary>
    internal System.Collections.Generic.Dictionary<System.Drawing.Font, int> FontSizeMap() {
        if (this.fontSizes == null) {
            this.fontSizes = new System.Collections.Generic.Dictionary<System.Drawing.Font, int>();
        }
        return this.fontSizes;
    }
    internal System.Collections.Generic.Dictionary<System.Drawing.Font, byte[]> FontDataMap() {
        return this.fontData;
    }
    /// <summary>
    /// Returns the first item of the group the argument links to. It returns null when no group
    /// matched and a fresh group was started with this item as its only member. Adding an item that
    /// is already present leaves the group unchanged.
    /// </summary>
    public ILinkedItem GetOrAdd(ILinkedItem item) {
        ILinkedItem result = null;
        System.Collections.Generic.Dictionary<object, object> dictionary = this.FindGroup(item);
        if (dictionary == null) {
            dictionary = this.CreateGroup();
        }
        else if (dictionary.Count > 0) {
            result = this.GetFirstItem(dictionary);
        }
        if (!dictionary.ContainsKey(item)) {
            dictionary.Add(item, item);
        }
        return result;
    }
    public bool Contains(ILinkedItem item) {
        return item != null && this.FindGroup(item) != null;
    }
    public int GetCount(ILinkedItem item) {
        int result = 0;
        if (item != null) {
            System.Collections.Generic.Dictionary<object, object> dictionary = this.FindGroup(item);
            if (dictionary != null) {
                result = dictionary.Count;
            }
        }
        return result;
    }
    public void Remove(ILinkedItem item) {
        System.Collections.Generic.Dictionary<object, object> dictionary;
        // The item is removed by its own key, so a linked but different item removes no other
        // member; a group left empty is dropped at once.
        if (item != null && (dictionary = this.FindGroup(item)) != null) {
            dictionary.Remove(item);
            if (dictionary.Count == 0) {
                this.RemoveGroup(dictionary);
            }
        }
    }
    public void ClearAll() {
        this.ClearCaches(false);
    }
    public void ClearCaches(bool clearFontMaps) {
        if (this.groups != null) {
            int num = 0;
            int count = this.groups.Count;
            while (num < count) {
                System.Collections.Generic.Dictionary<object, object> dictionary = this.groups[num];
                dictionary.Clear();
                num++;
            }
            this.groups.Clear();
        }
        // Font maps survive unless the flag is set, which is how ClearAll keeps them while
        // discarding every group.
        if (clearFontMaps) {
            if (this.fontSizes != null) {
                this.fontSizes.Clear();
            }
            if (this.fontData != null) {
                this.fontData.Clear();
            }
        }
    }
    private System.Collections.Generic.Dictionary<object, object> CreateGroup() {
        System.Collections.Generic.Dictionary<object, object> dictionary = new System.Collections.Generic.Dictionary<object, object>();
        this.groups.Add(dictionary);
        return dictionary;
    }
    /// <summary>
    /// Empty groups met during the scan are removed from the list. Matching compares the argument
    /// only against each group's first item, so membership depends on how IsLinkedTo relates an
    /// item to that representative.
    /// </summary>
    private System.Collections.Generic.Dictionary<object, object> FindGroup(ILinkedItem item) {
        if (item == null) {
            return null;
        }
        int num = 0;
        while (num < this.groups.Count) {
            System.Collections.Generic.Dictionary<object, object> dictionary = this.groups[num];
            if (dictionary.Count <= 0) {
                this.RemoveGroup(dictionary);
            }
            else {
                ILinkedItem first = this.GetFirstItem(dictionary);
                if (first != null && item.IsLinkedTo(first)) {
                    return dictionary;
                }
            }
            num++;
        }
        return null;
    }
    private void RemoveGroup(System.Collections.Generic.Dictionary<object, object> group) {
        if (group != null) {
            this.groups.Remove(group);
        }
    }
    /// <summary>
    /// Takes whatever value the enumerator yields first and stops, returning null for an empty
    /// group; the cast holds because values are only ever items added by GetOrAdd.
    /// </summary>
    private ILinkedItem GetFirstItem(System.Collections.Generic.Dictionary<object, object> group) {
        ILinkedItem result = null;
        using (System.Collections.Generic.Dictionary<object, object>.ValueCollection.Enumerator enumerator = group.Values.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                object current = enumerator.Current;
                result = (ILinkedItem)current;
                break;
            }
        }
        return result;
    }
}
