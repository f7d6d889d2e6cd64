// Written from its implementations (CompoundFile2, CompoundDocument) and callers: an OLE compound file (MS-CFB) as the
// .xls save and load open it (XlsWorkbook, WorkbookDataObject): its root storage, commit, and a copy into a stream.
using System;
using System.IO;

internal interface IStreamContainer : IDisposable
{
    IStringList RootStorage { get; }

    void Commit();

    void Save(Stream stream);
}
