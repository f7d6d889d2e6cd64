/// <summary>
/// Shortens names longer than 10 characters to 10 and makes repeated shortened names distinct with
/// a numbered suffix. Names of 10 characters or fewer come back unchanged and are not recorded.
/// Seen prefixes stay sorted without regard to case, so BinarySearch can find them.
/// </summary>
internal class NameDeduplicator {
 private System.Collections.ArrayList entries = new System.Collections.ArrayList();
 public NameDeduplicator() {
 }
 private string FormatSuffix(int count) {
	return string.Format(Spire.DataExport.CollectionEditors.HyperlinksCollectionEditor.b("", 18), (object) count);
 }
 public string MakeUnique(string name) {
	if (name.Length <= 10)
	{
		return name;
	}
	name = name.Remove(10, name.Length - 10);
	NameEntry entry = new NameEntry(name);
	int index = entries.BinarySearch((object) entry, (System.Collections.IComparer) new NameComparer());
	if (index >= 0)
	{
		entry = (NameEntry) entries[index];
		entry.Count++;
		string suffix = FormatSuffix(entry.Count);
		System.Text.StringBuilder builder = new System.Text.StringBuilder(name);
		// Removes suffix.Length characters ending one before the last, then appends the suffix,
		// which keeps the length at 10. With a 2-character suffix, ABCDEFGHIJ loses HI and becomes
		// ABCDEFGJ plus the suffix.
		builder.Remove(builder.Length - suffix.Length - 1, suffix.Length);
		builder.Append(suffix);
		return builder.ToString();
	}
	// ~index is the insertion point that keeps the list sorted; the first occurrence of a name
	// gets no suffix.
	entries.Insert(~index, (object) entry);
	return name;
 }
 private class NameEntry {
	 public int Count;
	 public string Name = string.Empty;
	 public NameEntry(string name) {
		 Name = name;
	}
 }
 private class NameComparer : System.Collections.IComparer {
	 int System.Collections.IComparer.Compare(object x, object y) {
		return string.Compare((x as NameEntry).Name, (y as NameEntry).Name, true);
	}
	 public NameComparer() {
	}
 }
}
