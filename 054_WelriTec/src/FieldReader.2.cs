/*
 * Reads field-related markup from the reader passed as A_0. ProcessDocument takes tokens from its
 * FieldContext and calls ReadFields repeatedly. ReadFields looks each token up in a static table
 * and hands it to a handler that builds fields or permission ranges, or skips marker groups. A
 * token that is null or not in the table goes to FieldHelpers.ᜇ, and when that returns false
 * ReadFields calls ProcessDocument again, so the two methods nest. The LookupTables dictionaries
 * are built on first use and shared by later calls, and the context's dyl() collection is used as
 * a stack of open fields.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.RtfDoc;
using WelriTec.Documents.Footnotes;
using WelriTec.Documents.State;
using WelriTec.Documents.Versions;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class FieldReader
{
	private FieldReader()
	{
	}

	internal static void ProcessDocument(sprΉ A_0)
	{
		FieldContext context = A_0.ᜉ();
		context.ᜨ();
		string text = context.ᜭ();
		// Loops while context.ᜃ accepts the token read before the loop; text is not read again
		// here, so any progress has to come from ReadFields advancing the shared context.
		while (context.ᜃ(text))
		{
			FieldReader.ReadFields(A_0);
		}
	}

	internal static void ReadFields(sprΉ A_0)
	{
		FieldContext context = A_0.ᜉ();
		string text = context.ᜭ();
		if (text != null)
		{
			// The nine-entry table is built on the first call and reused afterwards; its values 0
			// to 8 select the switch cases below.
			if (LookupTables.ᝅ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
				dictionary.Add(BookmarkStart.b("", 1), 0);
				dictionary.Add(BookmarkStart.b("", 1), 1);
				dictionary.Add(BookmarkStart.b("", 1), 2);
				dictionary.Add(BookmarkStart.b("", 1), 3);
				dictionary.Add(BookmarkStart.b("", 1), 4);
				dictionary.Add(BookmarkStart.b("", 1), 5);
				dictionary.Add(BookmarkStart.b("", 1), 6);
				dictionary.Add(BookmarkStart.b("", 1), 7);
				dictionary.Add(BookmarkStart.b("", 1), 8);
				LookupTables.ᝅ = dictionary;
			}
			int num;
			// A null or unmatched token skips the switch and goes to the fallback steps after it.
			if (LookupTables.ᝅ.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					sprᫎ.ᜁ(A_0);
					return;
				case 1:
					// Recognised token that needs no further action.
					return;
				case 2:
					FieldHelpers.ᜂ(A_0);
					return;
				case 3:
					ContentProcessor.ᜀ(A_0);
					return;
				case 4:
					// A MergeField still open on top of the field stack is popped before
					// FallbackHandler runs, and any other top entry stays in place; the count is
					// checked first so Peek is never called on an empty stack.
					if (A_0.ᜉ().dyl().Count > 0 && A_0.ᜉ().dyl().Peek() is MergeField)
					{
						A_0.ᜉ().dyl().Pop();
					}
					FallbackHandler.ᜀ(A_0);
					return;
				case 5:
				case 6:
					FieldReader.SkipMarkerGroup(A_0);
					return;
				case 7:
					FieldReader.ReadPermissionStart(A_0);
					return;
				case 8:
					FieldReader.ReadPermissionEnd(A_0);
					return;
				}
			}
		}
		// Reached only for null or unmatched tokens: if A_0.ᜀ() is true the group is skipped,
		// otherwise FieldHelpers.ᜇ is tried with a new CharacterFormat for the document, and if it
		// returns false the reader goes back into ProcessDocument.
		if (A_0.ᜀ())
		{
			FieldReader.SkipGroup(A_0);
			return;
		}
		if (!FieldHelpers.ᜇ(A_0, new CharacterFormat(A_0.ᜂ())))
		{
			FieldReader.ProcessDocument(A_0);
		}
	}

	private static void ReadFieldInstruction(sprΉ A_0)
	{
		FieldContext context = A_0.ᜉ();
		string text = context.ᜀ(BookmarkStart.b("", 0), string.Empty);
		// A missing or empty instruction creates nothing and leaves the field stack unchanged.
		if (text != null && text != string.Empty)
		{
			Field field = FieldReader.CreateField(text, A_0.ᜂ());
			// The new field parses its own code, is added through A_0.ᜃ and is then pushed, so
			// that case 4 can later pop it if it is a MergeField.
			field.ParseFieldCode(field.Code);
			A_0.ᜃ(field);
			context.dyl().Push(field);
		}
	}

	private static Field CreateField(string A_0, Document A_1)
	{
		Field field = null;
		// The trimmed text only decides the type; Code receives A_0 unchanged, so any surrounding
		// whitespace stays in the stored code.
		string text = A_0.Trim();
		FieldType type = sprᷚ.ᜀ(text);
		switch (type)
		{
		case FieldType.FieldIf:
			field = new IfField(A_1);
			break;
		case FieldType.FieldMergeField:
			field = new MergeField(A_1);
			break;
		case FieldType.FieldFormTextInput:
		case FieldType.FieldFormCheckBox:
		case FieldType.FieldFormDropDown:
			break;
		default:
			field = new Field(A_1);
			break;
		}
		field.Code += A_0;
		// Type is assigned unless the created instance is a FormField.
		if (!(field is FormField))
		{
			field.Type = type;
		}
		return field;
	}

	private static void SkipMarkerGroup(sprΉ A_0)
	{
		MarkerElement marker = A_0 as MarkerElement;
		// Throws InvalidOperationException unless A_0 is a MarkerElement whose ᜍ() returns true.
		if (marker == null || !marker.ᜍ())
		{
			throw new InvalidOperationException(BookmarkStart.b("", 19));
		}
		FieldContext context = A_0.ᜉ();
		string text = context.ᜭ();
		// Two specific tokens return at once; any other token, or null, leads to A_0.ᜉ().ᜂ() being
		// called.
		if (text != null)
		{
			if (text == BookmarkStart.b("", 19))
			{
				return;
			}
			if (text == BookmarkStart.b("", 19))
			{
				return;
			}
		}
		A_0.ᜉ().ᜂ();
	}

	private static void ReadPermissionStart(sprΉ A_0)
	{
		FieldContext context = A_0.ᜉ();
		string text = context.ᜀ(BookmarkStart.b("", 3), string.Empty);
		// Without an identifier no PermissionStart is created and none of the other attributes are
		// read.
		if (text == null || text == string.Empty)
		{
			return;
		}
		PermissionStart permissionStart = new PermissionStart(A_0.ᜂ(), text);
		permissionStart.EditorGroup = FieldReader.ReadEditingGroup(context);
		permissionStart.DisplacedByCustomXml = FieldReader.ReadDisplacement(context);
		permissionStart.Editor = context.ᜀ(BookmarkStart.b("", 3), string.Empty);
		string column = context.ᜀ(BookmarkStart.b("", 3), string.Empty);
		// Column values go through int.Parse, so a non-numeric value throws FormatException; a
		// missing or empty value leaves the column properties at their defaults.
		if (!string.IsNullOrEmpty(column))
		{
			permissionStart.ColumnFirst = int.Parse(column);
		}
		if (!string.IsNullOrEmpty(column))
		{
			permissionStart.ColumnLast = int.Parse(column);
		}
		A_0.ᜃ(permissionStart);
	}

	private static void ReadPermissionEnd(sprΉ A_0)
	{
		FieldContext context = A_0.ᜉ();
		string text = context.ᜀ(BookmarkStart.b("", 0), string.Empty);
		// Same steps as the start case, but no editor or column attributes are read.
		if (text != null && text != string.Empty)
		{
			PermissionEnd permissionEnd = new PermissionEnd(A_0.ᜂ(), text);
			permissionEnd.EditorGroup = FieldReader.ReadEditingGroup(context);
			permissionEnd.DisplacedByCustomXml = FieldReader.ReadDisplacement(context);
			A_0.ᜃ(permissionEnd);
		}
	}

	private static EditingGroup ReadEditingGroup(FieldContext A_0)
	{
		string text = A_0.ᜀ(BookmarkStart.b("", 17), string.Empty);
		// Missing, empty and unrecognised values all return EditingGroup.None.
		if (text == null || text == string.Empty)
		{
			return EditingGroup.None;
		}
		// Built on first use; the six values map in order to Administrators, Contributors,
		// Current, Editors, Everyone and Owners.
		if (LookupTables.ᝆ == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(BookmarkStart.b("", 17), 0);
			dictionary.Add(BookmarkStart.b("", 17), 1);
			dictionary.Add(BookmarkStart.b("", 17), 2);
			dictionary.Add(BookmarkStart.b("", 17), 3);
			dictionary.Add(BookmarkStart.b("", 17), 4);
			dictionary.Add(BookmarkStart.b("", 17), 5);
			LookupTables.ᝆ = dictionary;
		}
		if (!LookupTables.ᝆ.TryGetValue(text, out var value))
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
		default:
			return EditingGroup.None;
		}
	}

	private static DisplacedByCustomXml ReadDisplacement(FieldContext A_0)
	{
		string text = A_0.ᜀ(BookmarkStart.b("", 18), string.Empty);
		if (text == null || text == string.Empty)
		{
			return DisplacedByCustomXml.None;
		}
		// The comparison is exact and case-sensitive, so for example "Prev" returns None.
		if (text == "prev")
		{
			return DisplacedByCustomXml.Prev;
		}
		if (text == "next")
		{
			return DisplacedByCustomXml.Next;
		}
		return DisplacedByCustomXml.None;
	}

	private static void SkipGroup(sprΉ A_0)
	{
		A_0.ᜉ();
	}
}
