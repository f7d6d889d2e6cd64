/// <summary>
/// Bodiless internal contracts: stepping to a next link, looking up record headers by name,
/// exposing a byte window, listing items, describing an encoded text span and writing values by
/// format.
/// </summary>
internal interface IChainable
{
	IChainable Next();
}

internal partial interface INamed
{
	string Label { get; }
}

internal interface IStoreReader : IRecordHeader
{
	IRecordHeader GetRecord(string name);

	int Revision { get; }
}

internal interface IBufferReader
{
	bool TryGetBuffer(out byte[] buffer, out int offset, out int count);

	void Consume(int count);
}

internal interface IItemProvider
{
	ComponentKeyedCollection Items { get; }
}

internal interface IEncodedText
{
	int Length { get; }

	System.Text.Encoding TextEncoding { get; }

	int Offset { get; }
}

internal interface IWriter
{
	void Write(ExportFormat format, object value);
}
