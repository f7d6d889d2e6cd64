/*
 * Stores a value at an integer index of an IDataSource.
 */
using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal interface IFieldAssigner
{
    void Assign(IDataSource source, int index, object value);
}
