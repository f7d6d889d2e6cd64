// The method form of BigEndianReader2's stream (the callers' BinaryInput.GetStream(): 024 FontFileReader), next to BaseStream.
using System.IO;

internal partial class BigEndianReader2
{
	public Stream GetStream()
	{
		return BaseStream;
	}
}
