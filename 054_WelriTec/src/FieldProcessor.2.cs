/*
 * Walks a document's XML element tree and hands each child element, chosen by its local name
 * through a lookup table built on first use, to handlers for lists, character formatting, content,
 * fields, VBA parts and permission ranges. ProcessDocument loops over the children of the current
 * element and calls ProcessNodes for each one. When ProcessNodes finds no handler, it tries to
 * read character formatting, and if that fails it calls back into ProcessDocument, so nested
 * elements are walked recursively. The reader's field stack is shared state: ReadFieldStart pushes
 * the fields it creates, and a MergeField on top is popped before another field is inserted.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class FieldProcessor
{
	/// <summary>
	/// The private constructor blocks instances; every member is static.
	/// </summary>
	private FieldProcessor()
	{
	}

	/// <summary>
	/// Moves to the current element and keeps its local name, so ReadNextChild can stop at the end
	/// of that parent and not at the end of a nested element.
	/// </summary>
	internal static void ProcessDocument(ReaderContext A_0)
	{
		XmlElementReader reader = A_0.Storage();
		reader.MoveToContent();
		string parentName = reader.GetLocalName();
		while (reader.ReadNextChild(parentName))
		{
			ProcessNodes(A_0);
		}
	}

	internal static void ProcessNodes(ReaderContext A_0)
	{
		// The same key is passed to DecodeString for every element name in the table below.
		int keyIndex = 12;
		XmlElementReader reader = A_0.Storage();
		string elementName = reader.GetLocalName();
		int index;
		if (elementName != null)
		{
			// The table is built once and stored in LookupTables, so later calls only do the
			// dictionary lookup.
			if (LookupTables.FieldElementIndex == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 0);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 1);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 2);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 3);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 4);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 5);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 6);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 7);
				dictionary.Add(BookmarkStart.DecodeString("", keyIndex), 8);
				LookupTables.FieldElementIndex = dictionary;
			}
			// A null name or a name not in the table falls through to the skipping and formatting
			// fallback after the switch.
			if (LookupTables.FieldElementIndex.TryGetValue(elementName, out index))
			{
				switch (index)
				{
				case 0:
					ListWriter.Write(A_0);
					return;
				case 1:
					// An element at index 1 is consumed with no action.
					return;
				case 2:
					CharacterFormatter.ReadElement(A_0);
					return;
				case 3:
					ContentElementReader.Read(A_0);
					return;
				case 4:
					// A MergeField still on the field stack is popped before the new field is
					// inserted, so the insert does not nest under it; the Count check keeps Peek
					// from throwing on an empty stack.
					if (A_0.Storage().FieldStack().Count > 0 && A_0.Storage().FieldStack().Peek() is MergeField)
					{
						A_0.Storage().FieldStack().Pop();
					}
					FieldInserter.InsertField(A_0);
					return;
				case 5:
				case 6:
					ReadVbaElement(A_0);
					return;
				case 7:
					ReadPermissionStart(A_0);
					return;
				case 8:
					ReadPermissionEnd(A_0);
					return;
				}
			}
		}
		// While the context is skipping, unmatched elements go to IgnoreElement and are not read.
		if (A_0.IsSkipping())
		{
			IgnoreElement(A_0);
			return;
		}
		// ReadFormat gets a fresh CharacterFormat for the document; if it does not take the
		// element, that element's children are walked.
		if (!CharacterFormatter.ReadFormat(A_0, new CharacterFormat(A_0.GetDocument())))
		{
			ProcessDocument(A_0);
		}
	}

	private static void ReadFieldStart(ReaderContext A_0)
	{
		XmlElementReader reader = A_0.Storage();
		string fieldCode = reader.GetAttribute(BookmarkStart.DecodeString("", 9), string.Empty);
		// A missing or empty attribute creates no field and leaves the stack unchanged.
		if (fieldCode == null || fieldCode == string.Empty)
		{
			return;
		}
		// The field is parsed, added to the context, then pushed so a later element can find it on
		// the stack.
		Field field = CreateField(fieldCode, A_0.GetDocument());
		field.ParseFieldCode(field.Code);
		A_0.AddChild(field);
		reader.FieldStack().Push(field);
	}

	private static Field CreateField(string fieldCode, Document document)
	{
		Field field = null;
		// The type is parsed from the trimmed code, but the untrimmed code is what gets appended
		// to Code.
		string text = fieldCode.Trim();
		FieldType fieldType = FieldTypeParser.Parse(text);
		switch (fieldType)
		{
		case FieldType.FieldFormTextInput:
		case FieldType.FieldFormCheckBox:
		case FieldType.FieldFormDropDown:
			break;
		case FieldType.FieldIf:
			field = new IfField(document);
			break;
		case FieldType.FieldMergeField:
			field = new MergeField(document);
			break;
		default:
			field = new Field(document);
			break;
		}
		field.Code += fieldCode;
		// Type is assigned only to fields that are not FormField instances.
		if (!(field is FormField))
		{
			field.Type = fieldType;
		}
		return field;
	}

	private static void ReadVbaElement(ReaderContext A_0)
	{
		VbaDocumentReader vbaReader = (object)A_0 as VbaDocumentReader;
		// VBA elements are accepted only when the context is a VbaDocumentReader with macros
		// enabled; otherwise an InvalidOperationException is thrown.
		if (vbaReader == null || !vbaReader.IsMacroEnabled())
		{
			throw new InvalidOperationException(BookmarkStart.DecodeString("", 1));
		}
		XmlElementReader reader = A_0.Storage();
		string elementName = reader.GetLocalName();
		// A matching name returns and leaves the reader where it is; any other element is skipped
		// as a whole.
		if (elementName != null && (elementName == BookmarkStart.DecodeString("", 1) || elementName == BookmarkStart.DecodeString("", 1)))
		{
			return;
		}
		A_0.Storage().SkipElement();
	}

	private static void ReadPermissionStart(ReaderContext A_0)
	{
		XmlElementReader reader = A_0.Storage();
		string id = reader.GetAttribute(BookmarkStart.DecodeString("", 4), string.Empty);
		if (id == null || id == string.Empty)
		{
			return;
		}
		PermissionStart permissionStart = new PermissionStart(A_0.GetDocument(), id);
		permissionStart.EditorGroup = ParseEditorGroup(reader);
		permissionStart.DisplacedByCustomXml = ParseDisplacedByCustomXml(reader);
		permissionStart.Editor = reader.GetAttribute(BookmarkStart.DecodeString("", 4), string.Empty);
		string columnValue = reader.GetAttribute(BookmarkStart.DecodeString("", 4), string.Empty);
		// The column values are set only when the attribute is present; int.Parse throws on text
		// that is not numeric or lies outside the Int32 range.
		if (!string.IsNullOrEmpty(columnValue))
		{
			permissionStart.ColumnFirst = int.Parse(columnValue);
		}
		if (!string.IsNullOrEmpty(columnValue))
		{
			permissionStart.ColumnLast = int.Parse(columnValue);
		}
		A_0.AddChild(permissionStart);
	}

	private static void ReadPermissionEnd(ReaderContext A_0)
	{
		XmlElementReader reader = A_0.Storage();
		string id = reader.GetAttribute(BookmarkStart.DecodeString("", 8), string.Empty);
		if (id == null || id == string.Empty)
		{
			return;
		}
		PermissionEnd permissionEnd = new PermissionEnd(A_0.GetDocument(), id);
		permissionEnd.EditorGroup = ParseEditorGroup(reader);
		permissionEnd.DisplacedByCustomXml = ParseDisplacedByCustomXml(reader);
		A_0.AddChild(permissionEnd);
	}

	private static EditingGroup ParseEditorGroup(XmlElementReader A_0)
	{
		// A missing or empty attribute, or a value not in the table, gives EditingGroup.None.
		string text = A_0.GetAttribute(BookmarkStart.DecodeString("", 6), string.Empty);
		if (text == null || text == string.Empty)
		{
			return EditingGroup.None;
		}
		// Built once and shared through LookupTables, like the element table.
		if (LookupTables.EditorGroupIndex == null)
		{
			LookupTables.EditorGroupIndex = new Dictionary<string, int>(6)
			{
				{
					BookmarkStart.DecodeString("i am in the end", 6),
					0
				},
				{
					BookmarkStart.DecodeString("i am not good", 6),
					1
				},
				{
					BookmarkStart.DecodeString("i am not good", 6),
					2
				},
				{
					BookmarkStart.DecodeString("i am now ok", 6),
					3
				},
				{
					BookmarkStart.DecodeString("i am not good", 6),
					4
				},
				{
					BookmarkStart.DecodeString("i am now ok", 6),
					5
				}
			};
		}
		int num;
		if (!LookupTables.EditorGroupIndex.TryGetValue(text, out num))
		{
			return EditingGroup.None;
		}
		switch (num)
		{
		case 0:
			return EditingGroup.Administrators;
		case 1:
			return EditingGroup.Contributors;
		case 2:
			return EditingGroup.Current;
		case 3:
			return EditingGroup.Editors;
		case 4:
			return EditingGroup.Everyone;
		case 5:
			return EditingGroup.Owners;
		default:
			return EditingGroup.None;
		}
	}

	private static DisplacedByCustomXml ParseDisplacedByCustomXml(XmlElementReader A_0)
	{
		string text = A_0.GetAttribute(BookmarkStart.DecodeString("", 0), string.Empty);
		if (text == null || text == string.Empty)
		{
			return DisplacedByCustomXml.None;
		}
		// The comparisons are checked in order, so a value matching the first one returns Prev;
		// anything else unmatched gives None.
		if (text == BookmarkStart.DecodeString("", 0))
		{
			return DisplacedByCustomXml.Prev;
		}
		if (text == BookmarkStart.DecodeString("", 0))
		{
			return DisplacedByCustomXml.Next;
		}
		return DisplacedByCustomXml.None;
	}

	private static void IgnoreElement(ReaderContext A_0)
	{
		A_0.Storage();
	}
}
