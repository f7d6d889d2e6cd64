/// <summary>
/// Wraps one raw byte array in Data, which stays null until assigned.
/// </summary>
internal class BinaryBlob
{
	internal byte[] Data;
}
