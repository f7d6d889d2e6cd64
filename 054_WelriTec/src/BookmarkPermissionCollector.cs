/*
 * Walks markup content recursively, choosing a handler for each element from a lookup table that
 * is built once and then reused. Bookmark and permission markers go into four static lists that
 * every call shares. ProcessObjectInContext puts a context object in place around
 * ProcessChildElements, which calls ProcessContent for each child, and ProcessContent calls back
 * into ProcessChildElements for bodies and for elements not in the table. ReadPermissionStart and
 * ReadPermissionEnd build permission markers, and both use ReadEditorGroup and
 * ReadDisplacedByCustomXml for the attributes they have in common. When the run handler returns
 * true, CustomXml objects are dealt with and reading moves into a newly added section.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;
using WelriTec.Interface;

/// <summary>
/// Reading and parsing word ml content tags.
/// </summary>
internal class BookmarkPermissionCollector
{
    /// <summary>
    /// Bookmark start element collection.
    /// </summary>
    private static List<BookmarkStart> bookmarkStarts;

    /// <summary>
    /// Bookmark end element collection.
    /// </summary>
    private static List<BookmarkEnd> bookmarkEnds;

    /// <summary>
    /// Permission start element collection.
    /// </summary>
    private static List<PermissionStart> permissionStarts;

    /// <summary>
    /// Permission end element collection.
    /// </summary>
    private static List<PermissionEnd> permissionEnds;

    /// <summary>
    /// Private and empty, so no instance can be made outside the class; every member is static.
    /// </summary>
    private BookmarkPermissionCollector()
    {
    }

    /// <summary>
    /// Processes the child elements with the given object as the current one.
    /// </summary>
    /// <param name="reader">Pattern reader.</param>
    /// <param name="context">Object that becomes current while the children are read.</param>
    internal static void ProcessObjectInContext(sprᾬ reader, DocumentObject context)
    {
        // The object flt returns before ᜂ receives the context is saved and passed back to ᜂ
        // afterwards, so the earlier object is in place again once the children are read, even
        // across nested calls.
        DocumentObject @object = reader.flt();
        reader.ᜂ(context);
        ProcessChildElements(reader);
        reader.ᜂ(@object);
    }

    private static void ProcessChildElements(sprᾬ reader)
    {
        ContentSource args = reader.ᜋ();
        args.ᜨ();
        // The value from ᜭ is read once, before the loop, and the same value goes to ᜃ on every
        // pass; each pass hands one piece of content to ProcessContent, which may call back into
        // this method.
        string text = args.ᜭ();
        while (args.ᜃ(text))
        {
            ProcessContent(reader);
        }
    }

    internal static void ProcessContent(sprᾬ reader)
    {
        // Only case 0 can set this; when it is true, the code after the switch changes the
        // reader's state.
        bool flag = false;
        ContentSource args = reader.ᜋ();
        // When ᜂ returns true, the content is built as a block-level element node and its children
        // are read here, and the method returns before the table lookup.
        if (reader.ᜂ())
        {
            ElementNode element = MarkupFactory.ᜀ(reader, MarkupLevel.Block);
            reader.ᜁ(element);
            while (args.ᜃ(element.ᜀ()))
            {
                ProcessContent(reader);
            }

            // After the children are read, only a current object of type CustomXml is passed on to
            // ᜀ by type.
            if (reader.flt().DocumentObjectType == DocumentObjectType.CustomXml)
            {
                reader.ᜀ(DocumentObjectType.CustomXml);
            }

            return;
        }

        string text = args.ᜭ();
        int value = -1;
        if (text != null)
        {
            // Built on first use and kept in BookmarkCache.lxo, so later calls reuse the same
            // seven entries.
            if (BookmarkCache.lxo == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add("0130300", 0);
                dictionary.Add("0130301", 1);
                dictionary.Add("0130302", 2);
                dictionary.Add("0130303", 3);
                dictionary.Add("0130304", 4);
                dictionary.Add("0130305", 5);
                dictionary.Add("0130306", 6);
                BookmarkCache.lxo = dictionary;
            }

            // TryGetValue leaves value at 0 on a miss, which would select case 0, so it is set
            // back to -1; a null text also keeps -1, and both reach the default branch, which only
            // reads the children.
            if (!BookmarkCache.lxo.TryGetValue(text, out value))
            {
                value = -1;
            }
        }

        switch (value)
        {
            case 0:
                // The run handler is the only one that receives all four shared lists.
                flag = MarkupRunHandler.ᜀ(reader, bookmarkStarts, bookmarkEnds, permissionStarts, permissionEnds);
                break;
            case 1:
                NodeHandler.ᜀ(reader);
                break;
            case 2:
                ParagraphHandler.ᜀ(reader, reader.__n72e339a6c48df2d7f70e5ceb().LastParagraph, bookmarkStarts, bookmarkEnds);
                break;
            case 3:
                // ParentSection is handed to sprḹ.ᜀ only when flt returns a Body, but the children
                // are read either way.
                if (reader.flt().DocumentObjectType == DocumentObjectType.Body)
                {
                    Body body = (Body)reader.flt();
                    sprḹ.ᜀ(reader, body.ParentSection);
                }

                ProcessChildElements(reader);
                break;
            case 4:
                reader.ᜐ();
                break;
            case 5:
                ReadPermissionStart(reader);
                break;
            case 6:
                ReadPermissionEnd(reader);
                break;
            default:
                ProcessChildElements(reader);
                break;
        }

        if (!flag)
        {
            return;
        }

        // Each pass casts the CustomXml object to ElementNode and passes the type to reader.ᜀ.
        // While the element has children, it calls the owner's ᜂ with the last child and the
        // element, and then it calls akm. The loop stops once flt no longer returns a CustomXml
        // object.
        while (reader.flt().DocumentObjectType == DocumentObjectType.CustomXml)
        {
            ElementNode element = (ElementNode)reader.flt();
            reader.ᜀ(DocumentObjectType.CustomXml);
            while (element.HasChildElements)
            {
                element.Owner.ᜂ(element.LastChild, element);
            }

            element.akm();
        }

        // The type-based calls for Body and Section come first, then a section is added to the
        // document; the casts to DocumentObject select the overload of ᜀ that takes an object, so
        // the section and then its body are passed.
        reader.ᜀ(DocumentObjectType.Body);
        reader.ᜀ(DocumentObjectType.Section);
        Document document = reader.__n72e339a6c48df2d7f70e5ceb();
        Section section = document.AddSection();
        reader.ᜀ((DocumentObject)section);
        reader.ᜀ((DocumentObject)section.Body);
    }

    private static void ReadPermissionStart(sprᾬ reader)
    {
        ContentSource args = reader.ᜋ();
        // A null or empty id ends the read with nothing recorded.
        string id = args.ᜀ("0130600", string.Empty);
        if (id == null || id == string.Empty)
        {
            return;
        }

        PermissionStart permissionStart = new PermissionStart(reader.__n72e339a6c48df2d7f70e5ceb(), id);
        permissionStart.EditorGroup = ReadEditorGroup(args);
        permissionStart.DisplacedByCustomXml = ReadDisplacedByCustomXml(args);
        permissionStart.Editor = args.ᜀ("0130602", string.Empty);
        string text = args.ᜀ("0130603", string.Empty);
        // int.Parse throws FormatException on non-numeric text and OverflowException outside the
        // Int32 range, so such a value ends the read before the start reaches the list.
        if (!string.IsNullOrEmpty(text))
        {
            permissionStart.ColumnFirst = int.Parse(text);
        }

        if (!string.IsNullOrEmpty(text))
        {
            permissionStart.ColumnLast = int.Parse(text);
        }

        permissionStarts.Add(permissionStart);
    }

    private static void ReadPermissionEnd(sprᾬ reader)
    {
        ContentSource args = reader.ᜋ();
        // Same id rule as ReadPermissionStart: if the id is empty or missing, nothing is added.
        string text = args.ᜀ("0130500", string.Empty);
        if (text == null || text == string.Empty)
        {
            return;
        }

        PermissionEnd value = new PermissionEnd(reader.__n72e339a6c48df2d7f70e5ceb(), text);
        value.EditorGroup = ReadEditorGroup(args);
        value.DisplacedByCustomXml = ReadDisplacedByCustomXml(args);
        permissionEnds.Add(value);
    }

    private static EditingGroup ReadEditorGroup(ContentSource source)
    {
        // An empty or missing value gives EditingGroup.None without building the table.
        string text = source.ᜀ("0130601", string.Empty);
        if (text == null || text == string.Empty)
        {
            return EditingGroup.None;
        }

        if (BookmarkCache.lxp == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add("0130601", 0);
            dictionary.Add("0130602", 1);
            dictionary.Add("0130603", 2);
            dictionary.Add("0130604", 3);
            dictionary.Add("0130605", 4);
            dictionary.Add("0130606", 5);
            BookmarkCache.lxp = dictionary;
        }

        int num;
        // A value that is not among the six keys gives None; a match maps its index, 0 to 5, onto
        // the groups in table order, so index 3 gives Editors.
        if (!BookmarkCache.lxp.TryGetValue(text, out num))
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

    private static DisplacedByCustomXml ReadDisplacedByCustomXml(ContentSource source)
    {
        string text = source.ᜀ(BookmarkStart.b("", 6), string.Empty);
        if (text == null || text == string.Empty)
        {
            return DisplacedByCustomXml.None;
        }

        // String == compares ordinally and is case-sensitive, so "Next" with a capital letter
        // falls through to None.
        if (text == BookmarkStart.b("", 6))
        {
            return DisplacedByCustomXml.Prev;
        }

        if (text == "next")
        {
            return DisplacedByCustomXml.Next;
        }

        return DisplacedByCustomXml.None;
    }

    static BookmarkPermissionCollector()
    {
        // Runs once, before the class is first used, so the lists exist before any handler
        // receives them.
        bookmarkStarts = new List<BookmarkStart>();
        bookmarkEnds = new List<BookmarkEnd>();
        permissionStarts = new List<PermissionStart>();
        permissionEnds = new List<PermissionEnd>();
    }
}
