/*
 * Represents a disposable package with a root path store and a parts list, which can be saved to a
 * stream.
 */
using System;
using System.IO;

internal interface IPackage : IDisposable
{
    IPathStore Root();
    CompoundEntryList Parts();
    void Dispose2();
    void Save(Stream stream);
}
