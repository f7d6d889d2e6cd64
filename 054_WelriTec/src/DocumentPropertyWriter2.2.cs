using System;
using System.Text;
using WelriTec;

internal class DocumentPropertyWriter2
{
	private DocumentPropertyWriter2() {}

	internal static void WriteDocumentProperties(Document document, Utf8RtfWriter writer, bool normalize)
	{
		WriteBuiltinProperties(document.BuiltinDocumentProperties, writer, normalize);
		WriteCustomProperties(document.CustomDocumentProperties, writer, normalize);
	}

	private static void WriteBuiltinProperties(BuiltinDocumentProperties properties, Utf8RtfWriter writer, bool normalize)
	{
		string tagName = BookmarkStart.b("",18);
		writer.jha(tagName);
		WriteTextProperty(writer,tagName,properties.Title,normalize);
		WriteTextProperty(writer,tagName,properties.Subject,normalize);
		WriteTextProperty(writer,tagName,properties.Author,normalize);
		WriteTextProperty(writer,tagName,properties.Keywords,normalize);
		WriteTextProperty(writer,tagName,properties.Comments,normalize);
		WriteTextProperty(writer,tagName,properties.LastAuthor,normalize);
		writer.WriteEntry(tagName,properties.RevisionNumber);
		writer.WriteDate(tagName,properties.LastPrinted);
		writer.WriteDate(tagName,properties.CreateDate);
		writer.WriteDate(tagName,properties.LastSaveDate);
		writer.WriteNumber(tagName,properties.PageCount);
		writer.WriteNumber(tagName,properties.WordCount);
		writer.WriteNumber(tagName,properties.CharCount);
		WriteTextProperty(writer,tagName,properties.Category,normalize);
		WriteTextProperty(writer,tagName,properties.Manager,normalize);
		WriteTextProperty(writer,tagName,properties.Company,normalize);
		if (properties.BytesCount > 0)
		{
			writer.WriteNumber(tagName,properties.BytesCount);
		}
		writer.WriteNumber(tagName,properties.LinesCount);
		writer.WriteNumber(tagName,properties.ParagraphCount);
		writer.jhb();
	}

	private static void WriteTextProperty(Utf8RtfWriter writer, string tagName, string value, bool normalize)
	{
		writer.BeginSection(tagName,PrepareText(value,normalize));
	}

	private static string PrepareText(string text, bool normalize)
	{
		if (!normalize)
		{
			return text;
		}
		return 
			text.Replace(BookmarkStart.b("",5),BookmarkStart.b("",5));
	}

	private static void WriteCustomProperties(CustomDocumentProperties properties, Utf8RtfWriter writer, bool normalize)
	{
		if (!HasWritableProperties(properties))
		{
			return;
		}
		writer.jha(BookmarkStart.b("",14));
		int num = 0;
		int count = properties.Count;
		while (num < count)
		{
			DocumentProperty property = properties[num];
			if (IsSerializable(property))
			{
				WriteCustomProperty(property,writer,normalize);
			}
			num++;
		}
		writer.jhb();
	}

	private static void WriteCustomProperty(DocumentProperty property, Utf8RtfWriter writer, bool normalize)
	{
		PropertyValueType valueType = property.ValueType;
		writer.jha(EncodeName(property.Name));
		switch (valueType)
		{
		case PropertyValueType.String:
			writer.jhf(BookmarkStart.b("",2),BookmarkStart.b("",2));
			writer.WriteNonEmptyText(BookmarkStart.b("",2),property.LinkSource);
			writer.WriteEscaped(PrepareText(property.ToString(),normalize));
			break;
		case PropertyValueType.Boolean:
			writer.jhf(BookmarkStart.b("",2),BookmarkStart.b("",2));
			writer.WriteEscaped(property.ToBool()?BookmarkStart.b("",2):BookmarkStart.b("",2));
			break;
		case PropertyValueType.Date:
			writer.jhf(BookmarkStart.b("",2),BookmarkStart.b("",2));
			writer.WriteEscaped(
				ValueConverter2.FormatDateLong(property.ToDateTime()));
			break;
		case PropertyValueType.Double:
			writer.jhf(BookmarkStart.b("",2),BookmarkStart.b("",2));
			writer.WriteEscaped(
				ValueConverter2.FormatDoubleInvariant(property.ToDouble()));
			break;
		case PropertyValueType.Float:
		case PropertyValueType.Int:
			writer.jhf(BookmarkStart.b("",2),BookmarkStart.b("",2));
			writer.WriteEscaped(property.ToString());
			break;
		default:
			throw new InvalidOperationException(BookmarkStart.b("",2));
		}
		writer.jhb();
	}

	private static string EncodeName(string name)
	{
		StringBuilder stringBuilder = new StringBuilder(BookmarkStart.b("",2));
		int num = 0;
		while (true)
		{
			int length = name.Length;
			while (num >= length)
			{
				return stringBuilder.ToString();
			}
			char c = name[num];
			if (char.IsLetter(c) || c == '_' || c == '-')
			{
				stringBuilder.Append(c);
			}
			else
			{
				stringBuilder.Append(BookmarkStart.b("",2));
				stringBuilder.Append(
					ValueConverter2.FormatIntegerPadEight(c));
				stringBuilder.Append('_');
			}
			num++;
		}
	}

	internal static bool HasWritableProperties(CustomDocumentProperties properties)
	{
		if (properties == null)
		{
			return false;
		}
		int num = 0;
		int count = properties.Count;
		while (true)
		{
			while (!(num >= count))
			{
				DocumentProperty property = properties[num];
				if (!IsSerializable(property))
				{
					num++;
					continue;
				}
				return true;
			}
			return false;
		}
	}

	internal static bool IsSerializable(DocumentProperty property)
	{
		if (property.Name.StartsWith(BookmarkStart.b("",4)))
		{
			return false;
		}
		return IsSupportedType(property.ValueType);
	}

	private static bool IsSupportedType(PropertyValueType valueType)
	{
		switch (valueType)
		{
		case PropertyValueType.Boolean:
		case PropertyValueType.Date:
		case PropertyValueType.Float:
		case PropertyValueType.Double:
		case PropertyValueType.Int:
		case PropertyValueType.String:
			return true;
		default:
			return false;
		}
	}

#if WELRITEC_WRITELINKTARGETS_UNUSED // WriteLinkTargets: called by no built file; its DocumentSettings (HyperlinkInfo.cs) is out
	internal static void WriteLinkTargets(DocumentSettings settings, Utf8RtfWriter writer, string target)
	{
		if (StringHelper.nns(settings.languageTag))
		{
			writer.WriteElement(BookmarkStart.b("",8),new object[] {BookmarkStart.b("",8),target,BookmarkStart.b("",8),settings.languageTag});
		}
		if (StringHelper.nns(settings.fontFamily))
		{
			writer.WriteElement(BookmarkStart.b("",8),new object[] {BookmarkStart.b("",8),target,BookmarkStart.b("",8),settings.fontFamily});
		}
	}
#endif
}
