// Written from its callers: the workbook's VBA project as a stream of its own, for the writers
// that put it into another file format than the one it came in.
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookContext
{
    // The project read with an .xls: its storage in the compound file the workbook was read from (the storage
    // Workbook2.UsesCompoundStorage() looks for) made the root of a compound file of its own, saved to a stream read from
    // the start. The package writers (PackageWriter2.WriteEmbeddedStorage, SpreadsheetPackageWriter.WriteCompoundStorage)
    // write it as the package's project part when there is no project part of a source package to copy.
    internal Stream GetStorageStream()
    {
        StreamStore project = GetCompoundDocument().Root().FindContainer(RecordTableEnumerator.b("", 4));
        CompoundDocument2 document = new CompoundDocument2(project);
        MemoryStream stream = new MemoryStream();
        document.Save(stream);
        stream.Position = 0L;
        return stream;
    }

    internal Stream OpenStream()
    {
        return GetStorageStream();
    }

    // The project read with a package (its part at ContentIndex.ActivePath in the source package), which the .xls writer
    // (SpreadsheetWriter2) opens as a compound file and adds to the new compound file's root; null when the workbook
    // has no such part.
    internal Stream rfw()
    {
        ContentIndex index = workbook.contentIndex;
        if (index == null || index.ActivePath == null || index.ExportOptions == null || index.ExportOptions.Document == null)
            return null;
        ZipEntry entry = index.ExportOptions.Document.GetEntry(index.ActivePath);
        if (entry == null)
            return null;
        MemoryStream stream = new MemoryStream();
        Stream source = index.ExportOptions.Document.OpenEntry(entry);
        byte[] buffer = new byte[1024];
        int count;
        while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
            stream.Write(buffer, 0, count);
        source.Close();
        stream.Position = 0L;
        return stream;
    }

    // The author a new comment takes (CellEntry2's label: the comments part writer lists the distinct labels as its
    // authors, DataTableWriter): the user the process runs for, as the other rendering's application gives its Author().
    internal string NextKey()
    {
        return SystemInfoHelper.GetUserName();
    }
}
