/*
 * Reads a named Unicode property whose flags name the stream holding its text; that stream is
 * decoded as UTF-16 when present, else the value stays null.
 */
using System.IO;
using System.Text;

internal class UnicodeStringReader : NamedPropertyReader
{
	protected override ContentLine2 ParseNamedProperties(StreamStorage storage, TextEncodingSettings settings, byte[] data)
	{
		base.ParseNamedProperties(storage, settings, data);
		long num = NamedPropertyReader.ReadFlags(data);
		string text = MapiStreamNames.FormatPropertyStreamName(num);
		string a = null;
		MemoryStream memoryStream = storage.GetStream(text);
		if (memoryStream != null)
		{
			byte[] array = new byte[memoryStream.Length];
			memoryStream.Read(array, 0, (int)memoryStream.Length);
			a = Encoding.Unicode.GetString(array);
			// Rewinding lets later reads of this stored stream start at the beginning.
			memoryStream.Position = 0L;
		}
		return new ContentLine2((int)(num >> 16), PropertyType.Unicode, NamedPropertyReader.ReadKind(data), a);
	}
}
