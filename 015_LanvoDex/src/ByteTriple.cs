/// <summary>
/// Three bytes held in order as First through Third, with no behaviour.
/// </summary>
internal struct ByteTriple
{
	public byte First;

	public byte Second;

	public byte Third;
}
