/// <summary>
/// Entries are read and replaced by int index. The contract has no add or remove.
/// </summary>
internal interface IStyleTable
{
#if WELRITEC_ISTYLETABLE_UNUSED // implemented and called by nothing built; StyleEntry2 is declared nowhere and settled by no twin (WT322 S32)
    StyleEntry2 GetAt(int index);
#endif

#if WELRITEC_ISTYLETABLE_UNUSED
    void SetAt(int index, StyleEntry2 entry);
#endif
}
