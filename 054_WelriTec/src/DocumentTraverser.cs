/*
 * Turns the string tokens returned by a context's source into document objects such as fields and
 * permission ranges, or into calls to other handlers. ReadDocument keeps calling ProcessElements
 * while the source's ᜃ check holds for the token taken at the start. ProcessElements looks the
 * current token up in a table that is built once and cached in a static field, then sends it to a
 * handler. A token that is null or not in the table goes to revision-tracking handling, or else to
 * FieldHelper.ᜇ, which may re-enter ReadDocument. Field starts are pushed onto the source's
 * DocumentObject stack, and the end case pops a MergeField from it.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class DocumentTraverser
{
	private DocumentTraverser()
	{
	}

	/// <summary>
	/// The token is taken once before the loop, and the same string is passed to ᜃ on every pass,
	/// so the loop's condition depends on that first token.
	/// </summary>
	internal static void ReadDocument(sprῪ context)
	{
		spr᳦ reader = context.Source();
		reader.ᜨ();
		string text = reader.ᜭ();
		while (reader.ᜃ(text))
		{
			ProcessElements(context);
		}
	}

	/// <summary>
	/// A null token skips the table lookup and goes straight to the fallback steps below.
	/// </summary>
	internal static void ProcessElements(sprῪ context)
	{
		spr᳦ reader = context.Source();
		string text = reader.ᜭ();
		if (text != null)
		{
			// The table is built only on the first call and then reused from the static field.
			// Dictionary.Add throws on a duplicate key, so the nine keys must all differ.
			if (KeywordTables.TokenTable038 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(9);
				table.Add(BookmarkStart.b("", 6), 0);
				table.Add(BookmarkStart.b("", 6), 1);
				table.Add(BookmarkStart.b("", 6), 2);
				table.Add(BookmarkStart.b("", 6), 3);
				table.Add(BookmarkStart.b("", 6), 4);
				table.Add(BookmarkStart.b("", 6), 5);
				table.Add(BookmarkStart.b("", 6), 6);
				table.Add(BookmarkStart.b("", 6), 7);
				table.Add(BookmarkStart.b("", 6), 8);
				KeywordTables.TokenTable038 = table;
			}
			// Every matched case returns. An unmatched token falls through to the same fallback as
			// a null token.
			if (KeywordTables.TokenTable038.TryGetValue(text, out int value))
			{
				switch (value)
				{
				case 0:
					CellPropertyApplier.ᜁ(context);
					return;
				// This token is accepted and nothing further is done for it.
				case 1:
					return;
				case 2:
					FieldHelper.ᜂ(context);
					return;
				case 3:
					BookmarkHyperlinkBuilder.BuildHyperlinkField(context);
					return;
				case 4:
				{
					// Only a MergeField on top of the stack is popped. Any other object stays on
					// the stack before EndHandler runs.
					Stack<DocumentObject> stack = context.Source().dzb();
					if (stack.Count > 0 && stack.Peek() is MergeField)
					{
						stack.Pop();
					}
					EndHandler.ᜀ(context);
					return;
				}
				// Two different tokens share the same handler.
				case 5:
				case 6:
					ReadPreservedElement(context);
					return;
				case 7:
					ReadPermissionStart(context);
					return;
				case 8:
					ReadPermissionEnd(context);
					return;
				}
			}
		}
		if (context.IsRevisionTracking())
		{
			IgnoreElement(context);
			return;
		}
		// When ᜇ returns false, ReadDocument runs again from inside ProcessElements. This makes
		// the call recursive, so the stack depth grows with each such step.
		if (!FieldHelper.ᜇ(context, new CharacterFormat(context.__n72e339a6c48df2d7f70e5ceb())))
		{
			ReadDocument(context);
		}
	}

	/// <summary>
	/// A null or empty attribute value creates nothing. Otherwise the field is appended and pushed,
	/// so the end case can later find a MergeField on top of the stack.
	/// </summary>
	private static void ReadFieldStart(sprῪ context)
	{
		spr᳦ reader = context.Source();
		string text = reader.ᜀ(BookmarkStart.b("", 10), string.Empty);
		if (text == null || text == string.Empty)
		{
			return;
		}
		Field field = CreateField(text, context.__n72e339a6c48df2d7f70e5ceb());
		field.UpdateFieldCode(field.Code);
		context.AppendChild(field);
		reader.dzb().Push(field);
	}

	private static Field CreateField(string code, Document document)
	{
		Field result = null;
		// The trimmed text is used only to find the field type. The untrimmed code is what gets
		// appended to Code.
		string text = code.Trim();
		FieldType fieldType = spr᷶.ᜀ(text);
		switch (fieldType)
		{
		case FieldType.FieldFormTextInput:
		case FieldType.FieldFormCheckBox:
		case FieldType.FieldFormDropDown:
			break;
		case FieldType.FieldIf:
			result = new IfField(document);
			break;
		case FieldType.FieldMergeField:
			result = new MergeField(document);
			break;
		default:
			result = new Field(document);
			break;
		}
		result.Code += code;
		// FormField instances keep the type they set themselves. All other fields take the
		// detected type.
		if (!(result is FormField))
		{
			result.Type = fieldType;
		}
		return result;
	}

	/// <summary>
	/// This throws InvalidOperationException unless the context is a VbaProjectReader whose
	/// IsPreserved returns true. Either of two specific tokens then returns without calling ᜂ.
	/// </summary>
	private static void ReadPreservedElement(sprῪ context)
	{
		VbaProjectReader projectReader = context as VbaProjectReader;
		if (projectReader == null || !projectReader.IsPreserved())
		{
			throw new InvalidOperationException(BookmarkStart.b("", 17));
		}
		spr᳦ reader = context.Source();
		string text = reader.ᜭ();
		if (text == BookmarkStart.b("", 17) || text == BookmarkStart.b("", 17))
		{
			return;
		}
		context.Source().ᜂ();
	}

	/// <summary>
	/// A null or empty identifier creates nothing. The remaining attributes are read in the order
	/// shown. int.Parse throws FormatException on a non-numeric value, and one parsed number fills
	/// both ColumnFirst and ColumnLast.
	/// </summary>
	private static void ReadPermissionStart(sprῪ context)
	{
		spr᳦ reader = context.Source();
		string text = reader.ᜀ(BookmarkStart.b("", 4), string.Empty);
		if (text == null || text == string.Empty)
		{
			return;
		}
		PermissionStart permissionStart = new PermissionStart(context.__n72e339a6c48df2d7f70e5ceb(), text);
		permissionStart.EditorGroup = ReadEditingGroup(reader);
		permissionStart.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
		permissionStart.Editor = reader.ᜀ(BookmarkStart.b("", 4), string.Empty);
		string text2 = reader.ᜀ(BookmarkStart.b("", 4), string.Empty);
		if (!string.IsNullOrEmpty(text2))
		{
			permissionStart.ColumnFirst = int.Parse(text2);
			permissionStart.ColumnLast = int.Parse(text2);
		}
		context.AppendChild(permissionStart);
	}

	/// <summary>
	/// This reads the same identifier, group and displacement data as a permission start, but no
	/// editor or columns.
	/// </summary>
	private static void ReadPermissionEnd(sprῪ context)
	{
		spr᳦ reader = context.Source();
		string text = reader.ᜀ(BookmarkStart.b("", 14), string.Empty);
		if (text == null || text == string.Empty)
		{
			return;
		}
		PermissionEnd permissionEnd = new PermissionEnd(context.__n72e339a6c48df2d7f70e5ceb(), text);
		permissionEnd.EditorGroup = ReadEditingGroup(reader);
		permissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
		context.AppendChild(permissionEnd);
	}

	/// <summary>
	/// An empty value and an unrecognised value both return EditingGroup.None. The six known tokens
	/// map to the six named groups through the cached index.
	/// </summary>
	private static EditingGroup ReadEditingGroup(spr᳦ reader)
	{
		string text = reader.ᜀ(BookmarkStart.b("", 5), string.Empty);
		if (text == null || text == string.Empty)
		{
			return EditingGroup.None;
		}
		if (KeywordTables.TokenTable039 == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(6);
			table.Add(BookmarkStart.b("", 5), 0);
			table.Add(BookmarkStart.b("", 5), 1);
			table.Add(BookmarkStart.b("", 5), 2);
			table.Add(BookmarkStart.b("", 5), 3);
			table.Add(BookmarkStart.b("", 5), 4);
			table.Add(BookmarkStart.b("", 5), 5);
			KeywordTables.TokenTable039 = table;
		}
		if (!KeywordTables.TokenTable039.TryGetValue(text, out int value))
		{
			return EditingGroup.None;
		}
		switch (value)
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
		}
		return EditingGroup.None;
	}

	/// <summary>
	/// This matches two specific tokens, Prev being checked first. Anything else, including empty,
	/// returns None.
	/// </summary>
	private static DisplacedByCustomXml ReadDisplacedByCustomXml(spr᳦ reader)
	{
		string text = reader.ᜀ(BookmarkStart.b("", 6), string.Empty);
		if (text == null || text == string.Empty)
		{
			return DisplacedByCustomXml.None;
		}
		if (text == BookmarkStart.b("", 6))
		{
			return DisplacedByCustomXml.Prev;
		}
		if (text == BookmarkStart.b("", 6))
		{
			return DisplacedByCustomXml.Next;
		}
		return DisplacedByCustomXml.None;
	}

	/// <summary>
	/// This only calls Source and discards the result.
	/// </summary>
	private static void IgnoreElement(sprῪ context)
	{
		context.Source();
	}
}
