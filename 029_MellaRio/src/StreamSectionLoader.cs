/// <summary>
/// Looks up the "WORKBOOK" stream in the document root and throws StreamNotFound if neither lookup
/// returns a stream.
/// </summary>
internal class StreamSectionLoader
{
public StreamSectionLoader()
{
}

internal void LoadStream(CompoundDocument2 document)
{
	System.IO.MemoryStream stream = document.Root().ucr("WORKBOOK");
	if (stream == null)
	{
		stream = document.Root().ucr("WORKBOOK");
	}

	if (stream == null)
	{
		throw new CriteriaException(StatusCode.StreamNotFound, "WORKBOOK");
	}
}

}
