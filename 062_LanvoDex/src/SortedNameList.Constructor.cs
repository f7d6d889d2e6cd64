// The (bool) constructor of 024 SortedNameList, held by no folder (every copy, 024 SortedNameList / 062 OrderedList /
// 015 SortedListWithDefaults, only has the default one, which calls this with true). Written from the callers:
// true where the keys must keep binary order (TrueType table tags in the table directory: 024 ObjectTableWriter,
// 015 PackageWriter, FontFileReader; relationship ids in NamedEntryCollection), false where the keys are names looked up
// regardless of case (font full/family names in TrueTypeFontParser / 015 PdfTrueTypeFont, part targets in
// NamedEntryCollection).
using System;
using System.Collections;

internal partial class SortedNameList
{
    public SortedNameList(bool caseSensitive)
        : base(caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase)
    {
    }
}
