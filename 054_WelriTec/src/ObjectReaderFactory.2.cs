/*
 * Passes 6 to bp; Read builds a new sprᾲ from the reader.
 */
using System.IO;

internal class ObjectReaderFactory : bp
{
	internal ObjectReaderFactory()
		: base(6)
	{
	}

	protected override object Read(BinaryReader reader)
	{
		return new sprᾲ(reader);
	}
}
