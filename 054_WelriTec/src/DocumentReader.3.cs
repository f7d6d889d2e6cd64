/*
 * Builds fields, bookmarks and editing-permission markers into a document context by dispatching
 * each element of a field-bearing stream to a reader chosen by the element's local name.
 * ReadAllElements records the enclosing element's name and calls ReadElement for each child until
 * the reader reports the end of that parent. ReadElement looks the name up in a name-to-index
 * table that is built lazily and shared through LookupTables. Names that are not in the table go,
 * in order, to skipping, then to inline-content reading, and finally to a nested ReadAllElements
 * call, so unrecognised containers are walked recursively. The field stack held by the reader
 * links field starts to the later field-code element.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// All work is done in static methods, and the private constructor keeps other types from creating
/// instances.
/// </summary>
internal class DocumentReader
{
    private DocumentReader() { }

    internal static void ReadAllElements(DocumentContext3 context)
    {
        DocFieldReader reader = context.GetReader();
        reader.MoveToContent();
        // The name is captured after MoveToContent and passed to ReadNext, and the loop ends once
        // ReadNext returns false for this parent.
        string parentName = reader.GetLocalName();

        while (reader.ReadNext(parentName))
        {
            ReadElement(context);
        }
    }

    internal static void ReadElement(DocumentContext3 context)
    {
        DocFieldReader reader = context.GetReader();
        string value;
        int index;

        if ((value = reader.GetLocalName()) != null)
        {
            // The table is built on the first call only and then reused by every later call; its
            // nine keys map to indexes 0 to 8, which are the cases of the switch below.
            if (LookupTables.ReaderElementIndex == null)
            {
                Dictionary<string, int> elementIndex = new Dictionary<string, int>(9);
                elementIndex.Add(BookmarkStart.b("", 19), 0);
                elementIndex.Add(BookmarkStart.b("", 19), 1);
                elementIndex.Add(BookmarkStart.b("", 19), 2);
                elementIndex.Add(BookmarkStart.b("", 19), 3);
                elementIndex.Add(BookmarkStart.b("", 19), 4);
                elementIndex.Add(BookmarkStart.b("", 19), 5);
                elementIndex.Add(BookmarkStart.b("", 19), 6);
                elementIndex.Add(BookmarkStart.b("", 19), 7);
                elementIndex.Add(BookmarkStart.b("", 19), 8);
                LookupTables.ReaderElementIndex = elementIndex;
            }

            // A null local name, or a name missing from the table, skips the switch and reaches
            // the generic handling further down.
            if (LookupTables.ReaderElementIndex.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        BookmarkConverter.ProcessBookmarks(context);
                        return;
                    // Index 1 returns at once, so an element with that name adds nothing to the
                    // context.
                    case 1:
                        return;
                    case 2:
                        FieldHelpers.ReadFieldElement(context);
                        return;
                    case 3:
                        MergeHelpers.ReadElement(context);
                        return;
                    case 4:
                        // Count is checked before Peek so the stack is only inspected when it is
                        // not empty; only a MergeField on top is popped, and any other field type
                        // stays in place before the field codes are inserted.
                        if (context.GetReader().FieldStack().Count > 0)
                        {
                            if (context.GetReader().FieldStack().Peek() is MergeField)
                            {
                                context.GetReader().FieldStack().Pop();
                            }
                        }
                        FieldInserter.InsertFieldCodes(context);
                        return;
                    // Indexes 5 and 6 share one handler, which may throw when the context does not
                    // allow ignorable content.
                    case 5:
                    case 6:
                        ReadIgnorableElement(context);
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

        // The skip check runs before the inline-content attempt, so while skipping is on, an
        // unknown element is never read as inline content.
        if (context.IsSkippingUnknown())
        {
            SkipElement(context);
            return;
        }

        // Each attempt gets a new CharacterFormat bound to the document, and a true result means
        // the element has been handled.
        if (FieldHelpers.TryReadInlineContent(context, new CharacterFormat(context.GetDocument())))
        {
            return;
        }

        // Anything still unhandled is treated as a container, and its own children are dispatched
        // with this element as the parent, one recursion level per nesting level.
        ReadAllElements(context);
    }

    /// <summary>
    /// A missing or empty code attribute adds nothing; otherwise the new field parses its own Code,
    /// is added to the context and is pushed onto the reader's field stack, where the field-code
    /// branch of ReadElement can find it.
    /// </summary>
    private static void ReadFieldStart(DocumentContext3 context)
    {
        DocFieldReader reader = context.GetReader();
        string text = reader.GetAttribute("㈀", string.Empty);
        if (text == null)
        {
            return;
        }
        if (text == string.Empty)
        {
            return;
        }
        Field field = CreateField(text, context.GetDocument());
        field.ParseFieldCode(field.Code);
        context.AddChild(field);
        reader.FieldStack().Push(field);
    }

    private static Field CreateField(string fieldCode, Document document)
    {
        Field field = null;
        // Only the trimmed text is used to detect the type; Code receives the untrimmed fieldCode,
        // so surrounding spaces are kept.
        string text = fieldCode.Trim();
        FieldType fieldType = FieldTypeParser.GetFieldType(text);
        FieldType fieldType2 = fieldType;
        // Merge and If fields get their own subclasses, and every other type not listed as a form
        // type becomes a plain Field.
        switch (fieldType2)
        {
            case FieldType.FieldMergeField:
                field = new MergeField(document);
                break;
            case FieldType.FieldIf:
                field = new IfField(document);
                break;
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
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

    private static void ReadIgnorableElement(DocumentContext3 context)
    {
        VbaStorageReader vbaReader = context as VbaStorageReader;
        // Ignorable elements are accepted only when the context is a VbaStorageReader whose
        // IgnoreErrors returns true; in every other case an InvalidOperationException stops the
        // read.
        if (vbaReader == null || !vbaReader.IgnoreErrors())
        {
            throw new InvalidOperationException("\u3400");
        }

        DocFieldReader reader = context.GetReader();
        string text = reader.GetLocalName();
        // For the two recognised names the method returns without advancing; for any other name,
        // or a null name, the reader moves forward once.
        if (text != null)
        {
            if (text == "㈀")
            {
                return;
            }
            if (text == BookmarkStart.b("", 11))
            {
                return;
            }
        }

        context.GetReader().ReadNext();
    }

    private static void ReadPermissionStart(DocumentContext3 context)
    {
        DocFieldReader reader = context.GetReader();
        string id = reader.GetAttribute("㈄", string.Empty);
        // A permission start without an id is dropped entirely, and none of its other attributes
        // are read.
        if (id == null || id == string.Empty)
        {
            return;
        }

        PermissionStart permissionStart = new PermissionStart(context.GetDocument(), id);
        permissionStart.EditorGroup = ReadEditorGroup(reader);
        permissionStart.DisplacedByCustomXml = ReadDisplacement(reader);
        permissionStart.Editor = reader.GetAttribute("㈄", string.Empty);
        string column = reader.GetAttribute("㈄", string.Empty);
        if (!string.IsNullOrEmpty(column))
        {
            // int.Parse throws on text that is not an integer, so a malformed column value ends
            // the read instead of being ignored.
            permissionStart.ColumnFirst = int.Parse(column);
        }
        if (!string.IsNullOrEmpty(column))
        {
            permissionStart.ColumnLast = int.Parse(column);
        }
        context.AddChild(permissionStart);
    }

    private static void ReadPermissionEnd(DocumentContext3 context)
    {
        DocFieldReader reader = context.GetReader();
        string id = reader.GetAttribute("㈄", string.Empty);
        // End markers keep the same id rule as start markers but carry only the editor group and
        // displacement, with no editor or column range.
        if (id != null && id != string.Empty)
        {
            PermissionEnd permissionEnd = new PermissionEnd(context.GetDocument(), id);
            permissionEnd.EditorGroup = ReadEditorGroup(reader);
            permissionEnd.DisplacedByCustomXml = ReadDisplacement(reader);
            context.AddChild(permissionEnd);
        }
    }

    private static EditingGroup ReadEditorGroup(DocFieldReader reader)
    {
        string id = reader.GetAttribute("㈄", string.Empty);
        // A missing or empty value gives EditingGroup.None, as does a value that is not in the
        // six-entry table built below on first use.
        if (id == null || id == string.Empty)
        {
            return EditingGroup.None;
        }

        if (LookupTables.EditorGroupIndex == null)
        {
            Dictionary<string, int> groupIndex = new Dictionary<string, int>(6);
            groupIndex.Add(BookmarkStart.b("", 8), 0);
            groupIndex.Add(BookmarkStart.b("", 8), 1);
            groupIndex.Add(BookmarkStart.b("", 8), 2);
            groupIndex.Add(BookmarkStart.b("", 8), 3);
            groupIndex.Add(BookmarkStart.b("", 8), 4);
            groupIndex.Add(BookmarkStart.b("", 8), 5);
            LookupTables.EditorGroupIndex = groupIndex;
        }

        int value;
        if (LookupTables.EditorGroupIndex.TryGetValue(id, out value))
        {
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
        }

        return EditingGroup.None;
    }

    private static CustomXmlDisplacement ReadDisplacement(DocFieldReader reader)
    {
        // An absent or empty value, or one that matches neither comparison, gives
        // CustomXmlDisplacement.None.
        string value = reader.GetAttribute("㈄", string.Empty);

        if (value == null || value == string.Empty)
        {
            return CustomXmlDisplacement.None;
        }

        if (value == "㈄")
        {
            return CustomXmlDisplacement.Current;
        }

        if (value == "㈄")
        {
            return CustomXmlDisplacement.Previous;
        }

        return CustomXmlDisplacement.None;
    }

    private static void SkipElement(DocumentContext3 context)
    {
        context.GetReader();
    }
}
