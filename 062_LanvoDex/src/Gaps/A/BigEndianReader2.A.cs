// The method form of BigEndianReader2's stream (the callers' FontDataReader2.GetStream(): 024 PdfStreamObject), next to BaseStream.
using System.IO;

internal partial class BigEndianReader2
{
	public Stream GetStream()
	{
		return BaseStream;
	}
}
