using System;

using System.IO;

using Spire.CompoundFile.Doc.Net;
using Spire.CompoundFile.Doc.Net.Interfaces;

/// <summary>
/// Implements IDisposable, so owners must dispose it when finished.
/// </summary>
internal interface IPackageWriter : IDisposable
{
    IPathStore RootStorage();

    IPackageIndex Body();

    void Finish();

    void Save(Stream stream);
}
