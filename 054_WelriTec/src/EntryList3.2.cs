using System.Collections;

/// <summary>
/// There is array used to store <see cref="DataRecord"/>.
/// </summary>
[System.Reflection.DefaultMemberAttribute("Item")]
internal class EntryList3 : ArrayList
{
    public DataRecord GetRecord(int A_0)
    {
        return (DataRecord)this[A_0];
    }

    public EntryList3()
    {
        /* Empty. */
    }
}
