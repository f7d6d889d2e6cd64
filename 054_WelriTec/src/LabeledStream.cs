/*
 * Builds a StreamHolder with a label taken from a ZipEntry's FileName, a given string or another
 * holder's Label.
 */
using System.IO;

internal partial class LabeledStream : StreamHolder
{
	public LabeledStream(ZipEntry entry)
		: base(entry.DataStream)
	{
		BackingLabel = entry.FileName;
	}

	internal LabeledStream(Stream stream, string label)
		: base(stream)
	{
		BackingLabel = label;
	}

	internal LabeledStream(StreamHolder holder)
		: base(holder.BaseStream())
	{
		BackingLabel = holder.Label();
	}

	/// <summary>
	/// The base constructor copies the bytes, so the duplicate has its own MemoryStream.
	/// </summary>
	internal StreamHolder Duplicate()
	{
		return new LabeledStream(ContentStream, BackingLabel);
	}
}
