/// <summary>
/// Get and set access by int position to StyleEntry2 entries.
/// </summary>
internal interface IStyleTable
{
    StyleEntry2 GetAt(int index);

    void SetAt(int index, StyleEntry2 entry);
}
