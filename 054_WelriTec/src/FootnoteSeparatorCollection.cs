/*
 * Keeps at most one footnote separator for each separator type in a Hashtable, and can make a copy
 * in which every separator is cloned and bound to another document.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class FootnoteSeparatorCollection : IEnumerable
{
  /// <summary>
  /// Returns null when no separator is stored for the type, because the Hashtable indexer yields
  /// null for a missing key.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal FootnoteSeparator2 GetSeparator(WelriTec.FootnoteSeparatorType type) {
    return (FootnoteSeparator2)this.separators[type];
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal void SetSeparator(WelriTec.FootnoteSeparatorType type, FootnoteSeparator2 value) {
    this.separators[type] = value;
  }

  private Hashtable separators = new Hashtable();

  internal FootnoteSeparatorCollection CloneForDocument(WelriTec.Document document) {
    FootnoteSeparatorCollection clone;
    FootnoteSeparator2 source;
    FootnoteSeparator2 copy;
    // MemberwiseClone alone would leave both collections sharing one table, so the clone gets a
    // new table filled with a clone of each entry, and each clone is handed the target document
    // through ams.
    clone = (FootnoteSeparatorCollection)this.MemberwiseClone();
    clone.separators = new Hashtable();
    foreach (DictionaryEntry entry in this.separators) {
      source = (FootnoteSeparator2)entry.Value;
      copy = (FootnoteSeparator2)source.Clone();
      copy.ams(document);
      clone.separators.Add(entry.Key, copy);
    }
    return clone;
  }

  [System.Runtime.CompilerServices.SpecialName]
  internal int Count() {
    return this.separators.Count;
  }

  public IEnumerator GetEnumerator() {
    return this.separators.Values.GetEnumerator();
  }
}
