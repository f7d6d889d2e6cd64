/*
 * Decodes a named-property entry whose UTF-16 string value is held in a substorage stream named
 * from the entry's offset field.
 */
using System.IO;
internal class UnicodeRecordReader : NamedPropertyReader
{
	protected override PropertyItem2 ReadNamedPropertyEntry(CompoundStorage storage, EncodingOptions options, byte[] data)
	{
		base.ReadNamedPropertyEntry(storage, options, data);
		long num = NamedPropertyReader.ReadOffsetField(data);
		string arg = SubstorageNames.BuildSubstgName(num);
		string text = null;
		MemoryStream memoryStream = storage.GetStream(arg);
		// If the stream is missing, the property is still built, with null text.
		if (memoryStream != null)
		{
			byte[] array = new byte[memoryStream.Length];
			memoryStream.Read(array, 0, (int)memoryStream.Length);
			text = System.Text.Encoding.Unicode.GetString(array);
			// Puts the position back to the start after reading the whole stream.
			memoryStream.Position = 0L;
		}
		// The property id is the offset field shifted right by 16 bits, and the type is always
		// Unicode.
		return new PropertyItem2((int)(num >> 16), StatusCode2.Unicode, NamedPropertyReader.ReadKindField(data), text);
	}
}
