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

#if WELRITEC_IPACKAGEWRITER_BODY_UNUSED // implemented and called by nothing built; IPackageIndex is declared nowhere and settled by no twin
    IPackageIndex Body();
#endif

    void Finish();

    void Save(Stream stream);
}
