/*
 * Lets an implementer hand out its compound-file DirectoryEntry.
 */
using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

internal interface IContainerHost
{
    DirectoryEntry Entry();
}
