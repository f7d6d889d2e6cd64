using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

internal class OleObjectEmbedder : IDisplayName
{
	private static char[] separators;

	private string displayName;

	public virtual string PathPattern()
	{
		return "\\\\(.*?)\\.(ppt|pptx|doc|docx|xls|xlsx)";
	}

	private string RemoveNullChars(string text)
	{
		StringBuilder stringBuilder = new StringBuilder(100);
		for (int i = 0; i < text.Length; i++)
		{
			char value = text[i];
			if (value != '\0')
			{
				stringBuilder.Append(value);
			}
		}
		return stringBuilder.ToString();
	}

	public virtual string FindEmbeddedName(ArchiveEntry entry, DocumentItemCollection items, StreamStorage storage)
	{
		IEnumerator enumerator = items.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ArchiveEntry item = (ArchiveEntry)enumerator.Current;
			// Only the first matching item is examined, because every path after this check
			// returns.
			if (string.Compare(item.Name(), "\u0002OlePres000", true) != 0)
			{
				continue;
			}
			byte[] buffer = new byte[item.ContentLength()];
			Stream stream = storage.GetStream(item.Name());
			stream.Seek(0L, SeekOrigin.Begin);
			stream.Read(buffer, 0, (int)item.ContentLength());
			string text = Encoding.Unicode.GetString(buffer);
			if (text != null && text.Length > 0)
			{
				text = RemoveNullChars(text);
			}
			MatchCollection matchCollection = Regex.Matches(text, PathPattern());
			if (matchCollection.Count <= 0 || matchCollection[0].Value == null || matchCollection[0].Value.Length <= 0)
			{
				return null;
			}
			// For example, text containing "C:\docs\report.docx" matches "\docs\report.docx".
			// Splitting gives "", "docs" and "report.docx", and the last part is returned.
			string[] parts = matchCollection[0].Value.Split(separators);
			if (parts == null || parts.Length <= 0)
			{
				return null;
			}
			return parts[parts.Length - 1];
		}
		// With no presentation item, the name stays whatever displayName already holds.
		return DisplayName;
	}

	public virtual byte[] BuildStorage(ArchiveEntry entry, DocumentItemCollection items, StreamStorage storage)
	{
		displayName = FindEmbeddedName(entry, items, storage);
		CompoundFile compoundFile = new CompoundFile(storage);
		MemoryStream memoryStream = new MemoryStream();
		byte[] result;
		try
		{
			compoundFile.SaveToStream(memoryStream);
			// The bytes are copied out with ToArray before the memory stream is disposed.
			result = memoryStream.ToArray();
		}
		finally
		{
			if (memoryStream != null)
			{
				memoryStream.Dispose();
			}
		}
		return result;
	}

	public virtual DocumentFormat Options()
	{
		return DocumentFormat.Ole();
	}

	public virtual string DisplayName
	{
		get { return displayName; }
	}

	public virtual void LastResult(string value)
	{
		displayName = value;
	}

	static OleObjectEmbedder()
	{
		separators = new char[1]
		{
			'\\'
		};
	}
}
