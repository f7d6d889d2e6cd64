internal partial class ValueList : StyleSource, System.Collections.Generic.IEnumerable<StyleSource> {
    /// <summary>
    /// Wraps each source with its position at the time it is added, so the first one added gets 0
    /// and the second gets 1.
    /// </summary>
    public void Add(StyleSource source) {
        this.items.Add(new IndexedStyleSource(source, this.items.Count));
    }
 
    public int Count() {
        return this.items.Count;
    }
 
    /// <summary>
    /// Joins every item's location in insertion order with no separator, so items at a and b give
    /// ab.
    /// </summary>
    public override string Location() {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        foreach (StyleSource item in this.items)
            stringBuilder.Append(item.Location());
        return stringBuilder.ToString();
    }
 
    /// <summary>
    /// Always reports Custom, whatever the kinds of the items held.
    /// </summary>
    public override StyleSource.SourceType Kind() {
        return StyleSource.SourceType.Custom;
    }
 
    public System.Collections.Generic.IEnumerator<StyleSource> GetEnumerator() {
        return this.items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return this.GetEnumerator();
    }
}
