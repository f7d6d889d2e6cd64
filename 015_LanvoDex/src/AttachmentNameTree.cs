/*
 * Keeps a name-tree dictionary for attachments and walks it for lookups and merges. LookupValue
 * descends through "Kids" nodes using FindKid and IsInLimits, which test each child's inclusive
 * "Limits" bounds. In the matching leaf, SearchNames binary-searches a flat key/value array.
 * CopyFrom gathers another tree's leaf items with a depth-first walk that uses an explicit stack,
 * then appends them in order under this tree's root. SetAttachments records the collection and
 * stores it indirectly in the shared dictionary, which Content returns as the object's content.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Attachments;

internal class AttachmentNameTree : IProvider2 {
/// <summary>
/// Stays null until SetAttachments is called, so GetAttachments can return null.
/// </summary>
private PdfAttachmentCollection attachments;
/// <summary>
/// SetAttachments and AppendEntries write into this dictionary, the lookups and CollectEntries read
/// it, and Content returns it.
/// </summary>
private PdfObjectDictionary dictionary = new PdfObjectDictionary();
public AttachmentNameTree() {
}
public AttachmentNameTree(PdfObjectDictionary dictionary) {
if (dictionary == null) {
throw new ArgumentNullException(nameof(dictionary));
}
this.dictionary = dictionary;
}
public PdfAttachmentCollection GetAttachments() {
return attachments;
}
public void SetAttachments(PdfAttachmentCollection value) {
if (value == null) {
throw new ArgumentNullException(nameof(value));
}
// The reference comparison skips rewriting the "Attachments" entry when the same collection is set
// again.
if ((object)attachments == (object)value) {
return;
}
attachments = value;
dictionary.PutEntry("Attachments", new IndirectObjectEntry(attachments));
}
internal PdfObjectDictionary GetNameDictionary() {
// The as cast yields null when the unwrapped "Action" entry is missing or is not a dictionary.
return PdfCrossTable.UnwrapReference(dictionary.izy("Action")) as PdfObjectDictionary;
}
/// <summary>
/// Returns null when a level has no child whose limits contain the name, or when a node has neither
/// "Kids" nor "D". Otherwise it returns the value that SearchNames finds in the first "D" node
/// reached.
/// </summary>
internal IEnabledState LookupValue(PdfObjectDictionary node, PdfString name) {
bool found = false;
PdfObjectDictionary current = node;
IEnabledState result = null;
while (!found) {
if (current == null) {
break;
}
if (current.ContainsName("Kids")) {
current = FindKid(current, name);
} else if (current.ContainsName("D")) {
result = SearchNames(current, name);
found = true;
} else {
break;
}
}
return result;
}
private IEnabledState SearchNames(PdfObjectDictionary node, PdfString name) {
PdfArray2 names = PdfCrossTable.UnwrapReference(node.izy("Kids")) as PdfArray2;
// Items alternate key and value, so a 6-item array gives 3 pairs, numbered 0 to 2. An odd trailing
// item is dropped by the integer division.
int pairCount = names.ItemCount() / 2;
int low = 0;
int high = pairCount - 1;
int middle = 0;
bool found = false;
// The binary search assumes the keys are sorted ascending by CompareBytes, and a match stops the
// loop with middle on that pair.
while (!found) {
middle = (low + high) / 2;
if (low > high) {
break;
}
// For example, low 0 and high 2 give middle 1, whose key sits at index 2 and whose value sits at
// index 3.
PdfString key = PdfCrossTable.UnwrapReference(names.akro(middle * 2)) as PdfString;
int comparison = PdfString.CompareBytes(name, key);
if (comparison > 0) {
low = middle + 1;
} else if (comparison < 0) {
high = middle - 1;
} else {
found = true;
}
}
IEnabledState result = null;
if (found) {
// The value is the item right after the matched key, and it stays null when no key equals the
// name.
result = PdfCrossTable.UnwrapReference(names.akro(middle * 2 + 1));
}
return result;
}
/// <summary>
/// Returns the first child whose limits contain the name, or null when none do, which ends
/// LookupValue's descent.
/// </summary>
private PdfObjectDictionary FindKid(PdfObjectDictionary node, PdfString name) {
PdfArray2 kids = PdfCrossTable.UnwrapReference(node.izy("Kids")) as PdfArray2;
PdfObjectDictionary kid = null;
foreach (IEnabledState item in kids) {
kid = PdfCrossTable.UnwrapReference(item) as PdfObjectDictionary;
if (IsInLimits(kid, name)) {
break;
}
kid = null;
}
return kid;
}
/// <summary>
/// The bounds are inclusive: the name matches if it equals either bound or lies strictly between
/// them. A missing "Limits" array, or one with fewer than two items, gives false, so that child is
/// never chosen.
/// </summary>
private bool IsInLimits(PdfObjectDictionary node, PdfString name) {
IEnabledState entry = node.izy("Limits");
PdfArray2 limits = entry as PdfArray2;
bool inRange = false;
if (limits != null && limits.ItemCount() >= 2) {
PdfString first = limits.akro(0) as PdfString;
PdfString last = limits.akro(1) as PdfString;
int lowerComparison = PdfString.CompareBytes(first, name);
int upperComparison = PdfString.CompareBytes(last, name);
if (lowerComparison == 0 || upperComparison == 0) {
inRange = true;
} else if (lowerComparison < 0 && upperComparison > 0) {
inRange = true;
}
}
return inRange;
}
IEnabledState IProvider2.Content() {
return dictionary;
}
/// <summary>
/// Items are appended exactly as collected, and nothing re-sorts them or merges duplicate keys.
/// </summary>
internal void CopyFrom(AttachmentNameTree other) {
List<IEnabledState> entries = other.CollectEntries();
AppendEntries(entries);
}
/// <summary>
/// Null or empty input leaves this tree unchanged.
/// </summary>
private void AppendEntries(List<IEnabledState> entries) {
if (entries == null) {
return;
}
if (entries.Count <= 0) {
return;
}
IEnabledState entry = dictionary.izy("Kids");
PdfObjectDictionary root = PdfCrossTable.UnwrapReference(entry) as PdfObjectDictionary;
// When there is no root yet, an empty one is created and stored indirectly under "Kids" so that
// later appends have a target.
if (root == null) {
root = new PdfObjectDictionary();
root.izx("Kids", new PdfArray2());
dictionary.izx("Kids", (IEnabledState)new IndirectObjectEntry((IEnabledState)root));
}
string lastName = string.Empty;
PdfObjectDictionary leaf = null;
if (root.ContainsName("Kids")) {
leaf = root;
lastName = GetLastName(leaf);
} else if (root.ContainsName("Names")) {
PdfArray2 kids = PdfCrossTable.UnwrapReference(root.izy("Kids")) as PdfArray2;
leaf = PdfCrossTable.UnwrapReference(kids.akro(kids.ItemCount() - 1)) as PdfObjectDictionary;
lastName = GetLastName(leaf);
leaf = new PdfObjectDictionary();
leaf.izx("Kids", new PdfArray2());
kids.Add(new IndirectObjectEntry(leaf));
}
// Limits are rewritten only when the items went into a new leaf, not when they went straight into
// the root.
AddToLeaf(lastName, leaf, entries, (object)leaf != (object)root);
}
/// <summary>
/// Prefers the upper bound in "Limits". Otherwise it takes the item two from the end of "Kids",
/// which is the last key of a key/value array; a 4-item array yields index 2. Returns an empty
/// string when neither source exists.
/// </summary>
private string GetLastName(PdfObjectDictionary node) {
PdfArray2 limits = PdfCrossTable.UnwrapReference(node.izy("Limits")) as PdfArray2;
PdfString last = null;
if (limits != null) {
last = PdfCrossTable.UnwrapReference(limits.akro(1)) as PdfString;
}
string text = string.Empty;
if (last != null) {
text = last.GetText();
} else if (node.ContainsName("Kids")) {
PdfArray2 names = PdfCrossTable.UnwrapReference(node.izy("Kids")) as PdfArray2;
if (names.ItemCount() > 1) {
last = PdfCrossTable.UnwrapReference(names.akro(names.ItemCount() - 2)) as PdfString;
text = last.GetText();
}
}
return text;
}
private void AddToLeaf(string lastName, PdfObjectDictionary leaf, List<IEnabledState> entries, bool updateLimits) {
PdfArray2 kids = PdfCrossTable.UnwrapReference(leaf.izy("Kids")) as PdfArray2;
int count = entries.Count;
int first = 0;
int index = 0;
while (index < count) {
kids.Add(entries[index]);
index++;
}
// For example, lastName "a" with 3 entries gives Limits ["a0", "a3"]. The bounds come from the
// entry count, not from the appended keys.
if (updateLimits) {
PdfString upper = new PdfString(lastName + count.ToString(CultureInfo.InvariantCulture));
PdfString lower = new PdfString(lastName + first.ToString(CultureInfo.InvariantCulture));
PdfArray2 limits = new PdfArray2();
leaf.izx("Limits", limits);
limits.Add(lower);
limits.Add(upper);
}
}
/// <summary>
/// Returns null when there is no root dictionary under "Kids" or no "Names" entry in this
/// dictionary. Otherwise it returns the items of every "Names" leaf in depth-first order.
/// </summary>
private List<IEnabledState> CollectEntries() {
IEnabledState entry = dictionary.izy("Kids");
PdfObjectDictionary root = PdfCrossTable.UnwrapReference(entry) as PdfObjectDictionary;
List<IEnabledState> entries = null;
if (root == null) {
return entries;
}
if (!dictionary.ContainsName("Names")) {
return entries;
}
entries = new List<IEnabledState>();
Stack<TraversalFrame> frames = new Stack<TraversalFrame>();
PdfObjectDictionary node = root;
// This sentinel frame has no Kids array and a count of 1, so the loop visits the root node itself
// exactly once.
TraversalFrame frame = new TraversalFrame(0, 1);
while (true) {
// An exhausted frame pops its parent and advances the parent's index, and an empty stack ends the
// walk.
if (frame.Index >= frame.Count) {
if (frames.Count <= 0) {
break;
}
frame = frames.Pop();
frame.Index++;
continue;
}
if (frame.Kids != null) {
node = PdfCrossTable.UnwrapReference(frame.Kids.akro(frame.Index)) as PdfObjectDictionary;
}
if (node.ContainsName("Kids")) {
// The parent frame is saved before descending so that its position resumes after this subtree.
frames.Push(frame);
frame = new TraversalFrame(node);
continue;
}
if (node.ContainsName("Names")) {
AddKids(node, entries);
}
frame.Index++;
}
return entries;
}
/// <summary>
/// Copies every item of the node's "Kids" array in order, keys and values alike.
/// </summary>
private void AddKids(PdfObjectDictionary node, List<IEnabledState> entries) {
IEnabledState entry = node.izy("Kids");
PdfArray2 kids = PdfCrossTable.UnwrapReference(entry) as PdfArray2;
int index = 0;
int count = kids.ItemCount();
while (index < count) {
entries.Add(kids.akro(index));
index++;
}
}
/// <summary>
/// Holds one level of the depth-first walk: the array being scanned, its length and the current
/// position within it.
/// </summary>
private class TraversalFrame {
public PdfObjectDictionary Node;
public int Index;
public int Count;
public PdfArray2 Kids;
public TraversalFrame(PdfObjectDictionary node) {
if (node == null) {
throw new ArgumentNullException(nameof(node));
}
Node = node;
IEnabledState entry = node.izy("Kids");
Kids = PdfCrossTable.UnwrapReference(entry) as PdfArray2;
Count = Kids.ItemCount();
}
public TraversalFrame(int index, int count) {
Index = index;
Count = count;
}
}
}
