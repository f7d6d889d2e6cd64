/*
 * Builds a static index of XML content keyed by element path. IndexXmlElement walks an element
 * tree recursively and turns attributes and text into FormatSection entries, whose parts collect
 * every value seen for the same path and name. Each new path's list is stored in EntriesByPath,
 * with a running id in IdsByPath. AddTopLevelEntry and AddNestedEntry instead write a cell record
 * through AddSheetRecord and keep their entries in separate lists. All state is static and shared
 * across calls, and MaxLevel, raised by each entry builder, drives CountRows; both CountRows and
 * SpreadExponentDigits read EntriesByPath, so they give meaningful results only after indexing.
 */
using System;
using System.Collections;
using System.Xml;

internal class SheetPathIndex {
    /// <summary>
    /// Highest level passed to FillEntry, AddTopLevelEntry or AddNestedEntry; it is never reset in
    /// this class.
    /// </summary>
    internal static int MaxLevel = 0;
    internal static int UnusedCounter = 0;
    /// <summary>
    /// Id given to the next path stored in EntriesByPath; it is incremented after each
    /// registration, so ids follow registration order starting at 0.
    /// </summary>
    internal static int NextId = 0;
    /// <summary>
    /// Parent path of the last entry CountRows grouped into covered rows; being static, it carries
    /// over from one CountRows call to the next.
    /// </summary>
    internal static string LastPath = "";

    internal static Hashtable EntriesByPath = new Hashtable(); // (The key is path, the value is the entry list)
    internal static Hashtable IdsByPath = new Hashtable(); // (The key is path, the value is the id)
    /// <summary>
    /// Filled only by AddTopLevelEntry, while NestedEntries is filled only by AddNestedEntry.
    /// </summary>
    internal static ArrayList TopLevelEntries = new ArrayList();
    internal static ArrayList NestedEntries = new ArrayList();

    /// <summary>
    /// Creates a CellRecord7 from context.ouf(), text and index, and attaches a FormulaInfo
    /// carrying definedName.Index and a path-based value in rmi. It then hands the record to
    /// context.ouf().aqwd.
    /// </summary>
    internal static void AddSheetRecord(DefinedName3 definedName, CellContext context, string path, int index, string text) {
        CellRecord7 record;
        record = new CellRecord7(context.ouf(), text, index);
        record.SetNote(text);
        record.formula = new FormulaInfo();
        record.formula.rmh = definedName.Index;
        record.formula.rmj = "";

        // With text, rmi is path followed by text. Without text, the record's text becomes the
        // last '/' segment of path: "a/b/c" gives "c", and a path with no '/' gives LastIndexOf
        // -1, so the whole path is used.
        if (text.Length > 0) {
            record.formula.rmi = path + "" + text;
        } else {
            record.SetText(path.Substring(path.LastIndexOf("/") + 1));
            record.formula.rmi = path;
        }

        context.ouf().aqwd(record);
    }

    /// <summary>
    /// Sets one entry from its name (suffixText), first value, level (digitCount) and full path
    /// (literalText), plus prefixText, the path up to its last '/'. Path must contain '/', or
    /// Substring gets length -1 and throws ArgumentOutOfRangeException.
    /// </summary>
    internal static void FillEntry(string text, object value, int level, string path, FormatSection entry) {
        entry.suffixText = text;
        entry.parts.Add(value);
        entry.digitCount = level;
        entry.literalText = path;

        string strPath = path.Substring(0, path.LastIndexOf('/'));
        entry.prefixText = strPath;

        if (level > MaxLevel) {
            MaxLevel = level;
        }
    }

    /// <summary>
    /// Writes the sheet record first, then sets the same fields as FillEntry except prefixText,
    /// which stays unset, and appends the entry to TopLevelEntries.
    /// </summary>
    internal static void AddTopLevelEntry(DefinedName3 definedName, CellContext context, int index, string path, int level, string text, object value) {
        AddSheetRecord(definedName, context, path, index, text);

        FormatSection entry;
        entry = new FormatSection();
        entry.suffixText = text;
        entry.parts.Add(value);
        entry.digitCount = level;
        entry.literalText = path;

        if (level > MaxLevel) { // if get bigger level, save it
            MaxLevel = level;
        }

        TopLevelEntries.Add(entry);
    }

    /// <summary>
    /// Same steps as AddTopLevelEntry, but the entry goes to NestedEntries.
    /// </summary>
    internal static void AddNestedEntry(DefinedName3 definedName, CellContext context, int index, string path, int level, string text, object value) {
        AddSheetRecord(definedName, context, path, index, text);

        FormatSection entry;
        entry = new FormatSection();
        entry.suffixText = text;
        entry.parts.Add(value);
        entry.digitCount = level;
        entry.literalText = path;

        if (level > MaxLevel) { // if get bigger level, save it
            MaxLevel = level;
        }

        NestedEntries.Add(entry);
    }

