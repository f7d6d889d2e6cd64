/*
 * Loads a packaged report into a workbook. The constructor clears the workbook and builds one
 * ReadContext, and Load then runs a fixed sequence of readers over a single PackageArchive.
 * Resources are exported first, then objects are arranged, worksheets are read in a first pass,
 * worksheet XML is read, and worksheets are read again as a second pass, all through the same
 * context. The archive is closed when loading ends, whether or not a step throws.
 */
using System.IO;
using System.Xml;

internal class ReportLoader
{
    private Workbook3 workbook;
    private PackageArchive archive;
    private ReadContext context;

    internal ReportLoader(Workbook3 workbook)
    {
        this.workbook = workbook;
        context = new ReadContext(workbook);
        // Clearing happens here and not in Load, so a second Load on the same loader starts from
        // whatever the first load left in the workbook.
        workbook.Reset();
        workbook.GetObjects().Clear();
    }

    internal void LoadFile(string fileName)
    {
        FileStream stream = null;
        try
        {
            stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            Load(stream);
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    internal void Load(Stream stream)
    {
        Load(PackageArchive.Open(stream));
    }

    internal void Load(PackageArchive package)
    {
        archive = package;
        context.Archive = package;
        try
        {
            ResourceExporter exporter = new ResourceExporter(package, workbook);
            exporter.ExportAll();
            ArrangeObjects();
            ReadWorksheets(false);
            ReadWorksheetXml();
            ReadWorksheets(true);
        }
        finally
        {
            archive.Close();
        }
    }

    private void ReadWorksheets(bool secondPass)
    {
        WorksheetReader2 reader = new WorksheetReader2(workbook, context, secondPass);
        reader.LoadPart(archive);
    }

    private void ReadWorksheetXml()
    {
        WorksheetXmlReader3 reader = new WorksheetXmlReader3(context);
        reader.ReadElement(archive);
    }

    private void ArrangeObjects()
    {
        ObjectArranger arranger = new ObjectArranger(context);
        arranger.Arrange(archive);
    }

    internal static XmlTextReader CreateXmlReader(PackageArchive package, string partName)
    {
        return XmlHelper.OpenXmlReader(package, partName);
    }
}
