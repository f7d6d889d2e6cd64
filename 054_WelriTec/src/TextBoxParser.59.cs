/*
 * Applies one settings element from an XML stream to the document's settings. The element's local
 * name is looked up in a name-to-index table. That table is built on the first call and then kept
 * in the shared static LookupTables.ahto, so later calls and other parser instances reuse it.
 * Indices 0 to 64 each pass the bool from ReadFlagAttribute (negated for index 34) to
 * document.Settings.zjf().zjo, together with a ListLevelNumber2 value chosen per index, and index
 * 65 goes to ReadZoom. Any element whose name is null or missing from the table is copied by
 * CopyNodeToStream into document.DocxPropsCompat2010, and only that path returns true.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;

internal partial class TextBoxParser : IDisposable
{
    /// <summary>
    /// Returns false when a known branch consumed the element and true when the element was stored
    /// as raw content. Every branch reads from the reader's current node, so the reader must sit on
    /// the element whose LocalName is examined.
    /// </summary>
    private bool ReadSettingsPart(XmlReader reader)
    {
        // num is passed unchanged as the second argument to every BookmarkStart.b call that builds
        // a key below.
        int num = 10;
        // LocalName leaves out any namespace prefix, so elements are matched by their local name
        // alone, whatever prefix the source uses.
        string text = reader.LocalName;
        // A null name skips both table setup and lookup and falls straight through to the raw-copy
        // path at the end.
        if (text != null)
        {
            // The table is built only while the shared field is still null; after the first
            // assignment, each call goes directly to the lookup.
            if (LookupTables.ahto == null)
            {
                // The capacity of 66 equals the number of entries added (indices 0 through 65), so
                // the dictionary does not have to grow while it is filled.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(66);
                // The number stored with each key is the case label it reaches in the switch
                // below. The position of an entry here therefore decides which branch handles that
                // name, and inserting or reordering entries shifts every later index against the
                // switch.
                dictionary.Add(BookmarkStart.b("", num), 0);
                dictionary.Add(BookmarkStart.b("", num), 1);
                dictionary.Add(BookmarkStart.b("", num), 2);
                dictionary.Add(BookmarkStart.b("", num), 3);
                dictionary.Add(BookmarkStart.b("", num), 4);
                dictionary.Add(BookmarkStart.b("", num), 5);
                dictionary.Add(BookmarkStart.b("", num), 6);
                dictionary.Add(BookmarkStart.b("", num), 7);
                dictionary.Add(BookmarkStart.b("", num), 8);
                dictionary.Add(BookmarkStart.b("", num), 9);
                dictionary.Add(BookmarkStart.b("", num), 10);
                dictionary.Add(BookmarkStart.b("", num), 11);
                dictionary.Add(BookmarkStart.b("", num), 12);
                dictionary.Add(BookmarkStart.b("", num), 13);
                dictionary.Add(BookmarkStart.b("", num), 14);
                dictionary.Add(BookmarkStart.b("", num), 15);
                dictionary.Add(BookmarkStart.b("", num), 16);
                dictionary.Add(BookmarkStart.b("", num), 17);
                dictionary.Add(BookmarkStart.b("", num), 18);
                dictionary.Add(BookmarkStart.b("", num), 19);
                dictionary.Add(BookmarkStart.b("", num), 20);
                dictionary.Add(BookmarkStart.b("", num), 21);
                dictionary.Add(BookmarkStart.b("", num), 22);
                dictionary.Add(BookmarkStart.b("", num), 23);
                dictionary.Add(BookmarkStart.b("", num), 24);
                dictionary.Add(BookmarkStart.b("", num), 25);
                dictionary.Add(BookmarkStart.b("", num), 26);
                dictionary.Add(BookmarkStart.b("", num), 27);
                dictionary.Add(BookmarkStart.b("", num), 28);
                dictionary.Add(BookmarkStart.b("", num), 29);
                dictionary.Add(BookmarkStart.b("", num), 30);
                dictionary.Add(BookmarkStart.b("", num), 31);
                dictionary.Add(BookmarkStart.b("", num), 32);
                dictionary.Add(BookmarkStart.b("", num), 33);
                dictionary.Add(BookmarkStart.b("", num), 34);
                dictionary.Add(BookmarkStart.b("", num), 35);
                dictionary.Add(BookmarkStart.b("", num), 36);
                dictionary.Add(BookmarkStart.b("", num), 37);
                dictionary.Add(BookmarkStart.b("", num), 38);
                dictionary.Add(BookmarkStart.b("", num), 39);
                dictionary.Add(BookmarkStart.b("", num), 40);
                dictionary.Add(BookmarkStart.b("", num), 41);
                dictionary.Add(BookmarkStart.b("", num), 42);
                dictionary.Add(BookmarkStart.b("", num), 43);
                dictionary.Add(BookmarkStart.b("", num), 44);
                dictionary.Add(BookmarkStart.b("", num), 45);
                dictionary.Add(BookmarkStart.b("", num), 46);
                dictionary.Add(BookmarkStart.b("", num), 47);
                dictionary.Add(BookmarkStart.b("", num), 48);
                dictionary.Add(BookmarkStart.b("", num), 49);
                dictionary.Add(BookmarkStart.b("", num), 50);
                dictionary.Add(BookmarkStart.b("", num), 51);
                dictionary.Add(BookmarkStart.b("", num), 52);
                dictionary.Add(BookmarkStart.b("", num), 53);
                dictionary.Add(BookmarkStart.b("", num), 54);
                dictionary.Add(BookmarkStart.b("", num), 55);
                dictionary.Add(BookmarkStart.b("", num), 56);
                dictionary.Add(BookmarkStart.b("", num), 57);
                dictionary.Add(BookmarkStart.b("", num), 58);
                dictionary.Add(BookmarkStart.b("", num), 59);
                dictionary.Add(BookmarkStart.b("", num), 60);
                dictionary.Add(BookmarkStart.b("", num), 61);
                dictionary.Add(BookmarkStart.b("", num), 62);
                dictionary.Add(BookmarkStart.b("", num), 63);
                dictionary.Add(BookmarkStart.b("", num), 64);
                dictionary.Add(BookmarkStart.b("", num), 65);
                // The field is set only after all 66 entries are added, so a later call finds the
                // complete table rather than a partly filled one.
                LookupTables.ahto = dictionary;
            }
            int value;
            // For an unknown name, TryGetValue returns false and sets value to 0. The false
            // result, not that 0, is what sends the element to the raw-copy path, so it never
            // reaches case 0.
            if (LookupTables.ahto.TryGetValue(text, out value))
            {
                // Table indices and ListLevelNumber2 values do not line up, so each case states
                // its own value. For example, the name stored at index 0 leads to value 9 and the
                // name at index 2 leads to value 1.
                switch (value)
                {
                    case 0:
                        // Each flag case writes one setting and returns false at once, so an
                        // element handled here is not also copied into DocxPropsCompat2010.
                        document.Settings.zjf().zjo((ListLevelNumber2)9, ReadFlagAttribute(reader));
                        return false;
                    case 1:
                        document.Settings.zjf().zjo((ListLevelNumber2)31, ReadFlagAttribute(reader));
                        return false;
                    case 2:
                        document.Settings.zjf().zjo((ListLevelNumber2)1, ReadFlagAttribute(reader));
                        return false;
                    case 3:
                        document.Settings.zjf().zjo((ListLevelNumber2)20, ReadFlagAttribute(reader));
                        return false;
                    case 4:
                        document.Settings.zjf().zjo((ListLevelNumber2)21, ReadFlagAttribute(reader));
                        return false;
                    case 5:
                        document.Settings.zjf().zjo((ListLevelNumber2)5, ReadFlagAttribute(reader));
                        return false;
                    case 6:
                        document.Settings.zjf().zjo((ListLevelNumber2)16, ReadFlagAttribute(reader));
                        return false;
                    case 7:
                        document.Settings.zjf().zjo((ListLevelNumber2)28, ReadFlagAttribute(reader));
                        return false;
                    case 8:
                        document.Settings.zjf().zjo((ListLevelNumber2)13, ReadFlagAttribute(reader));
                        return false;
                    case 9:
                        document.Settings.zjf().zjo((ListLevelNumber2)15, ReadFlagAttribute(reader));
                        return false;
                    case 10:
                        document.Settings.zjf().zjo((ListLevelNumber2)14, ReadFlagAttribute(reader));
                        return false;
                    case 11:
                        document.Settings.zjf().zjo((ListLevelNumber2)10, ReadFlagAttribute(reader));
                        return false;
                    case 12:
                        document.Settings.zjf().zjo((ListLevelNumber2)32, ReadFlagAttribute(reader));
                        return false;
                    case 13:
                        document.Settings.zjf().zjo((ListLevelNumber2)19, ReadFlagAttribute(reader));
                        return false;
                    case 14:
                        document.Settings.zjf().zjo((ListLevelNumber2)3, ReadFlagAttribute(reader));
                        return false;
                    case 15:
                        document.Settings.zjf().zjo((ListLevelNumber2)30, ReadFlagAttribute(reader));
                        return false;
                    case 16:
                        document.Settings.zjf().zjo((ListLevelNumber2)11, ReadFlagAttribute(reader));
                        return false;
                    case 17:
                        document.Settings.zjf().zjo((ListLevelNumber2)25, ReadFlagAttribute(reader));
                        return false;
                    case 18:
                        document.Settings.zjf().zjo((ListLevelNumber2)23, ReadFlagAttribute(reader));
                        return false;
                    case 19:
                        // Up to index 37 the values are scattered among the small numbers, with no
                        // fixed relation to the index. Tracing a name means finding its case label
                        // first and then reading the cast on that line.
                        document.Settings.zjf().zjo((ListLevelNumber2)8, ReadFlagAttribute(reader));
                        return false;
                    case 20:
                        document.Settings.zjf().zjo((ListLevelNumber2)17, ReadFlagAttribute(reader));
                        return false;
                    case 21:
                        document.Settings.zjf().zjo((ListLevelNumber2)18, ReadFlagAttribute(reader));
                        return false;
                    case 22:
                        document.Settings.zjf().zjo((ListLevelNumber2)7, ReadFlagAttribute(reader));
                        return false;
                    case 23:
                        document.Settings.zjf().zjo((ListLevelNumber2)12, ReadFlagAttribute(reader));
                        return false;
                    case 24:
                        document.Settings.zjf().zjo((ListLevelNumber2)6, ReadFlagAttribute(reader));
                        return false;
                    case 25:
                        document.Settings.zjf().zjo((ListLevelNumber2)24, ReadFlagAttribute(reader));
                        return false;
                    case 26:
                        document.Settings.zjf().zjo((ListLevelNumber2)22, ReadFlagAttribute(reader));
                        return false;
                    case 27:
                        document.Settings.zjf().zjo((ListLevelNumber2)26, ReadFlagAttribute(reader));
                        return false;
                    case 28:
                        document.Settings.zjf().zjo((ListLevelNumber2)27, ReadFlagAttribute(reader));
                        return false;
                    case 29:
                        document.Settings.zjf().zjo((ListLevelNumber2)4, ReadFlagAttribute(reader));
                        return false;
                    case 30:
                        // Indices 30 and 31 take neighboring values in reverse order: index 30
                        // gives 34 and index 31 gives 33.
                        document.Settings.zjf().zjo((ListLevelNumber2)34, ReadFlagAttribute(reader));
                        return false;
                    case 31:
                        document.Settings.zjf().zjo((ListLevelNumber2)33, ReadFlagAttribute(reader));
                        return false;
                    case 32:
                        document.Settings.zjf().zjo((ListLevelNumber2)39, ReadFlagAttribute(reader));
                        return false;
                    case 33:
                        document.Settings.zjf().zjo((ListLevelNumber2)37, ReadFlagAttribute(reader));
                        return false;
                    case 34:
                        // Index 34 is the only case that stores the inverse of ReadFlagAttribute.
                        // A flag read as true is written as false for value 36, and a flag read as
                        // false is written as true.
                        document.Settings.zjf().zjo((ListLevelNumber2)36, !ReadFlagAttribute(reader));
                        return false;
                    case 35:
                        document.Settings.zjf().zjo((ListLevelNumber2)38, ReadFlagAttribute(reader));
                        return false;
                    case 36:
                        // Index 36 gives value 2, a low value placed near the end of the scattered
                        // run. This is why searching by value instead of by case label is
                        // misleading here.
                        document.Settings.zjf().zjo((ListLevelNumber2)2, ReadFlagAttribute(reader));
                        return false;
                    case 37:
                        document.Settings.zjf().zjo((ListLevelNumber2)35, ReadFlagAttribute(reader));
                        return false;
                    case 38:
                        // From index 38 through 63 the value is always the index plus 2: index 38
                        // gives 40, index 50 gives 52, and index 63 gives 65.
                        document.Settings.zjf().zjo((ListLevelNumber2)40, ReadFlagAttribute(reader));
                        return false;
                    case 39:
                        document.Settings.zjf().zjo((ListLevelNumber2)41, ReadFlagAttribute(reader));
                        return false;
                    case 40:
                        document.Settings.zjf().zjo((ListLevelNumber2)42, ReadFlagAttribute(reader));
                        return false;
                    case 41:
                        document.Settings.zjf().zjo((ListLevelNumber2)43, ReadFlagAttribute(reader));
                        return false;
                    case 42:
                        document.Settings.zjf().zjo((ListLevelNumber2)44, ReadFlagAttribute(reader));
                        return false;
                    case 43:
                        document.Settings.zjf().zjo((ListLevelNumber2)45, ReadFlagAttribute(reader));
                        return false;
                    case 44:
                        document.Settings.zjf().zjo((ListLevelNumber2)46, ReadFlagAttribute(reader));
                        return false;
                    case 45:
                        document.Settings.zjf().zjo((ListLevelNumber2)47, ReadFlagAttribute(reader));
                        return false;
                    case 46:
                        document.Settings.zjf().zjo((ListLevelNumber2)48, ReadFlagAttribute(reader));
                        return false;
                    case 47:
                        document.Settings.zjf().zjo((ListLevelNumber2)49, ReadFlagAttribute(reader));
                        return false;
                    case 48:
                        document.Settings.zjf().zjo((ListLevelNumber2)50, ReadFlagAttribute(reader));
                        return false;
                    case 49:
                        document.Settings.zjf().zjo((ListLevelNumber2)51, ReadFlagAttribute(reader));
                        return false;
                    case 50:
                        document.Settings.zjf().zjo((ListLevelNumber2)52, ReadFlagAttribute(reader));
                        return false;
                    case 51:
                        document.Settings.zjf().zjo((ListLevelNumber2)53, ReadFlagAttribute(reader));
                        return false;
                    case 52:
                        document.Settings.zjf().zjo((ListLevelNumber2)54, ReadFlagAttribute(reader));
                        return false;
                    case 53:
                        document.Settings.zjf().zjo((ListLevelNumber2)55, ReadFlagAttribute(reader));
                        return false;
                    case 54:
                        document.Settings.zjf().zjo((ListLevelNumber2)56, ReadFlagAttribute(reader));
                        return false;
                    case 55:
                        document.Settings.zjf().zjo((ListLevelNumber2)57, ReadFlagAttribute(reader));
                        return false;
                    case 56:
                        document.Settings.zjf().zjo((ListLevelNumber2)58, ReadFlagAttribute(reader));
                        return false;
                    case 57:
                        document.Settings.zjf().zjo((ListLevelNumber2)59, ReadFlagAttribute(reader));
                        return false;
                    case 58:
                        document.Settings.zjf().zjo((ListLevelNumber2)60, ReadFlagAttribute(reader));
                        return false;
                    case 59:
                        document.Settings.zjf().zjo((ListLevelNumber2)61, ReadFlagAttribute(reader));
                        return false;
                    case 60:
                        document.Settings.zjf().zjo((ListLevelNumber2)62, ReadFlagAttribute(reader));
                        return false;
                    case 61:
                        document.Settings.zjf().zjo((ListLevelNumber2)63, ReadFlagAttribute(reader));
                        return false;
                    case 62:
                        document.Settings.zjf().zjo((ListLevelNumber2)64, ReadFlagAttribute(reader));
                        return false;
                    case 63:
                        document.Settings.zjf().zjo((ListLevelNumber2)65, ReadFlagAttribute(reader));
                        return false;
                    case 64:
                        // Index 64 breaks the plus-2 run and uses value 70 instead of 66.
                        document.Settings.zjf().zjo((ListLevelNumber2)70, ReadFlagAttribute(reader));
                        return false;
                    case 65:
                        // The last table entry is not a flag. ReadZoom receives the reader and
                        // handles this element in place of zjo, and the method still reports the
                        // element as consumed by returning false.
                        ReadZoom(reader);
                        return false;
                }
            }
        }
        // Reached for a null name, for a name missing from the table, and for any looked-up index
        // without a case label. CopyNodeToStream takes the current node from the reader and its
        // result is appended to DocxPropsCompat2010, so unrecognized settings elements are stored
        // instead of dropped.
        document.DocxPropsCompat2010.Add(CopyNodeToStream(reader));
        // true tells the caller that this element went to the raw-copy list rather than to a typed
        // setting or to ReadZoom.
        return true;
    }
}
