/*
 * Reads the field element at the current position of the writer's reader and appends matching
 * field nodes to a paragraph. TryInsertFieldByName looks up the element's local name in a shared
 * table that is built lazily, turns it into an index and hands off to one helper per case. It
 * returns false for a null or unknown name, which leaves the element to its caller. Most helpers
 * build a field code from attributes and use the element's inner text as the shown value.
 * InsertField then appends the field with its separator, value and end marks. All helpers share
 * the one reader from writer.CurrentTokenizer(), so the order in which they read attributes and
 * text matters.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class FieldInserter2
{
	/// <summary>
	/// The private constructor stops instances from being made; every member is static.
	/// </summary>
	private FieldInserter2()
	{
	}

	/// <summary>
	/// Returns true once some helper has handled the element, even a helper that adds nothing, and
	/// false when the name is missing or not in the table. The caller's format may be changed by
	/// the date and hyperlink helpers, which copy or import formatting into it.
	/// </summary>
	internal static bool TryInsertFieldByName(DocumentWriter writer, Paragraph paragraph, CharacterFormat format
		, Style style, ContinuousBreak columnBreak, DocumentObject owner)
	{
		StreamContentReader strreplacer = writer.CurrentTokenizer();
		string fieldName;
		// A null local name means the reader is not on a named element, so nothing is inserted.
		if ((fieldName = strreplacer.GetLocalName()) == null) return false;
		int num;
		// The table is built on the first call and kept in the shared LookupTables field, so later
		// calls reuse it. Its keys use the default case-sensitive comparer, so "date" does not
		// match "Date". The integer values are the switch cases below, so a new entry needs a
		// matching case.
		if (LookupTables.FieldNameIndex == null)
		{
			var dictionary = new Dictionary<string, int>(37){{"TOC", 0}      ,{"Date", 1}
			,{"EditTime", 2}      ,{"UserInitials", 3}      ,{"Page", 4}
			,{"Subject", 5}      ,{"Symbol", 6}      ,{"Keywords", 7}
			,{"RevNum", 8}      ,{"MergeField", 9}      ,{"Sequence", 10}
			,{"FileName", 11}      ,{"MergeRec", 12}      ,{"Index", 13}
			,{"NumPages", 14}      ,{"CreateDate", 15}      ,{"AuthorName", 16}
			,{"SaveDate", 17}      ,{"PrintDate", 18}      ,{"For", 19}
			,{"DDEAUTO", 20}      ,{"GoToButton", 21}      ,{"MacroButton", 22}
			,{"IF", 23}      ,{"IncludeText", 24}      ,{"Hyperlink", 25}
			,{"PTEdit", 26}      ,{"DocPropertyInfo", 27}      ,{"AddIn", 28}
			,{"ReferTo", 29}      ,{"SET", 30}      ,{"StyleRef", 31}
			,{"XE", 32}      ,{"ImportLink", 33}      ,{"Ref", 34}      ,{"Title", 35}
			 ,{"INCLUDEPICTURE", 36}
			};
			LookupTables.FieldNameIndex = dictionary;
		}
		// Any name not in the table returns false before any node is created.
		if (!LookupTables.FieldNameIndex.TryGetValue(fieldName, out num)) return false;

		// Several indexes share one helper, and some pairs reuse the same field type (21 and 22,
		// 23 and 24, 26 and 27).
		switch (num)
		{
		   case 0:
			InsertReferenceField(writer, paragraph, format, style);
			break;
		   case 1:
			InsertSimpleField(writer, paragraph, FieldType.FieldRevisionNum,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 2:
			InsertSimpleField(writer, paragraph, FieldType.FieldEditTime,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 3:
			InsertSimpleField(writer, paragraph, FieldType.FieldKeyWord,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 4:
			InsertSimpleField(writer, paragraph, FieldType.FieldSubject,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 5:
			InsertSimpleField(writer, paragraph, FieldType.FieldComments,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 6:
			InsertHyperlinkField(writer, paragraph, columnBreak, owner, format, style);
			break;
		   case 7:
			// GetAttribute defaults to null here, and string.Format writes a null argument as
			// empty text, so a missing attribute leaves that placeholder blank.
			InsertSimpleField(writer, paragraph, FieldType.FieldMergeField,
			string.Format(BookmarkStart.b("\x50", 18),
			strreplacer.GetAttribute(BookmarkStart.b("\x50", 18),
			(string)null)), format, style);
			break;
		   case 8:
			InsertSimpleField(writer, paragraph, FieldType.FieldNext,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 9:
			InsertSimpleField(writer, paragraph, FieldType.FieldMergeRec,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 10:
			InsertSimpleField(writer, paragraph, FieldType.FieldSequence,
				string.Format(BookmarkStart.b("\x50", 18),
				strreplacer.GetAttribute(BookmarkStart.b("\x50", 18), "")),
				format, style);
			break;
		   case 11:
			{
				// The attribute has a non-empty default, so FormatPathCode always gets a value
				// even when the attribute is absent.
				string fileName = strreplacer.GetAttribute(BookmarkStart.b("\x50", 18),
					BookmarkStart.b("\x50", 18));
				InsertSimpleField(writer, paragraph, FieldType.FieldFileName,
						UnitConverter3.FormatPathCode(fileName), format, style);
				break;
			}
		   case 12:
			{
				string templateName = strreplacer.GetAttribute(BookmarkStart.b("\x50", 18),
					BookmarkStart.b("\x50", 18));
				InsertSimpleField(writer, paragraph, FieldType.FieldTemplate,
						UnitConverter3.FormatPathCode(templateName), format, style);
				break;
			}
		   case 13:
			InsertSetField(writer, paragraph, format, style);
			break;
		   case 14:
			InsertBookmarkReference(writer, paragraph, format, style);
			break;
		   case 15:
			// C# evaluates the string.Format arguments before InsertSimpleField runs.
			// GetDocumentPropertyName therefore calls MoveToContent and reads its attribute before
			// the inner text is read as the field value. Cases 31 and 32 rely on the same order.
			InsertSimpleField(writer, paragraph, FieldType.FieldPage,
			string.Format(BookmarkStart.b("\x50", 18), GetDocumentPropertyName(writer)), format, style);
			break;
		   case 16:
			InsertSimpleField(writer, paragraph, FieldType.FieldUserName,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 17:
			InsertSimpleField(writer, paragraph, FieldType.FieldUserInitials,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 18:
			InsertSimpleField(writer, paragraph, FieldType.FieldAuthor,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 19:
			InsertDateField(writer, paragraph, BookmarkStart.b("\x50", 18), FieldType.FieldDate,
			format, style);
			break;
		   case 20:
			InsertDateField(writer, paragraph, BookmarkStart.b("\x50", 18), FieldType.FieldDate,
			format, style);
			break;
		   case 21:
		   case 22:
			InsertDateField(writer, paragraph, BookmarkStart.b("\x50", 18), FieldType.FieldPrintDate,
			format, style);
			break;
		   case 23:
		   case 24:
			InsertDateField(writer, paragraph, BookmarkStart.b("\x50", 18), FieldType.FieldCreateDate,
			format, style);
			break;
		   case 25:
			InsertSimpleField(writer, paragraph, FieldType.FieldTitle, BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 26:
		   case 27:
			InsertDateField(writer, paragraph, BookmarkStart.b("\x50", 18), FieldType.FieldSaveDate,
			format, style);
			break;
		   case 28:
			InsertSimpleField(writer, paragraph, FieldType.FieldLastSavedBy,
				BookmarkStart.b("\x50", 18),
				format, style);
			break;
		   case 29:
			InsertSimpleField(writer, paragraph, FieldType.FieldDocProperty,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 30:
			InsertSimpleField(writer, paragraph, FieldType.FieldDocProperty,
			BookmarkStart.b("\x50", 18), format, style);
			break;
		   case 31:
			InsertSimpleField(writer, paragraph, FieldType.FieldNumPages,
				string.Format(BookmarkStart.b("\x50", 18), GetDocumentPropertyName(writer)),
				format, style);
			break;
		   case 32:
			InsertSimpleField(writer, paragraph, FieldType.FieldNumWords,
				string.Format(BookmarkStart.b("\x50", 18), GetDocumentPropertyName(writer)),
				format, style);
			break;
		   case 33:
			IgnoreField(writer, paragraph, format, style);
			break;
		   case 34:
			SkipField(writer, paragraph, format, style);
			break;
		   case 35:
			{
				string propertyName = strreplacer.GetAttribute(BookmarkStart.b("\x50", 18), "");
				InsertSimpleField(writer, paragraph, FieldType.FieldDocProperty,
					string.Format(BookmarkStart.b("\x50", 18), propertyName),
					format, style);
				break;
			}
		   case 36:
			AppendAttributeText(writer, paragraph, strreplacer);
			break;
		   default:
			return false;
		}
		return true;
	}
	/// <summary>
	/// Reads three attributes that each default to null. The second and third are formatted only
	/// when present and otherwise add empty text. The result is appended as one plain text run with
	/// a new CharacterFormat, so the caller's format and style are not used and no field node is
	/// created.
	/// </summary>
	static void AppendAttributeText(DocumentWriter writer, Paragraph paragraph, StreamContentReader reader)
	{
		string strbt = reader.GetAttribute(BookmarkStart.b("\x50", 18), (string)null);
		string strShortcut = reader.GetAttribute(BookmarkStart.b("\x50", 18), (string)null);
		string strText = reader.GetAttribute(BookmarkStart.b("\x50", 18), (string)null);

		paragraph.AddChild(new TextRange(writer.TargetDocument(), string.Format(BookmarkStart.b("\x50", 18), strbt
			, (strShortcut != null) ? string.Format(BookmarkStart.b("\x50", 18), strShortcut) : "", (strText != null) ? string.Format(BookmarkStart.b("\x50", 18), strText) : ""), new CharacterFormat()));
	}
	/// <summary>
	/// Builds a reference field whose code holds the bookmark name taken from an attribute that
	/// defaults to empty. The first attribute picks the field type.
	/// </summary>
	static void InsertReferenceField(DocumentWriter writer, Paragraph paragraph, CharacterFormat format, Style style)
	{
		StreamContentReader strreplacer = writer.CurrentTokenizer();
		string str = strreplacer.GetAttribute(BookmarkStart.b("\x50", 11), BookmarkStart.b("\x50", 11));
		string bkName = strreplacer.GetAttribute(BookmarkStart.b("\x50", 11), "");
		FieldType fieldType = FieldType.FieldRef;
		string result;
		// The first branch is checked first, so an exact match or a prefix match makes a page
		// reference. In the other two branches fieldType stays FieldRef.
		if (str == BookmarkStart.b("\x50", 11)
			 || str.StartsWith(BookmarkStart.b("\x50", 11)))
		{
			result = string.Format(BookmarkStart.b("\x50", 11), bkName);
			fieldType = FieldType.FieldPageRef;
		}
		else if (str == BookmarkStart.b("\x50", 11))
		{
			result = string.Format(BookmarkStart.b("\x50", 11), bkName);
		}
		else
		{
			result = string.Format(BookmarkStart.b("\x50", 11), bkName);
		}
		// The element's inner text is read inside InsertSimpleField and becomes the shown value.
		InsertSimpleField(writer, paragraph, fieldType, result, format, style);
	}
	/// <summary>
	/// Unlike InsertField, this builds the hyperlink field around live content. The field is added
	/// first, then a separator if the anchor has text, then whatever inline content
	/// ReadInlineContent reads, and finally the end mark.
	/// </summary>
	internal static void InsertHyperlinkField(DocumentWriter writer, Paragraph paragraph, ContinuousBreak columnBreak
		, DocumentObject owner, CharacterFormat format, Style style)
	{
		StreamContentReader strreplacer = writer.CurrentTokenizer();
		// The element name is saved before ReadNextChild moves the reader, because the checks
		// below need the outer element's name.
		string name = strreplacer.GetElementName();
		Field field = new Field(writer.TargetDocument());
		field.Type = FieldType.FieldHyperlink;
		WelriTec.Hyperlink hype = new WelriTec.Hyperlink(field);

		// Appending the field before reading the children puts it ahead of all inline content in
		// the paragraph.
		paragraph.AddChild(field);

		string anchor = "";
		string strLocation = "";
		while (strreplacer.ReadNextChild())
		{
			string childName = strreplacer.GetLocalName();
			// Children with a null local name are skipped. Unmatched named children are also
			// ignored, and anchor and location stay empty.
			if (childName == null) continue;
			if (childName == BookmarkStart.b("\x50", 7))
			{
				anchor = UnitConverter3.NormalizeAddress(strreplacer.ReadElementText());
			}
			else if (childName == BookmarkStart.b("\x50", 7))
			{
				strLocation = strreplacer.ReadElementText();
			}
		}
		// The separator is added only when the anchor has text. An empty anchor leaves a field
		// with just an end mark.
		if (name == BookmarkStart.b("\x50", 7) && StringHelper.HasText(anchor))
		{
			if (anchor.StartsWith(BookmarkStart.b("\x50", 7)))
			{
				hype.Type = HyperlinkType.Bookmark;
				// Replace removes every occurrence of the marker, not just the leading one, and
				// the rest becomes the bookmark name and field value.
				string bkName = anchor.Replace(BookmarkStart.b("\x50", 7), string.Empty);
				hype.BookmarkName = bkName;
				field.m_fieldValue = bkName;
			}
			else
			{
				field.m_fieldValue = BookmarkStart.b("\x50", 7) + anchor.Replace(BookmarkStart.b("\x50", 7), BookmarkStart.b("\x50", 7)) + BookmarkStart.b("\x50", 7);
				field.Code = string.Format(BookmarkStart.b("\x50", 7), field.m_fieldValue);
			}
			// The separator goes in before the inline content, so the content that follows becomes
			// the field's shown result.
			FieldMark sepMark = new FieldMark(
				writer.TargetDocument(),
				FieldMarkType.FieldSeparator);
			paragraph.AddChild(sepMark);
			field.Separator = sepMark;
		}
		// Setting target and location on the writer before reading inline content lets the runs
		// read in between see the link.
		if (name == BookmarkStart.b("\x50", 7))
		{
			writer.SetHyperlinkTarget(anchor);
			writer.SetHyperlinkLocation(strLocation);
		}
		// Reads the hyperlink's inner runs straight into the same paragraph, after the field and
		// any separator.
		ParagraphFormatter.ReadInlineContent(writer, paragraph, BookmarkStart.b("\x50", 7), columnBreak, owner);
		if (name == BookmarkStart.b("\x50", 7))
		{
			// The target and location are cleared again so that content read after this element is
			// no longer given the link.
			writer.SetHyperlinkTarget(null);
			writer.SetHyperlinkLocation(null);
		}
		// The break's format is imported into the caller's format object, which the caller may go
		// on to use after this returns.
		if (columnBreak != null && columnBreak.GetFormat() != null)
		{
			format.ImportFormat(columnBreak.GetFormat());
		}
		// The end mark closes the field after all the inline content, so it must be added last.
		FieldMark endMark = new FieldMark(
		   writer.TargetDocument(),
		   FieldMarkType.FieldEnd);
		paragraph.AddChild(endMark);
		field.End = endMark;
	}
	/// <summary>
	/// Adds a set field and a reference field that share one key, and adds a bookmark pair if the
	/// document has no bookmark with that key yet.
	/// </summary>
	static void InsertSetField(DocumentWriter writer, Paragraph paragraph, CharacterFormat charFormat, Style style)
	{
		int bookmarkIndex = 0;
		StreamContentReader strreplacer = writer.CurrentTokenizer();
		Document document = writer.TargetDocument();
		string key = strreplacer.GetAttribute(BookmarkStart.b("\x50", 7), null);
		string key2 = strreplacer.GetAttribute(BookmarkStart.b("\x50", 7), null);
		// If the value attribute has no text, the element's inner text is used instead. This
		// consumes the element content before the third attribute is read.
		if (!StringHelper.HasText(key2))
		{
			key2 = strreplacer.ReadInnerText();
		}
		string bookName = strreplacer.GetAttribute(BookmarkStart.b("\x50", 7), null);
		// Without a key, or when the third attribute equals the fixed value, nothing is appended.
		// The inner text may already have been read by then.
		if (!StringHelper.HasText(key) || bookName == BookmarkStart.b("\x50", 7))
		{
			return;
		}
		// InsertField is called directly with key2 as the shown value, so the inner text is not
		// read a second time.
		InsertField(writer, paragraph, FieldType.FieldSet, string.Format(BookmarkStart.b("\x50", 7), key, key2), key2, charFormat, style);
		InsertField(writer, paragraph, FieldType.FieldRef, string.Format(BookmarkStart.b("\x50", 7), key), key2, charFormat, style);
		// Counts bookmarks up to the first whose name equals key. Reaching the end without a match
		// leaves bookmarkIndex equal to Count.
		foreach (Bookmark bookmark in document.Bookmarks)
		{
			if (StringHelper.AreEqual(key, bookmark.Name))
			{
				break;
			}
			bookmarkIndex++;
		}
		// For example, with 3 bookmarks and none named key, bookmarkIndex ends at 3, which equals
		// Count, and an empty start and end pair is appended after the two fields.
		if (bookmarkIndex == document.Bookmarks.Count)
		{
			paragraph.AddChild(new BookmarkStart(document, key));
			paragraph.AddChild(new BookmarkEnd(document, key));
		}
	}
	static void InsertBookmarkReference(DocumentWriter writer, Paragraph paragraph, CharacterFormat charFormat, Style style)
	{
		StreamContentReader strreplacer = writer.CurrentTokenizer();
		string bookmarkName = strreplacer.GetAttribute(BookmarkStart.b("\x50", 8), null);
		// The inner text is read before the name check, so the element content is used up even
		// when the method returns early.
		string dcoment = strreplacer.ReadInnerText();
		if (!StringHelper.HasText(bookmarkName))
		{
			return;
		}
		InsertField(writer, paragraph, FieldType.FieldRef, string.Format(BookmarkStart.b("\x50", 8), bookmarkName), dcoment, charFormat, style);
	}
	static void SkipField(DocumentWriter writer, Paragraph paragraph, CharacterFormat format
		, Style style)
	{
	}

	internal static void InsertNoOpField(DocumentWriter writer, DocumentObject owner, CharacterRunNode run
		, CharacterFormat format, Style style)
	{
	}
	static void IgnoreField(DocumentWriter writer, Paragraph paragraph, CharacterFormat format
		, Style style)
	{
	}
	/// <summary>
	/// The field code combines formatText with the label of an item found through the writer's
	/// factory. The element's inner text is the shown value.
	/// </summary>
	static void InsertDateField(DocumentWriter writer, Paragraph paragraph, string formatText, FieldType fieldType
		, CharacterFormat format, Style style)
	{
		StreamContentReader strreplacer = writer.CurrentTokenizer();
		string str = strreplacer.GetAttribute(BookmarkStart.b("\x1a\x4", 12), (string)null);
		// The lookup key comes from an attribute that defaults to null. When no item is found, the
		// null label makes that placeholder empty.
		LabeledItem gBookmark = (LabeledItem)writer.Factory().Lookup(str, null, writer.IsSkipping(), true);
		if (gBookmark != null && gBookmark.GetFormat() != null)
		{
			// The found item's format is copied into the caller's format, which changes that
			// object and the format of the field created below.
			gBookmark.GetFormat().CopyTo(format);
		}
		// The string.Format arguments run before ReadInnerText, so the lookup finishes before the
		// element content is read.
		InsertField(writer, paragraph, fieldType, string.Format(BookmarkStart.b("\x1a\x4", 12), formatText, gBookmark != null ? gBookmark.GetLabel() : null), strreplacer.ReadInnerText(), format, style);
	}

	/// <summary>
	/// Maps a property-name attribute to a fixed string. It returns empty when the attribute is
	/// null or not in the table.
	/// </summary>
	static string GetDocumentPropertyName(DocumentWriter writer)
	{
		int value;
		StreamContentReader strreplacer = writer.CurrentTokenizer();
		// MoveToContent moves the reader onto a content node first, so the attribute is read from
		// the element and not from whitespace or other nodes in front of it.
		strreplacer.MoveToContent();
		string propertyName = strreplacer.GetAttribute(BookmarkStart.b("\x50", 18), "");
		if (propertyName == null)
			return "";
		if (LookupTables.PropertyNameIndex == null)
		{
			var dictionary = new Dictionary<string, int>(31){{"DOCPROPERTY", 0}
			,{"APPVERSION", 1}      ,{"AUTOTEXT", 2}      ,{"AUTOTEXTLIST", 3}
			,{"AUTHOR", 4}      ,{"COMMENTS", 5}      ,{"COMPANY", 6}      ,{"CREATEDATE", 7}
			,{"DATE", 8}      ,{"DOCPROPERTY", 9}      ,{"DOCUMENTSIZE", 10}
			,{"EDITTIME", 11}      ,{"FILENAME", 12}      ,{"FILESIZE", 13}      ,{"KEYWORDS", 14}
			,{"LASTSAVEDBY", 15}      ,{"NUMCHARS", 16}      ,{"NUMPAGES", 17}      ,{"NUMWORDS", 18}
			,{"PRINTDATE", 19}      ,{"REVNUM", 20}      ,{"SAVEDATE", 21}      ,{"SUBJECT", 22}
			,{"TEMPLATE", 23}      ,{"TIME", 24}      ,{"TITLE", 25}      ,{"TOTALEDITTIME", 26}
			,{"USERADDRESS", 27}      ,{"USERINITIALS", 28}      ,{"USERNAME", 29}
			 ,{"INCLUDEPICTURE", 30}
			};
			LookupTables.PropertyNameIndex = dictionary;
		}
		// Matching is case-sensitive, so "author" gives an empty string while "AUTHOR" does not.
		if (!LookupTables.PropertyNameIndex.TryGetValue(propertyName, out value))
			return "";

		switch (value)
		{
			case 0:
				return BookmarkStart.b("\x50", 18);
			case 1:
				return BookmarkStart.b("\x50", 18);
			case 2:
				return BookmarkStart.b("\x50", 18);
			case 3:
				return BookmarkStart.b("\x50", 18);
			case 4:
				return BookmarkStart.b("\x50", 18);
			case 5:
				return BookmarkStart.b("\x50", 18);
			case 6:
				return BookmarkStart.b("\x50", 18);
			case 7:
				return BookmarkStart.b("\x50", 18);
			case 8:
				return BookmarkStart.b("\x50", 18);
			case 9:
				return BookmarkStart.b("\x50", 18);
			case 10:
				return BookmarkStart.b("\x50", 18);
			case 11:
				return BookmarkStart.b("\x50", 18);
			case 12:
				return BookmarkStart.b("\x50", 18);
			case 13:
				return BookmarkStart.b("\x50", 18);
			case 14:
				return BookmarkStart.b("\x50", 18);
			case 15:
				return BookmarkStart.b("\x50", 18);
			case 16:
				return BookmarkStart.b("\x50", 18);
			case 17:
				return BookmarkStart.b("\x50", 18);
			case 18:
				return BookmarkStart.b("\x50", 18);
			case 19:
				return BookmarkStart.b("\x50", 18);
			case 20:
				return BookmarkStart.b("\x50", 18);
			case 21:
				return BookmarkStart.b("\x50", 18);
			case 22:
				return BookmarkStart.b("\x50", 18);
			case 23:
				return BookmarkStart.b("\x50", 18);
			case 24:
				return BookmarkStart.b("\x50", 18);
			case 25:
				return BookmarkStart.b("\x50", 18);
			case 26:
				return BookmarkStart.b("\x50", 18);
			case 27:
				return BookmarkStart.b("\x50", 18);
			case 28:
				return BookmarkStart.b("\x50", 18);
			case 29:
				return BookmarkStart.b("\x50", 18);
			case 30:
				return BookmarkStart.b("\x50", 18);
			default:
				return "";
		}
	}
	/// <summary>
	/// Reads the current element's inner text as the shown value, then delegates. Because this
	/// moves the reader, callers must read their attributes before calling it.
	/// </summary>
	static void InsertSimpleField(DocumentWriter writer, Paragraph paragraph, FieldType fieldType, string fieldCode
		, CharacterFormat format, Style style)
	{
		string strFieldValue = writer.CurrentTokenizer().ReadInnerText();
		InsertField(writer, paragraph, fieldType, fieldCode, strFieldValue, format, style);
	}
	/// <summary>
	/// Builds one field from a code and a shown value and appends it to the paragraph with the
	/// given format.
	/// </summary>
	static void InsertField(DocumentWriter writer, Paragraph paragraph, FieldType fieldType, string fieldCode
		, string fieldValue, CharacterFormat format, Style style)
	{
		// With no format given, the paragraph's break character format is used for every node
		// created here.
		if (format == null)
		{
			format = paragraph.BreakCharacterFormat;
		}

		Field aField;
		if (fieldType == FieldType.FieldMergeField)
		{
			aField = new MergeField(writer.TargetDocument());
		}
		else
		{
			aField = new Field(writer.TargetDocument());
		}

		// When the trimmed code ends with the suffix, its last two characters are cut and the
		// trimmed form is kept. For example, a trimmed code of length 10 becomes its first 8
		// characters. Otherwise the untrimmed code is kept.
		string trimmedCode = fieldCode.Trim();
		if (trimmedCode.EndsWith(BookmarkStart.b("\x50", 15)))
		{
			fieldCode = trimmedCode.Substring(0, trimmedCode.Length - 2);
		}
		aField.Code = fieldCode;
		// Merge fields parse their own code into their settings once Code is set.
		if (fieldType == FieldType.FieldMergeField)
		{
			aField.ParseFieldCode(aField.Code);
		}

		aField.ApplyCharacterFormat(format);
		aField.Type = fieldType;
		paragraph.AddChild(aField);

		// A merge field carries its value in Text and gets no separator, value or end nodes. Every
		// other type gets all three.
		if (fieldType == FieldType.FieldMergeField)
		{
			aField.Text = fieldValue;
		}
		else
		{
			// The separator, value run and end mark all take the same format and are appended in
			// that order after the field, which matches the field's Separator and End references.
			FieldMark separator = new FieldMark(writer.TargetDocument(),
			   FieldMarkType.FieldSeparator);
			separator.ApplyCharacterFormat(format);

			TextRange value = new TextRange(writer.TargetDocument());
			value.Text = fieldValue;
			value.ApplyCharacterFormat(format);

			FieldMark end = new FieldMark(writer.TargetDocument(), FieldMarkType.FieldEnd);
			end.ApplyCharacterFormat(format);
			aField.Separator = separator;
			aField.End = end;
			paragraph.AddChild(separator);
			paragraph.AddChild(value);
			paragraph.AddChild(end);
		}
		// The code is updated only after the field and its marks are in the paragraph.
		aField.UpdateFieldCode(aField.Code);
	}

	static void AppendText(DocumentWriter writer, DocumentObject owner, string text
		, CharacterFormat format, Style style)
	{
		TextRange obj3;
		if (!StringHelper.HasText(text))
		{
			return;
		}
		obj3 = new TextRange(writer.TargetDocument(), text, format);
		DocumentWriter.ApplyParagraphStyle(obj3, style);
		owner.AddChild(obj3);
	}
}
