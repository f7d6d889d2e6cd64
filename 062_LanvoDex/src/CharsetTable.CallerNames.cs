// 015 DocumentFont's names of the Type 1 char strings (CharsetTable): sbh the entries it indexes by glyph number, takes the Length
// of and walks as BinaryEntry (Entries); sbj the name lookup it tests with ContainsKey and reads a glyph number from (Lookup).
using System.Collections;

internal partial class CharsetTable
{
    public BinaryEntry[] sbh
    {
        get { return Entries; }
    }

    public Hashtable sbj
    {
        get { return Lookup; }
    }
}
