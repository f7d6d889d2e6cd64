/*
 * Pairs an untyped ArrayList of items with a Key string decoded once at construction.
 */
using System.Collections;

internal class RecordList4
{
    internal System.Collections.ArrayList Items;
    internal string Key;

    internal RecordList4()
    {
        int seed = 0x10;
        this.Items = new ArrayList();
        this.Key = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("", seed);
    }
}
