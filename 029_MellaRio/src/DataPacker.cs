/// <summary>
/// Exposes one static Transform that hands the byte array directly to Compressor.adpo.
/// </summary>
internal class DataPacker
{
	public static byte[] Transform(byte[] data)
	{
		return Compressor.adpo(data);
	}

}
