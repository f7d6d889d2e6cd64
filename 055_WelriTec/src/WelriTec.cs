#if WELRITEC_UNCALLED_TABLEBUILDER // the table reader over the reader-rendering DocumentWriter: BuildTable/FormatRows called by no file outside it
internal class TableBuilder {
	private TableBuilder()
	{
	}

	internal static void BuildTable(DocumentWriter writer)
	{

		WelriTec.Document document = writer.__ne22aa5195d3e052c35b9387e();

		writer.ᜁ(new WelriTec.Table(document));

		WelriTec.Formatting.RowFormat format = new WelriTec.Formatting.RowFormat(document);

		ContentCursor cursor = writer.ᜋ();

		string tag = cursor.ᜩ();

		while (cursor.ᜃ(tag))
		{
			FormatRows(writer, format);
		}

		ApplyPreferredWidth(writer, format);
	}

	internal static void FormatRows(DocumentWriter writer, WelriTec.Formatting.RowFormat format)
	{

		BookmarkSource customXml = default;

		WelriTec.TableCell tableCell = default;

		WelriTec.Documents.Paragraph paragraph = default;

		string tag = default;

		ContentCursor cursor;

		WelriTec.TableRow lastRow;

		cursor = writer.ᜋ();

		cursor.ᜤ();

		if (writer.ᜂ())
		{
			customXml = RowMarkupFactory.ᜀ(writer, WelriTec.Documents.Markup.MarkupLevel.Row);
			writer.ᜁ(customXml);

			while (cursor.ᜃ(customXml.Description))
			{
				FormatRows(writer, format);
			}

			writer.ᜀ(WelriTec.Documents.DocumentObjectType.CustomXml);
			return;
		}

		tag = cursor.ᜩ();

		if (tag == WelriTec.Collections.ColumnCollection.b("", 1))
		{
			RowAppender.ᜀ(format, writer, false);
			return;

		}

		else if (tag == WelriTec.Collections.ColumnCollection.b("", 1))
		{
			TableFormatter.ᜁ(cursor, ((WelriTec.Table)writer.iab()).DocxTableFormat.Format);

		}

		else if (tag == WelriTec.Collections.ColumnCollection.b("", 1))
		{
			CellWidthApplier.ᜁ(writer, format);
			return;

		}

		else if (tag == WelriTec.Collections.ColumnCollection.b("", 1))
		{
			lastRow = writer.__ne22aa5195d3e052c35b9387e().LastSection.Tables[writer.__ne22aa5195d3e052c35b9387e().LastSection.Tables.Count - 1].LastRow;

			tableCell = lastRow.Cells[lastRow.Cells.Count - 1];

			paragraph = tableCell.Items[tableCell.Items.Count - 1] as WelriTec.Documents.Paragraph;

			if (paragraph == null)
			{
				paragraph = tableCell.AddParagraph();

			}

			ParagraphInserter.ᜀ(writer, paragraph);

		}

		else
		{
			ReadTableContent(writer, format);

		}

	}
	private static void ApplyPreferredWidth(DocumentWriter writer, WelriTec.Formatting.RowFormat format)
	{

		WelriTec.Table table = (WelriTec.Table)writer.iab();

		table.PreferredTableWidth = format.TablePreferredWidthInfo;

		writer.ᜀ(WelriTec.Documents.DocumentObjectType.Table);
	}

	private static void ReadTableContent(DocumentWriter writer, WelriTec.Formatting.RowFormat format)
	{

		string tag = default, name = default;

		ContentCursor cursor = writer.ᜋ();

		name = cursor.ᜩ();

		if (name == WelriTec.Collections.ColumnCollection.b("", 17))
		{
			ApplyPreferredWidth(writer, format);

			BuildTable(writer);

			writer.ᜁ(new WelriTec.Table(writer.__ne22aa5195d3e052c35b9387e()));

		}

		else if (name == WelriTec.Collections.ColumnCollection.b("", 17))
		{
			ApplyPreferredWidth(writer, format);

			DocumentStartHelper.ᜀ(writer);

			writer.ᜁ(new WelriTec.Table(writer.__ne22aa5195d3e052c35b9387e()));

		}

		else if (name == WelriTec.Collections.ColumnCollection.b("", 17))
		{
			cursor.ᜅ();

		}

		else
		{
			tag = cursor.ᜩ();

			while (cursor.ᜃ(tag))
			{
				FormatRows(writer, format);

			}

		}

	}
}
#endif
internal partial class DictionaryHelper {
	private DictionaryHelper()
	{
	}

	public static void FillMap(object[] pairs, System.Collections.IDictionary map, System.Collections.IDictionary reverseMap)
	{

		FillMap(pairs, map, reverseMap, false);
	}
	public static void FillMapLowerCase(object[] pairs, System.Collections.IDictionary map, System.Collections.IDictionary reverseMap)
	{

		FillMap(pairs, map, reverseMap, true);
	}

	private static void FillMap(object[] pairs, System.Collections.IDictionary map, System.Collections.IDictionary reverseMap, bool lowerCaseKeys)
	{

		int length;

		object key;

		int tagCount;

		length = pairs.Length / 2;

		for (tagCount = 0; tagCount < length; tagCount++)
		{

			key = pairs[tagCount * 2];

			try
			{
				if (lowerCaseKeys && key is string)
				{
					key = ((string)key).ToLower();

				}

				map.Add(key, pairs[(tagCount * 2) + 1]);

				if (reverseMap != null)
				{
					reverseMap.Add(pairs[(tagCount * 2) + 1], pairs[tagCount * 2]);
				}

			}

			catch
			{
				//Eat duplicate key exception
			}
				
		}
	}

	public static object GetValue(System.Collections.IDictionary map, object key, object defaultValue)
	{

		object value = default;

		if (key != null)
		{
			value = map[key];

		}

		if (value != null)
		{
			return value;

		}
		if (defaultValue == null)
		{
			throw new System.InvalidOperationException(string.Format(WelriTec.Collections.ColumnCollection.b("", 9), key));

		}

		return defaultValue;
	}

	public static object GetValue(System.Collections.IDictionary map, string key, object defaultValue)
	{
		return GetValue(map, (object)key.ToLower(), defaultValue);
	}

	public static object GetRequiredValue(System.Collections.IDictionary map, object key)
	{
		return GetValue(map, key, null);
	}
	public static object Lookup(System.Collections.IDictionary map, object key)
	{
		if (key == null)
		{
			return null;
		}
		else
		{
			return map[key];

		}

	}


}
