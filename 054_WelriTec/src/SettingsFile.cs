/// <summary>
/// Loads name/value entries from a stream, or from a file opened read-only and closed after
/// loading, and then calls Refresh. ReadEntries scans elements with PropertyReader and turns each
/// matching element into a NameValuePair. Each pair's data stream is filled with element text
/// through a StreamWriter or with base64-decoded content, then rewound to position 0. WriteToStream
/// emits an indented document through ArchiveWriter: a root element, then one element per entry
/// carrying its name and value. Entries whose value ends with a set suffix are written as text with
/// regex matches removed; the rest get an extra attribute and their raw data.
/// </summary>
internal class SettingsFile : DocumentReader
{
	public SettingsFile()
	{
	}

	public SettingsFile(string fileName)
	{
		using (System.IO.Stream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
		{
			LoadFrom(stream);
		}
	}

	public SettingsFile(System.IO.Stream stream)
	{
		LoadFrom(stream);
	}

	private void LoadFrom(System.IO.Stream stream)
	{
		ReadEntries(stream);
		Refresh();
	}

	private void ReadEntries(System.IO.Stream stream)
	{
		PropertyReader reader = new PropertyReader(stream);
		while (reader.MoveToElement(WelriTec.BookmarkStart.b("㬂⭄", 15)))
		{
			if (reader.GetLocalName() == WelriTec.BookmarkStart.b("㬂⭄", 15))
			{
				NameValuePair entry = ReadEntry(reader);
				GetItems().Add(entry);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private static NameValuePair ReadEntry(PropertyReader reader)
	{
		string name = reader.GetAttribute(WelriTec.BookmarkStart.b("㬂⭄", 1), "");
		string value = reader.GetAttribute(WelriTec.BookmarkStart.b("㬂⭄", 1), "");
		reader.GetAttribute(WelriTec.BookmarkStart.b("㬂⭄", 1), WelriTec.BookmarkStart.b("㬂⭄", 1));
		NameValuePair entry = new NameValuePair(name, value);
		reader.MoveToElement(WelriTec.BookmarkStart.b("㬂⭄", 1));
		string localName = reader.GetLocalName();
		if (localName != null)
		{
			if (localName == WelriTec.BookmarkStart.b("㬂⭄", 1))
			{
				System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(entry.GetData());
				reader.MoveToElement(WelriTec.BookmarkStart.b("㬂⭄", 1));
				streamWriter.Write(reader.ReadText());
				streamWriter.Flush();
			}
			else if (localName == WelriTec.BookmarkStart.b("㬂⭄", 1))
			{
				string text = reader.ReadContent();
				byte[] buffer = System.Convert.FromBase64String(text);
				entry.GetData().Write(buffer, 0, buffer.Length);
			}
		}
		entry.GetData().Position = 0L;
		return entry;
	}

	public override void WriteToStream(System.IO.Stream stream)
	{
		ArchiveWriter writer = new ArchiveWriter(stream, true);
		writer.GetOptions().SetIndent(true);
		writer.GetOptions().AddMapping("text/xml", WelriTec.BookmarkStart.b("㬂⭄", 10));
		writer.WriteStartElement(WelriTec.BookmarkStart.b("㬂⭄", 10));
		writer.WriteAttribute(WelriTec.BookmarkStart.b("㬂⭄", 10), WelriTec.BookmarkStart.b("㬂⭄", 10));
		foreach (object item in GetItems())
		{
			NameValuePair entry = (NameValuePair)item;
			entry.GetData().Position = 0L;
			writer.WriteStartElement(WelriTec.BookmarkStart.b("㬂⭄", 10));
			writer.WriteAttribute(WelriTec.BookmarkStart.b("㬂⭄", 10), entry.GetName());
			writer.WriteAttribute(WelriTec.BookmarkStart.b("㬂⭄", 10), entry.GetValue());
			if (entry.GetValue().EndsWith(WelriTec.BookmarkStart.b("㬂⭄", 10)))
			{
				System.IO.StreamReader streamReader = new System.IO.StreamReader(entry.GetData());
				string input = streamReader.ReadToEnd();
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("㬂⭄", 10));
				input = regex.Replace(input, "");
				writer.WriteStartElement(WelriTec.BookmarkStart.b("㬂⭄", 10));
				writer.WriteText(input);
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteAttribute(WelriTec.BookmarkStart.b("㬂⭄", 10), WelriTec.BookmarkStart.b("㬂⭄", 10));
				writer.WriteStartElement(WelriTec.BookmarkStart.b("㬂⭄", 10));
				writer.WriteStream(entry.GetData());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.Close();
	}
}
