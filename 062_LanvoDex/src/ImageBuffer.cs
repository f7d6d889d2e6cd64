/// <summary>
/// Pairs an ImageInfo with a byte array and a separate int length.
/// </summary>
internal struct ImageBuffer
{
	public ImageInfo Info;

	public int Length;

	public byte[] Data;
}
