using Spire.DataExport.Common;
using Spire.DataExport.XLS;
using System.IO;

internal abstract class ExportWriterBase : DisposabledObject
{
    private ExportBase exporter;
    private Stream stream;

    public ExportWriterBase()
    {
    }

    public ExportWriterBase(ExportBase exporter, Stream stream)
    {
        this.exporter = exporter;
        this.stream = stream;
    }

    protected ExportBase Exporter()
    {
        return this.exporter;
    }

    public Stream Stream()
    {
        return this.stream;
    }

    public void SetStream(Stream stream)
    {
        this.stream = stream;
    }
}
