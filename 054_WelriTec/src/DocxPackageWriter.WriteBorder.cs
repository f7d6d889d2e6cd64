internal partial class DocxPackageWriter : System.IDisposable
{

	/// <summary>
	/// Write the border formatting
	/// </summary>
	/// <param name="border"></param>
	/// <param name="borderType"></param>
	/// <param name="scaleBorderWidthFactor"></param>
	private void WriteBorder(WelriTec.Formatting.Border border, string borderType, int scaleBorderWidthFactor)
	{
		if (border.IsDefault)
		{
			return;
		}
		WelriTec.Documents.BorderStyle borderStyle = border.BorderType;
		int num = (int)(border.LineWidth * scaleBorderWidthFactor);
		float space = border.Space;
		if (borderStyle == WelriTec.Documents.BorderStyle.Cleared)
		{
			writer.WriteStartElement(borderType, tagNames[WelriTec.BookmarkStart.b("", 2)]);
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2));
			writer.WriteEndElement();
			return;
		}
		writer.WriteStartElement(borderType, tagNames[WelriTec.BookmarkStart.b("", 2)]);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], GetBorderStyleValue(borderStyle));
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], num.ToString());
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], space.ToString());
		if (!border.Color.IsEmpty && !(border.Color == System.Drawing.Color.Black))
		{
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], ColorToHex(border.Color));
		}
		else
		{
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2));
		}
		if (border.Shadow)
		{
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 2), tagNames[WelriTec.BookmarkStart.b("", 2)], WelriTec.BookmarkStart.b("", 2));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// write the Language tag.
	/// </summary>
	/// <param name="characterFormat"></param>
	private void WriteLocales(WelriTec.Formatting.CharacterFormat characterFormat)
	{
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)]);
		if (characterFormat.HasValue(380))
		{
			string asciiLocale = FormatLocaleId(characterFormat.LocaleIdASCII);
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)], asciiLocale);
		}
		if (characterFormat.HasValue(390))
		{
			string farEastLocale = FormatLocaleId(characterFormat.LocaleIdFarEast);
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)], farEastLocale);
		}
		if (characterFormat.HasValue(340))
		{
			string bidiLocale = FormatLocaleId(characterFormat.LocaleIdBi);
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)], bidiLocale);
		}
		writer.WriteEndElement();
	}

#if WELRITEC_DOCXPACKAGEWRITER57_LANGUAGE_COPY // the theme font languages again: built in DocxPackageWriter.WriteFrame (WriteLanguage over LocaleIds, which the settings writer .WriteSettingsPart calls); called by no file
	/// <summary>
	/// Write the language values
	/// </summary>
	/// <param name="locales"></param>
	private void WriteSpacingValues(LocaleFormatSetter locales)
	{
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)]);
		string asciiLocale = FormatLocaleId((int)locales.GetLocaleIdAscii());
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)], asciiLocale);
		string farEastLocale = FormatLocaleId((int)locales.GetLocaleIdFarEast());
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)], farEastLocale);
		string bidiLocale = FormatLocaleId((int)locales.GetLocaleIdBi());
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), tagNames[WelriTec.BookmarkStart.b("", 1)], bidiLocale);
		writer.WriteEndElement();
	}
#endif

	/// <summary>
	/// Converts the locale id to its string representation
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	private string FormatLocaleId(int value)
	{
		if (value != 1034)
		{
			return EnumStringMaps.NameFromLocaleId((WelriTec.LocaleIDs)value);
		}
		return WelriTec.BookmarkStart.b("", 16);
	}

	/// <summary>
	/// Writes a toggle character property
	/// </summary>
	/// <param name="key"></param>
	/// <param name="tag"></param>
	/// <param name="characterFormat"></param>
	private void WriteCharacterProperty(short key, string tag, WelriTec.Formatting.CharacterFormat characterFormat)
	{
		if (characterFormat.GetBoolValue(key))
		{
			writer.WriteStartElement(tag, tagNames[WelriTec.BookmarkStart.b("", 9)]);
			writer.WriteEndElement();
			return;
		}
		if (characterFormat.HasValue(key))
		{
			writer.WriteStartElement(tag, tagNames[WelriTec.BookmarkStart.b("", 9)]);
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 9), tagNames[WelriTec.BookmarkStart.b("", 9)], WelriTec.BookmarkStart.b("", 9));
			writer.WriteEndElement();
		}
	}
}
