/*
 * Abstract disposable base that holds an exporter and an output stream, both set by the
 * constructor. Only the stream can be replaced later, through a().
 */
using System.IO;
using Spire.DataExport.Common;

internal abstract class spra6 : DisposabledObject
{
	private ExportBase exporter;

	private Stream stream;

	protected ExportBase n()
	{
		return exporter;
	}

	public Stream o()
	{
		return stream;
	}

	public void a(Stream value)
	{
		stream = value;
	}

	public spra6()
	{
	}

	public spra6(ExportBase export, Stream output)
	{
		exporter = export;
		stream = output;
	}
}
