/*
 * Writes document fields out as markup while the document is walked. WriteField flags the items of
 * a field's code part, up to its separator, with SkipDocxItem, and then writes markup for the
 * field type through the writer from context.zre(). When context.zrg() is true, only date fields
 * are handled, through an RtfExporter. Most field types stay open on a stack until EndFieldMark
 * sees that field's end mark, so the two methods must be called in document order. WriteTocField
 * writes a numbered list of entries for TOC and index fields and stores the field in context.zqu.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FieldWriter
{
	private readonly DocumentContext2 context;
	private readonly BookmarkWriter bookmarkWriter;
	private readonly RtfExporter rtfExporter;
	private readonly ShapeWriter shapeWriter;
	/// <summary>
	/// Fields whose element is open and not yet finished, most recent on top. A field nested inside
	/// another sits above it, and EndFieldMark only ever finishes the top one.
	/// </summary>
	private Stack<Field> fieldStack = new Stack<Field>();

	internal FieldWriter(DocumentContext2 doc)
	{
		context = doc;
		rtfExporter = new RtfExporter(context);
		shapeWriter = new ShapeWriter(context);
		bookmarkWriter = new BookmarkWriter(context);
	}

	internal VisitResult WriteField(Field field)
	{
		// The same key is passed to every BookmarkStart.b call in this method.
		int key = 6;
		FieldType fieldType = field.Type;
		FieldRange2 range = field.Range;
		// Once set, no later item is flagged. Items before the separator (the field code) get
		// SkipDocxItem true, and the separator and the result after it are left as they are.
		bool separatorFound = false;

		foreach (DocumentObject item in range)
		{
			if (item is ParagraphBase && !separatorFound)
			{
				(item as ParagraphBase).SkipDocxItem = true;
			}
			// A top-level separator must be a FieldMark of the enum's default type and the same
			// object as field.Separator. The break then ends the walk, so later items, including
			// End, are not visited.
			if (field.Separator != null && item is FieldMark
				&& (item as FieldMark).Type == default(FieldMarkType)
				&& field.Separator == item)
			{
				separatorFound = true;
				break;
			}
			Paragraph paragraph = item as Paragraph;
			if (paragraph != null)
			{
				// Children of a paragraph are flagged the same way. The inner break only leaves
				// this loop, so the outer loop goes on, but with separatorFound set it flags
				// nothing more.
				foreach (DocumentObject child in paragraph.ChildObjects)
				{
					if (child is ParagraphBase && !separatorFound)
					{
						(child as ParagraphBase).SkipDocxItem = true;
					}
					if (field.Separator != null && child is FieldMark && field.Separator == child)
					{
						separatorFound = true;
						break;
					}
				}
				// Only paragraphs that lie wholly before the separator are added to context.zqw.
				if (!separatorFound)
				{
					context.zqw.Add(paragraph);
				}
			}
			// With no separator before it, the end mark was flagged at the top of the loop, and
			// this clears that flag again.
			if (item is FieldMark && field.End != null && item == field.End)
			{
				(item as ParagraphBase).SkipDocxItem = false;
			}
		}

		MarkupWriter2 writer = context.zre();
		RtfExporter fieldExporter = new RtfExporter(context);

		// In this mode only the four date types produce output, and nothing is pushed. Their end
		// marks therefore never match CurrentField in EndFieldMark.
		if (context.zrg())
		{
			if (fieldType == FieldType.FieldCreateDate
				|| fieldType == FieldType.FieldSaveDate
				|| fieldType == FieldType.FieldPrintDate
				|| fieldType == FieldType.FieldDate)
			{
				string formatting = DoFieldFormat(field.FormattingString);
				fieldExporter.ExportField(formatting, field);
			}
			return default(VisitResult);
		}

		// Beyond this point, output happens only for content kind 1 or when zrh() is true.
		if (context.zri() != (ContentKind3)1 && !context.zrh())
		{
			return default(VisitResult);
		}

		switch (fieldType)
		{
			case FieldType.FieldTitle:
			case FieldType.FieldSubject:
			case FieldType.FieldAuthor:
			case FieldType.FieldRevisionNum:
			case FieldType.FieldEditTime:
				// The cases that push the field leave their element open, and EndFieldMark later
				// calls jhb and pops it.
				writer.jha(BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				fieldStack.Push(field);
				break;
			case FieldType.FieldKeyWord:
			case FieldType.FieldNumWords:
				writer.jha(BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), UnitConverter3.nsp(StripToken(field.pl()).Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), "").Trim()));
				fieldStack.Push(field);
				break;
			case FieldType.FieldLastSavedBy:
				writer.jha(BookmarkStart.b("", key));
				fieldStack.Push(field);
				break;
			case FieldType.FieldCreateDate:
			case FieldType.FieldSaveDate:
			case FieldType.FieldPrintDate:
			case FieldType.FieldDate:
				writer.jha(BookmarkStart.b("", key));
				// The date value is written only when the formatting string is not empty after
				// DoFieldFormat strips it.
				if (DoFieldFormat(field.FormattingString) != "")
				{
					writer.jhf(BookmarkStart.b("", key), fieldExporter.NextEquationNumber());
				}
				fieldStack.Push(field);
				break;
			case FieldType.FieldNumPages:
				writer.jha(BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), UnitConverter3.nsp(StripToken(field.pl()).Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), "").Trim()));
				writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				fieldStack.Push(field);
				break;
			case FieldType.FieldFileName:
				writer.jha(BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				if (field.pl().Trim().ToLower().EndsWith(BookmarkStart.b("", key)))
				{
					writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				}
				fieldStack.Push(field);
				break;
			case FieldType.FieldTemplate:
				writer.jha(BookmarkStart.b("", key));
				if (field.pl().Trim().ToLower().EndsWith(BookmarkStart.b("", key)))
				{
					writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				}
				fieldStack.Push(field);
				break;
			case FieldType.FieldPage:
				writer.jha(BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), UnitConverter3.nsp(StripToken(field.pl()).Replace(BookmarkStart.b("", key), "").Replace(BookmarkStart.b("", key), "").Trim()));
				writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// A page field with no End would never be popped, so its element is finished at
				// once with jhb instead.
				if (field.End != null)
				{
					fieldStack.Push(field);
				}
				else
				{
					context.zre().jhb();
				}
				break;
			// These types write nothing and are not pushed.
			case FieldType.FieldComments:
			case FieldType.FieldNumChars:
			case FieldType.FieldTime:
				break;
			// A merge field is not pushed. Its text is written and the element is finished here.
			case FieldType.FieldMergeField:
				writer.jha(BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), "");
				writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), StripToken(field.pl()).Replace(BookmarkStart.b("", key), "").Trim());
				writer.jhh(field.Text);
				context.zre().jhb();
				break;
			case FieldType.FieldHyperlink:
			{
				writer.jha(BookmarkStart.b("", key));
				string target;
				// With an empty Code and a non-null Value, the target is formatted from Value.
				// Otherwise it comes from the code text with StripToken applied.
				if (field.Code == "" && field.Value != null)
				{
					target = string.Format(BookmarkStart.b("", key), field.Value);
				}
				else
				{
					target = StripToken(field.pl()).Replace(BookmarkStart.b("", key), "").Trim();
				}
				string address = target.Replace(BookmarkStart.b("", key), "");
				address = address.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
				string backslash = "\\";
				bool hasPrefix = address.IndexOf(BookmarkStart.b("", key)) != -1
					|| address.IndexOf(BookmarkStart.b("", key)) != -1
					|| address.IndexOf(BookmarkStart.b("", key)) != -1
					|| address.IndexOf(BookmarkStart.b("", key)) != -1
					|| address.IndexOf(BookmarkStart.b("", key)) != -1;
				// If none of the five substrings occurs, doubled backslashes are replaced. Then
				// either a three-character lead is removed or, for a local link or a matching
				// switch, a prefix is added.
				if (!hasPrefix)
				{
					address = address.Replace(string.Concat(backslash, backslash), BookmarkStart.b("", key));
					// The Length > 2 test keeps Substring(0, 3) in range. A two-character address
					// skips straight to the local check.
					if (address.Length > 2 && address.Substring(0, 3) == BookmarkStart.b("", key))
					{
						address = address.Remove(0, 3);
					}
					else if (field.IsLocal
						|| field.FormattingString.IndexOf(string.Concat(backslash, backslash, BookmarkStart.b("", key))) != -1)
					{
						if (!address.StartsWith(BookmarkStart.b("", key)))
						{
							address = address.Insert(0, BookmarkStart.b("", key));
						}
					}
				}
				// When this prefix is present, the address is rebuilt from target, and the edits
				// above are dropped.
				if (address.StartsWith(BookmarkStart.b("", key)))
				{
					address = target.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
				}
				string cleaned = address.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// Vertical tab characters are removed from the address.
				address = cleaned.Replace("\v", string.Empty).Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)).Replace(BookmarkStart.b("", key), BookmarkStart.b("", key));
				if (address.StartsWith(BookmarkStart.b("", key)))
				{
					address = address.Remove(0, 3);
				}
				writer.jhf(BookmarkStart.b("", key), address);
				writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));
				writer.jhf(BookmarkStart.b("", key), BookmarkStart.b("", key));

				// A field that ends in its own paragraph stays open for EndFieldMark. One that
				// spans paragraphs has its display text gathered and written now.
				bool sameParagraph = field.End != null && field.OwnerParagraph == field.End.OwnerParagraph;
				if (sameParagraph)
				{
					fieldStack.Push(field);
					break;
				}

				// Text from TextRange items after the separator is joined, both at the top level
				// and inside paragraphs. Every ParagraphBase in the range is flagged with
				// SkipDocxItem.
				string text = string.Empty;
				bool afterSeparator = false;
				foreach (DocumentObject item in range)
				{
					Paragraph paragraph = item as Paragraph;
					if (item is TextRange && afterSeparator)
					{
						text += (item as TextRange).Text;
					}
					else if (paragraph != null)
					{
						foreach (DocumentObject child in paragraph.ChildObjects)
						{
							if (child is TextRange && afterSeparator)
							{
								text += (child as TextRange).Text;
							}
							else if (child is FieldMark && field.Separator == child)
							{
								afterSeparator = true;
							}
							(child as ParagraphBase).SkipDocxItem = true;
						}
					}
					else if (item is FieldMark && field.Separator == item)
					{
						afterSeparator = true;
					}
					if (item is ParagraphBase)
					{
						(item as ParagraphBase).SkipDocxItem = true;
					}
				}
				writer.jhh(text);
				context.zre().jhb();
				break;
			}
		}
		return default(VisitResult);
	}

	/// <summary>
	/// Removes every occurrence of one string. The text comes back unchanged when that string is
	/// absent.
	/// </summary>
	private static string StripToken(string text)
	{
		int index = text.IndexOf(BookmarkStart.b("", 11));
		if (index >= 0)
		{
			text = text.Replace(BookmarkStart.b("", 11), "");
		}
		return text;
	}

	/// <summary>
	/// A null formatting string gives "". Otherwise the string has the given substrings removed and
	/// is trimmed.
	/// </summary>
	private static string DoFieldFormat(string formattingString)
	{
		if (formattingString == null)
		{
			return "";
		}
		return formattingString.Replace(BookmarkStart.b("", 1), "").Replace(BookmarkStart.b("", 1), "").Replace(BookmarkStart.b("", 1), "").Trim();
	}

	/// <summary>
	/// Only the end mark of the top field is acted on. Any other mark, such as that of a field that
	/// was never pushed, leaves the stack as it is.
	/// </summary>
	internal VisitResult EndFieldMark(FieldMark mark)
	{
		if (CurrentField == null)
		{
			return default(VisitResult);
		}
		if (CurrentField.End != mark)
		{
			return default(VisitResult);
		}
		// A TOC field on top of the stack is neither finished nor popped here.
		if (CurrentField.Type == FieldType.FieldTOC)
		{
			return default(VisitResult);
		}
		context.zre().jhb();
		fieldStack.Pop();
		return default(VisitResult);
	}

	/// <summary>
	/// Opens an element, writes the entry list, and opens a second element. It then passes zero to
	/// zrt and zrf and records the field in context.zqu.
	/// </summary>
	internal void WriteTocField(Field field)
	{
		int number = 3;
		string tagName = BookmarkStart.b("", number);
		if (field.Type == FieldType.FieldIndex)
		{
			tagName = BookmarkStart.b("", number);
		}
		MarkupWriter2 writer = context.zre();
		new ParagraphTextExtractor(context);
		writer.jha(tagName);
		WriteEntryList(field, tagName);
		writer.jha(BookmarkStart.b("", number));
		context.zrt(0);
		context.zrf(0);
		context.zqu = field;
	}

	/// <summary>
	/// The entry count comes from the text after the first '-' in the code that nse returns, with
	/// quotes trimmed. For example, "1-3" splits into "1" and "3", so "3" is written and parsed as
	/// the count. Without a '-', the default of 9 is written.
	/// </summary>
	private void WriteEntryList(Field field, string tagName)
	{
		int number = 8;
		MarkupWriter2 writer = context.zre();
		string listTag = string.Format(BookmarkStart.b("", number), tagName);
		string entryTag = string.Format(BookmarkStart.b("", number), tagName);
		writer.jha(listTag);
		string code = UnitConverter3.nse(field.FormattingString, BookmarkStart.b("", number));
		string[] parts = code.Trim('"').Split('-');
		int count = 9;
		if (parts.Length > 1)
		{
			writer.WriteStringValue(BookmarkStart.b("", number), parts[1]);
			count = ValueConverter2.ParseRoundedInt(parts[1]);
		}
		else
		{
			writer.WriteIntValue(BookmarkStart.b("", number), count);
		}
		writer.jhg(BookmarkStart.b("", number));
		// Entries are numbered 1 to count. A count of zero or less writes no entries.
		for (int i = 0; i < count; i++)
		{
			writer.jha(entryTag);
			writer.WriteIntValue(BookmarkStart.b("", number), i + 1);
			writer.jhg(BookmarkStart.b("", number));
			writer.jhg(BookmarkStart.b("", number));
			writer.jha(BookmarkStart.b("", number));
			writer.WriteStringValue(BookmarkStart.b("", number), BookmarkStart.b("", number));
			writer.WriteStringValue(BookmarkStart.b("", number), BookmarkStart.b("", number));
			writer.jhc(BookmarkStart.b("", number));
			writer.jhg(BookmarkStart.b("", number));
			writer.jhc(entryTag);
		}
		writer.jhc(listTag);
	}

	/// <summary>
	/// Null when no field is open, otherwise the top of the stack without removing it.
	/// </summary>
	private Field CurrentField
	{
		get
		{
			if (fieldStack == null || fieldStack.Count <= 0)
			{
				return null;
			}
			return fieldStack.Peek();
		}
	}
}
