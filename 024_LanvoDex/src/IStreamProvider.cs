/// <summary>
/// Returns an IAcceptor2 from ContentFull.
/// </summary>
internal interface IStreamProvider
{
	IAcceptor2 ContentFull();
}
