/*
 * Reports an element count through a method rather than a property.
 */
using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal interface ICountable
{
    int Count();
}
