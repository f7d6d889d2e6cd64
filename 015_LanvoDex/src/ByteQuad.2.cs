/// <summary>
/// Four bytes held in order as First through Fourth, with no behaviour.
/// </summary>
internal struct ByteQuad
{
	public byte First;

	public byte Second;

	public byte Third;

	public byte Fourth;
}
