/*
 * Reads a named property whose text lives in its own substorage stream and decodes the whole
 * stream into a string-typed property item.
 */
using System.IO;
using System.Text;

internal class TextResourceLoader : NamedPropertyReader
{
	public TextResourceLoader()
	{
	}

	protected override PropertyItem2 ReadNamedPropertyEntry(CompoundStorage storage, EncodingOptions options, byte[] data)
	{
		base.ReadNamedPropertyEntry(storage, options, data);
		long offset = NamedPropertyReader.ReadOffsetField(data);
		string streamName = SubstorageNames.BuildSubstgName(offset);
		string text = null;
		MemoryStream stream = storage.GetStream(streamName);
		if (stream != null)
		{
			byte[] buffer = new byte[stream.Length];
			stream.Read(buffer, 0, (int)stream.Length);
			Encoding encoding = options.Encoding();
			if (encoding == null)
			{
				// Uses the options' encoding when there is one, otherwise the system default.
				encoding = Encoding.Default;
			}
			text = encoding.GetString(buffer);
			// Rewinds so that later readers of the same stream start at the beginning.
			stream.Position = 0L;
		}
		// The id is the upper bits of the offset field, so an offset of 0x80010000 gives 0x8001.
		// The text stays null when the stream is absent.
		return new PropertyItem2((int)(offset >> 16), StatusCode2.String8, NamedPropertyReader.ReadKindField(data), text);
	}
}
