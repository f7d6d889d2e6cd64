/*
 * Base for embedded objects that keeps a part index, shown as a four-digit hex label (26 gives
 * "0x001A"), while subclasses supply type, path and output.
 */
using System.IO;

internal abstract class EmbeddedObject
{
	private int partIndex;

	internal int PartIndex
	{
		get
		{
			return partIndex;
		}
		set
		{
			partIndex = value;
		}
	}

	internal string Label
	{
		get
		{
			return $"0x{partIndex:X4}";
		}
	}

	internal abstract string GetContentType(string A_0);

	internal abstract string ResolvePath(string A_0);

	internal abstract void WriteContent(Stream A_0, string A_1);
}
