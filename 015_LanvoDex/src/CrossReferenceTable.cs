using System.Collections;

// The Type 1 char strings of a font (glyph name lookup and the char string entries); 062 Type1FontData
// names this class CharsetTable. (The name CrossReferenceTable belongs to the xref parser.)

internal partial class CharsetTable
{
    public Hashtable Lookup;

    public BinaryEntry[] Entries;
}
