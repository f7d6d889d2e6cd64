/// <summary>
/// Lets a type populate itself by reading from a System.IO.BinaryReader.
/// </summary>
internal interface IBinaryReadable
{
	void Read(System.IO.BinaryReader reader);
}
