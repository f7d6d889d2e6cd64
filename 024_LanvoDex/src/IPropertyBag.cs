/// <summary>
/// Returns seven kinds of record, from header to footer, and emits entry records.
/// </summary>
internal interface IPropertyBag
{
	HeaderRecord Header();

	TableRecord Table();

	IndexRecord Index();

	BodyRecord Body();

	TrailerRecord Trailer();

	MetaRecord Meta();

	StreamRecord Footer();

	void Emit(EntryRecord entry);
}
