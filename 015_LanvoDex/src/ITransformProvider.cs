/// <summary>
/// Creates an ActionDescriptor from a StreamSource.
/// </summary>
internal interface ITransformProvider
{
	ActionDescriptor Create(StreamSource source);
}
