using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Xml;

internal partial class DocxPackageWriter : IDisposable
{
	private void WriteParagraphLayout(ParagraphFormat format)
	{
		if (format.HasValue(1145))
		{
			writer.aexu(BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
			if (!format.MirrorIndents)
			{
				writer.aexs(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)], BookmarkStart.b("", 11));
			}
			writer.aexs();
		}
	}
	private void WriteHyphenation(ParagraphFormat format)
	{
		if (format.HasValue(1410))
		{
			writer.aexu(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)]);
			if (!format.SuppressAutoHyphens)
			{
				writer.aexs(BookmarkStart.b("", 0), BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], BookmarkStart.b("", 0));
			}
			writer.aexs();
		}
	}
	internal string NextId2()
	{
		string id = idCounter2.ToString();
		idCounter2++;
		return id;
	}
	private bool WriteRevisionIfAny(ParagraphBase item)
	{
		if (!item.CharacterFormat.IsDeleteRevision)
		{
			if (item.CharacterFormat.IsInsertRevision)
			{
				WriteRevision(BookmarkStart.b("", 10), item);
				return true;
			}
			return false;
		}
		WriteRevision(BookmarkStart.b("", 10), item);
		return true;
	}
	private void WriteRevision(string elementName, ParagraphBase item)
	{
		writer.aexu(elementName, namespaceMap[BookmarkStart.b("", 14)]);
		writer.aexr(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], NextId2());
		bool isInsert = item != null && item.CharacterFormat.IsInsertRevision;
		string author;
		if (item != null && !string.IsNullOrEmpty(isInsert ? item.CharacterFormat.InsertRevision.ntn() : item.CharacterFormat.DeleteRevision.ntn()))
		{
			author = isInsert ? item.CharacterFormat.InsertRevision.ntn() : item.CharacterFormat.DeleteRevision.ntn();
		}
		else if (document.BuiltinDocumentProperties != null)
		{
			author = document.BuiltinDocumentProperties.Author;
		}
		else
		{
			author = string.Empty;
		}
		if (!string.IsNullOrEmpty(author))
		{
			writer.aexr(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], author);
		}
		if (item != null)
		{
			DateTime date = isInsert ? item.CharacterFormat.InsertRevision.ntp() : item.CharacterFormat.DeleteRevision.ntp();
			writer.aexr(BookmarkStart.b("", 14), namespaceMap[BookmarkStart.b("", 14)], ValueConverter2.FormatDateLong(date));
		}
	}
	private void WriteEmptyRevision(string elementName)
	{
		WriteRevision(elementName, null);
	}
	private void WriteRevisionInfo(string elementName, FormatRevision2 revision)
	{
		WriteRevisionEntry(elementName, revision.ntn(), revision.ntp());
	}
	private void WriteRevisionEntry(string elementName, string author, DateTime date)
	{
		writer.aexu(elementName, namespaceMap[BookmarkStart.b("", 18)]);
		writer.aexr(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)], NextId2());
		writer.aexr(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)], author);
		writer.aexr(BookmarkStart.b("", 18), namespaceMap[BookmarkStart.b("", 18)], ValueConverter2.FormatDateLong(date));
	}
	private void WriteParagraphFormatRevision(ParagraphFormat format)
	{
		WriteRevisionInfo(BookmarkStart.b("", 12), format.FormatRevision);
		writer.aexu(BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
		WriteParagraphFormat(format.FormatRevision.Attributes as ParagraphFormat, null, true);
		writer.aexs();
		writer.aexs();
	}
	private void WriteCharacterFormatRevision(CharacterFormat format)
	{
		WriteRevisionInfo(BookmarkStart.b("", 4), format.FormatRevision);
		WriteCharacterProperties(format.FormatRevision.Attributes as CharacterFormat);
		writer.aexs();
	}
#if WELRITEC_DPW532_WRITECHARACTERFORMAT // name clash with the built run-properties writer WriteCharacterFormat (.49.3); this rPr-with-locale helper is called by no built piece
	private void WriteCharacterFormat(CharacterFormat format)
	{
		WriteEmptyRevision(BookmarkStart.b("", 16));
		writer.aexu(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
		if (format.HasValue(380) || format.HasValue(390))
		{
			WriteLocaleIds(format);
		}
		writer.aexs();
		writer.aexs();
	}
#endif
	private void WriteXmlProps(FormatBase format)
	{
		if (format.HasXmlProps())
		{
			int count = format.XmlProps.Count;
			for (int i = 0; i < count; i++)
			{
				XmlNode node = format.XmlProps[i];
				if (node.NodeType == XmlNodeType.Element)
				{
					node.WriteTo(writer.Writer);
				}
			}
		}
	}
	private void WriteAlignment(ParagraphFormat format, IParagraphStyle style)
	{
		if (format.HasKey(1020))
		{
			writer.aexu(BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)]);
			HorizontalAlignment horizontalAlignment = format.HorizontalAlignment;
			switch (horizontalAlignment)
			{
			case HorizontalAlignment.Center:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			case HorizontalAlignment.Distribute:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			case HorizontalAlignment.HightKashida:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			case HorizontalAlignment.Justify:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			case HorizontalAlignment.LowKashida:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			case HorizontalAlignment.MediumKashida:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			case HorizontalAlignment.Right:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			default:
				writer.aexs(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)], BookmarkStart.b("", 15));
				break;
			}
			writer.aexs();
		}
	}
	private void WriteParagraphIndents(ParagraphFormat format)
	{
		if (format.HasKey(1160) || format.HasKey(1150) || format.HasKey(1170) || format.HasKey(1165) || format.HasKey(1155) || format.HasKey(1175))
		{
			writer.aexu(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)]);
			if (format.HasKey(1165))
			{
				writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(format.LeftIndentChars * 100f));
			}
			if (format.HasKey(1160))
			{
				writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(format.LeftIndent * 20f));
			}
			if (format.HasKey(1155))
			{
				writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(format.RightIndentChars * 100f));
			}
			if (format.HasKey(1150))
			{
				writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(format.RightIndent * 20f));
			}
			if (format.HasKey(1175))
			{
				if (format.FirstLineIndentChars < 0f)
				{
					writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText((0f - format.FirstLineIndentChars) * 100f));
				}
				else
				{
					writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(format.FirstLineIndentChars * 100f));
				}
			}
			if (format.HasKey(1170))
			{
				if (format.FirstLineIndent < 0f)
				{
					writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText((0f - format.FirstLineIndent) * 20f));
				}
				else
				{
					writer.aexr(BookmarkStart.b("", 3), namespaceMap[BookmarkStart.b("", 3)], RoundToIntegerText(format.FirstLineIndent * 20f));
				}
			}
			writer.aexs();
		}
	}
}
