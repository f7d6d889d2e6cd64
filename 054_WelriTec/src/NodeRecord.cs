/*
 * Holds one XML node's type, name, value, xml:space and xml:lang state, plus a list of NamePart
 * entries keyed by scope. Initialize resets a record so it can be reused, and GetOrAddEntry,
 * CopyEntriesFrom and RemoveByName then maintain the entries.
 */
using System;
using System.Xml;

internal class NodeRecord {
 internal XmlNodeType NodeType;
 internal string Value;
 internal XmlSpace Space;
 internal string Lang;
 internal bool IsDefault;
 internal string Name;
 internal NodeOwner Owner;
 internal HeadingLevel Context;
 internal bool IsDirty;
 private ObjectList entries = new ObjectList(10);
 public void Initialize(string name, XmlNodeType type, string value) {
  Value = value;
  Name = name;
  NodeType = type;
  Space = XmlSpace.None;
  Lang = null;
  IsDefault = true;
  // Only the count is reset here; the entries are refilled later by GetOrAddEntry.
  entries.Count = 0;
  Owner = null;
 }

 /// <summary>
 /// Returns null when an entry with this scope already exists, so the first entry wins: adding "a"
 /// and then "A" with ignoreCase true returns null the second time.
 /// </summary>
 public NamePart GetOrAddEntry(string scope, string value, char separator, bool ignoreCase) {
  for (int index = 0, count = entries.Count; index < count; index++) {
   NamePart part = (NamePart)entries[index];
   if (string.Equals(part.Scope, scope, (ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))) {
    return null;
   }
  }
  {
   // When ReadNext gives no object, a new NamePart is stored at the last index.
   NamePart added = (NamePart)entries.ReadNext();
   if (added == null) {
    added = new NamePart();
    entries[entries.Count - 1] = added;
   }
   added.Assign(scope, value, separator);
   return added;
  }
 }

 /// <summary>
 /// Removes only the first case-insensitive match.
 /// </summary>
 public void RemoveByName(string name) {
  for (int index = 0, count = entries.Count; index < count; index++) {
   NamePart part = (NamePart)entries[index];
   if (string.Equals(part.Scope, name, StringComparison.OrdinalIgnoreCase)) {
    entries.RemoveAt(index);
    break;
   }
  }
 }

 public void CopyEntriesFrom(NodeRecord other) {
  for (int index = 0, count = other.entries.Count; index < count; index++) {
   NamePart source = (NamePart)other.entries[index];
   // Matching here is case-sensitive, and Source is copied only onto newly added entries.
   NamePart target = GetOrAddEntry(source.Scope, source.Value, source.Separator, false);
   if (target != null) {
    target.Source = source.Source;
   }
  }
 }

 public int ItemCount() {
  return entries.Count;
 }

 public int IndexOfName(string name) {
  for (int index = 0, count = entries.Count; index < count; index++) {
   NamePart part = (NamePart)entries[index];
   if (string.Equals(part.Scope, name, StringComparison.OrdinalIgnoreCase)) {
    return index;
   }
  }
  return -1;
 }

 public NamePart GetAt(int index) {
  // An out-of-range index yields null instead of throwing.
  if (index >= 0 && index < entries.Count) {
   return (NamePart)entries[index];
  }
  return null;
 }

 public NodeRecord() {
 }
}