    /// <summary>
    /// Linear scan that returns the index of the first entry whose name and level both match, or
    /// -1; with duplicates the earliest one wins.
    /// </summary>
    internal static int FindEntryIndex(ArrayList entries, string text, int level) {
        int j = 0;
        for (; j < entries.Count; j++) {
            FormatSection entry = (FormatSection)entries[j];
            if (entry.suffixText == text && entry.digitCount == level) {
                return j;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns true only for a collection of exactly one attribute whose name passes the StartsWith
    /// check; IndexXmlElement then skips attribute indexing for that element.
    /// </summary>
    internal static bool HasSingleAttributeWithPrefix(XmlAttributeCollection attributes) {
        if (attributes.Count == 1) {
            XmlAttribute attribute = attributes[0];
            if (attribute.Name.StartsWith("")) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Recursively indexes element and its descendants, appending "." and the local name to path at
    /// each step, so repeated sibling elements share one path and their values pile up in the same
    /// entries' parts. Level rises by one per nesting step, while the other arguments are passed
    /// down unchanged, apart from position after a reset.
    /// </summary>
    internal static void IndexXmlElement(DefinedName3 definedName, CellContext context, XmlElement element, int index, string path, SheetContext sheet, int position, int offset, int level) {
        // Local list for a path seen for the first time; it is stored in EntriesByPath only if it
        // gets at least one entry.
        ArrayList entries = new ArrayList();
        bool found = false;

        path = path + "." + element.LocalName;

        // a Collection of attribute
        XmlAttributeCollection attributes = element.Attributes;
        // a Collection of ChilNode
        XmlNodeList childNodes = element.ChildNodes;

        // Attributes take precedence: an element with indexable attributes never gets the
        // single-text-child entry below, and position is reset to 0 for it and its descendants.
        if (attributes.Count > 0 && !HasSingleAttributeWithPrefix(attributes)) {
            position = 0;

            for (int n = 0; n < attributes.Count; n++) { // go through attributes
                XmlAttribute attribute = attributes[n];

                // An earlier element already registered this path, so a value joins the existing
                // entry with the same attribute name; otherwise a new entry is appended to that
                // stored list.
                if (EntriesByPath.Contains(path)) {
                    ArrayList existing = (ArrayList)EntriesByPath[path];

                    for (int j = 0; j < existing.Count; j++) {
                        FormatSection existingEntry = (FormatSection)existing[j];
                        if (existingEntry.suffixText == attribute.Name) {
                            existingEntry.parts.Add(attribute.Value);
                            found = true;
                            break;
                        }
                    }

                    if (!found) {
                        string attributeValue = attribute.Value;
                        if (attributeValue.Length > 0 && attributeValue.IndexOf("") == -1) {
                            FormatSection newEntry = new FormatSection();
                            FillEntry(attribute.Name, attributeValue, level, path, newEntry);
                            existing.Add(newEntry);
                        }
                    }
                } else {
                    // First occurrence of this path: every attribute lands here, because the path
                    // is stored only after the loop ends.
                    FormatSection attributeEntry = new FormatSection();
                    FillEntry(attribute.Name, attribute.Value, level, path, attributeEntry);
                    entries.Add(attributeEntry);
                }
            }

            // Registers the new list with the next id; Hashtable.Add would throw on a duplicate
            // key, but the list can only be non-empty when the Contains check above failed for
            // this path.
            if (entries.Count > 0) {
                EntriesByPath.Add(path, entries);
                IdsByPath.Add(path, NextId);
                NextId++;
            }
        } else if (childNodes != null && childNodes.Count == 1 && childNodes[0] is XmlText) {
            FormatSection textEntry = new FormatSection();
            FillEntry(element.Name, element.InnerText, level, path, textEntry);
            entries.Add(textEntry);
        }

        // Child elements recurse one level deeper with this element's path as prefix; other
        // non-comment nodes either add their value to a registered path's entry or trigger
        // registration of the local list.
        for (int i = 0; i < childNodes.Count; i++) {
            XmlNode node = childNodes[i];

            if (node is XmlElement) {
                IndexXmlElement(definedName, context, (XmlElement)node, index, path, sheet, position, offset, level + 1);
            } else if (!(node is XmlComment)) {
                if (EntriesByPath.Contains(path)) {
                    if (node is XmlText) { // if it is a text node
                        XmlText textNode = (XmlText)node;
                        // Text values join the entry named after the text's parent element, which
                        // is this element.
                        string parentName = textNode.ParentNode.Name;

                        ArrayList existing = (ArrayList)EntriesByPath[path];
                        for (int j = 0; j < existing.Count; j++) {
                            FormatSection existingEntry = (FormatSection)existing[j];
                            if (existingEntry.suffixText == parentName) {
                                existingEntry.parts.Add(textNode.Value);
                                found = true;
                                break;
                            }
                        }

                        if (!found) {
                            string text = textNode.Value;
                            if (text.Length > 0 && text.IndexOf("") == -1) {
                                FormatSection newEntry = new FormatSection();
                                FillEntry(parentName, text, level, path, newEntry);
                                existing.Add(newEntry);
                            }
                        }
                    }
                } else if (entries.Count > 0) {
                    // Reached for the first non-element, non-comment child of an unregistered
                    // path, such as the text child of a text-only element; later such children
                    // find the path already registered.
                    EntriesByPath.Add(path, entries);
                    IdsByPath.Add(path, NextId);
                    NextId++;
                }
            }
        }
    }

    /// <summary>
    /// For each path whose first entry holds more than one value (a repeated element), adds that
    /// value count to exponentDigits of every single-valued entry in paths tied to the first
    /// entry's prefixText. Lists stored by IndexXmlElement are non-empty, so alTmp[0] exists for
    /// them.
    /// </summary>
    private static void SpreadExponentDigits(Hashtable table) {
        ArrayList arlKeys = new ArrayList(EntriesByPath.Keys);
        // Sorting the keys makes the walk order independent of Hashtable ordering.
        arlKeys.Sort();

        for (int k = 0; k < arlKeys.Count; k++) {
            string strKey = (string)arlKeys[k];
            ArrayList alTmp = (ArrayList)EntriesByPath[strKey];
            FormatSection cellSpan = (FormatSection)alTmp[0];

            int iCount = cellSpan.parts.Count;
            if (iCount > 1) {
                string strParentPath = cellSpan.prefixText;
                for (int i = 0; i < arlKeys.Count; i++) {
                    string strPath = (string)arlKeys[i];
                    string strOwnerPath = strPath.Substring(0, strPath.LastIndexOf('/'));

                    // A path matches if it occurs inside the parent path or if its own part before
                    // the last '/' equals it. For example, a first entry with 3 parts adds 3 to
                    // each single-part entry of every matching path, and a second repeated key
                    // adds its count again.
                    if (strParentPath.IndexOf(strPath) != -1 || strOwnerPath == strParentPath) {
                        ArrayList alTemp = (ArrayList)EntriesByPath[strPath];

                        for (int j = 0; j < alTemp.Count; j++) {
                            FormatSection entry = (FormatSection)alTemp[j];
                            if (entry.parts.Count == 1) {
                                entry.exponentDigits += iCount;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums two counts over all entries in sorted path order: iTRCount from entries at the deepest
    /// level and iCoverRow from shallower entries grouped by parent path.
    /// </summary>
    private static int CountRows(Hashtable table) {
        int iCoverRow = 0; // the number of covered row
        int iTRCount = 0;

        ArrayList arlKeys = new ArrayList(EntriesByPath.Keys);
        arlKeys.Sort();

        // go through path key
        for (int k = 0; k < arlKeys.Count; k++) {
            string strKey = (string)arlKeys[k];
            ArrayList alTemp = (ArrayList)EntriesByPath[strKey];

            for (int i = 0; i < alTemp.Count; i++) {
                FormatSection entry = (FormatSection)alTemp[i];
                int iCount = entry.parts.Count;

                // When MaxLevel is 2, every entry takes this branch, so only level-2 entries count
                // and their value counts add up: counts 2 and 5 give 7. Otherwise the deepest
                // entries contribute only their largest count: 2 and 5 give 5.
                if (MaxLevel == 2) {
                    if (entry.digitCount == MaxLevel) {
                        iTRCount += iCount;
                    }
                } else if (entry.digitCount >= MaxLevel) {
                    if (iTRCount < iCount) {
                        iTRCount = iCount;
                    }
                } else if (entry.prefixText == LastPath || entry.prefixText.IndexOf(LastPath) != -1) {
                    if (iCoverRow < iCount && iCount > 1) {
                        iCoverRow = iCount;
                        LastPath = entry.prefixText;
                    }
                } else {
                    iCoverRow += iCount;
                    LastPath = entry.prefixText;
                }
            }
        }

        return iTRCount + iCoverRow;
    }

    /// <summary>
    /// Builds a CellRange7 from the context's row and column values and formats it through
    /// CellTokenMapper.FormatAreaCore.
    /// </summary>
    private static string FormatArea(CellContext context) {
        CellRange7 range = default(CellRange7);
        range.StartRow = context.otz();
        range.EndRow = context.oua();
        range.StartColumn = context.ouc();

        // When ouc() and otz() return the same value, the start column is moved one past ouc().
        if (context.ouc() - context.otz() == 0) {
            range.StartColumn = range.StartColumn + 1;
        }

        range.EndColumn = context.oue();
        return CellTokenMapper.FormatAreaCore(range);
    }
}
