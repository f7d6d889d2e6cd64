/// <summary>
/// Maps a NamedEntity to a ContentReaderBase.
/// </summary>
internal interface IMapper
{
	ContentReaderBase Map(NamedEntity entity);
}
