/// <summary>
/// Reads theme records into the document and creates its ThemeColors if none exist. ApplyTheme sets
/// up a FormatSchemeReader on the same document, record reader and reader. It then walks the root
/// records, passing theme names to the reader and handing format-scheme records to that scheme
/// reader.
/// </summary>
internal class ThemeParser : ContentParserBase
{
	private FormatSchemeReader formatSchemeReader;

	private string themeName;

	internal string ThemeName
	{
		get
		{
			return themeName;
		}
		set
		{
			themeName = value;
		}
	}

	internal int ApplyTheme()
	{
		if (Document.Themes == null)
		{
			Document.Themes = new ThemeColors(Document);
		}
		formatSchemeReader = new FormatSchemeReader();
		formatSchemeReader.Document = Document;
		formatSchemeReader.RecordReader = RecordReader;
		formatSchemeReader.Reader = Reader;
		formatSchemeReader.SetStyleContext(Document.Themes);
		formatSchemeReader.SetRecordHandler(new RecordHandler(Reader));
		return RecordReader.ReadRoot(DispatchThemeRecord);
	}

	private int DispatchThemeRecord(byte tag, long length)
	{
		int result = ResultCodes.Success;
		if (ThemeCodes.ThemeElement == tag)
		{
			Reader.ElementIndex = 0;
			result = RecordReader.ReadChildren(length, ReadThemeElement);
		}
		else if (ThemeCodes.FormatScheme == tag)
		{
			// The scheme reader consumes the record on its own, and Success is returned whatever
			// ReadRecords does.
			formatSchemeReader.ReadRecords();
			result = ResultCodes.Success;
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}

	private int ReadThemeElement(byte tag, long length)
	{
		int result = ResultCodes.Success;
		if (ThemeCodes.ThemeName == tag)
		{
			string name = Reader.ReadString((int)length);
			Reader.AddThemeName(name);
		}
		else
		{
			result = ResultCodes.Unhandled;
		}
		return result;
	}
}
