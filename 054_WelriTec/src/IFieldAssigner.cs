using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal interface IFieldAssigner
{
#if WELRITEC_IFIELDASSIGNER_UNUSED // implemented and called by nothing built; IDataSource is not accessible here and settled by no twin (WT322 S32)
    /// <summary>
    /// Stores value into source at the given index.
    /// </summary>
    void Assign(IDataSource source, int index, object value);
#endif
}
