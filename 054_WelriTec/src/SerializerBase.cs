/*
 * Abstract base for serializers that pair an integer index with text encoding, decoding and stream
 * writing. GetLabel formats the index through a fixed format string.
 */
using Spire.CompoundFile.Doc;
using System.IO;
using System.Runtime.CompilerServices;

internal abstract class SerializerBase
{
	private int index;

	[SpecialName]
	internal int GetIndex()
	{
		return index;
	}

	[SpecialName]
	internal void SetIndex(int value)
	{
		index = value;
	}

	[SpecialName]
	internal string GetLabel()
	{
		return string.Format(ClipboardData.b("", 12), index);
	}

	internal abstract string Encode(string value);

	internal abstract string Decode(string value);

	internal abstract void Write(Stream stream, string value);
}
