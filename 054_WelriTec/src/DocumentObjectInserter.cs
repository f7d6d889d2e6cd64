/*
 * Walks a reader's element tree and attaches what it reads to the parser's current document
 * object, choosing a handler for each element by its local name through a lookup table built on
 * first use. ProcessNodeTree and ProcessChildren call each other recursively, and
 * ProcessWithinContainer makes a given object current for one subtree and then restores the
 * previous one. Permission start and end markers read from attributes are queued in static lists.
 * Those lists and the bookmark lists are passed to the paragraph and bookmark writers. When the
 * paragraph writer reports a section end, any open custom XML containers are unwrapped and a new
 * section with its body becomes current.
 */
#region Namespaces

using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Collections;

#endregion

internal class DocumentObjectInserter
{
    /// <summary>
    /// These static lists are shared by every call. The permission handlers append to them, the
    /// writers receive them, and nothing in this class clears them.
    /// </summary>
    private static List<BookmarkStart> bookmarkStarts;
    private static List<BookmarkEnd> bookmarkEnds;
    private static List<PermissionStart> permissionStarts;
    private static List<PermissionEnd> permissionEnds;

    /// <summary>
    /// Creates the lists once, before the class is first used, so the handlers never see null
    /// lists.
    /// </summary>
    static DocumentObjectInserter()
    {
        bookmarkStarts = new List<BookmarkStart>();
        bookmarkEnds = new List<BookmarkEnd>();
        permissionStarts = new List<PermissionStart>();
        permissionEnds = new List<PermissionEnd>();
    }

    /// <summary>
    /// Prevents instances from being created; every member of the class is static.
    /// </summary>
    private DocumentObjectInserter()
    {
    }

    /// <summary>
    /// Saves the current object and makes documentObject current while the next element's children
    /// are processed. It then restores the saved object, so nested content goes into documentObject
    /// and later siblings go back to the original owner.
    /// </summary>
    internal static void ProcessWithinContainer(DocumentContext4 parser, DocumentObject documentObject)
    {
        DocumentObject ownerParagraph = parser.LastDocumentObject();
        parser.SetLastDocumentObject(documentObject);
        ProcessChildren(parser);
        parser.SetLastDocumentObject(ownerParagraph);
    }

    /// <summary>
    /// Moves to the element, remembers its local name and handles each node until ReadWithin
    /// reports that the reader has left that element.
    /// </summary>
    private static void ProcessChildren(DocumentContext4 parser)
    {
        DocumentReader stringLexer = parser.Next();
        stringLexer.MoveToElement();
        string elementName = stringLexer.GetLocalName();

        while (stringLexer.ReadWithin(elementName))
        {
            ProcessNodeTree(parser);
        }
    }

    /// <summary>
    /// Handles one node and returns early unless the paragraph writer signals a section end. Only
    /// in that case is a new section opened.
    /// </summary>
    internal static void ProcessNodeTree(DocumentContext4 parser)
    {
        bool sectionEnded = false;
        DocumentReader lexer = parser.Next();

        // Creates a block-level custom XML container and processes its contents recursively. If
        // the container is still current afterwards, it is closed with AddLastItem. The return
        // skips the section-end handling below.
        if (parser.IsCustomXmlStart())
        {
            ContentNode2 customXml = ElementFactory.CreateCustomXml(parser, CustomXmlKind.Block);
            parser.AddCustomXml(customXml);

            while (lexer.ReadWithin(customXml.GetElementName()))
            {
                ProcessNodeTree(parser);
            }

            if (parser.LastDocumentObject().DocumentObjectType == DocumentObjectType.CustomXml)
            {
                parser.AddLastItem(DocumentObjectType.CustomXml);
            }

            return;
        }

        string name = lexer.GetLocalName();

        // A null local name, or a name missing from the map, falls back to generic child
        // processing.
        if (name != null)
        {
            // The map is stored in a shared LookupTables field and reused by later calls. Its int
            // values select the switch cases below.
            if (LookupTables.BodyElementMap == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7)
                {
                    {spr3303.string_30, 0},
                    {spr3303.string_26, 1},
                    {spr3303.string_1, 2},
                    {BookmarkStart.b("", 4), 3},
                    {BookmarkStart.b("", 4), 4},
                    {spr3303.string_17, 5},
                    {BookmarkStart.b("", 4), 6}
                };
                LookupTables.BodyElementMap = dictionary;
            }

            if (LookupTables.BodyElementMap.TryGetValue(name, out int index))
            {
                switch (index)
                {
                    // This is the only case that can set sectionEnded, from the writer's return
                    // value, and it receives all four marker lists.
                    case 0:
                        {
                            sectionEnded = BookmarkCollector.WriteParagraphRanges(parser, bookmarkStarts, bookmarkEnds, permissionStarts, permissionEnds);
                            break;
                        }
                    case 1:
                        {
                            XmlBlockWriter.WriteBlock(parser);
                            break;
                        }
                    case 2:
                        {
                            // Bookmarks are attached to the document's last paragraph, not to the
                            // current object.
                            AttributeWriter.WriteBookmarks(parser, parser.GetDocument().LastParagraph, bookmarkStarts, bookmarkEnds);
                            break;
                        }
                    case 3:
                        {
                            // Section properties are applied only when a Body is current. The
                            // children are processed either way.
                            if (parser.LastDocumentObject().DocumentObjectType == DocumentObjectType.Body)
                            {
                                Body body = (Body)parser.LastDocumentObject();
                                SectionFormatter.ApplySectionProperties(parser, body.ParentSection);
                            }

                            ProcessChildren(parser);
                            break;
                        }
                    case 4:
                        {
                            // The element is skipped without reading its contents.
                            parser.SkipElement();
                            break;
                        }
                    case 5:
                        {
                            // Queues a permission start instead of inserting it directly.
                            PermissionRangeParser(parser);
                            break;
                        }
                    case 6:
                        {
                            ParsePermissionEnd(parser);
                            break;
                        }
                    default:
                        {
                            ProcessChildren(parser);
                            break;
                        }
                }
            }
            else
            {
                ProcessChildren(parser);
            }
        }
        else
        {
            ProcessChildren(parser);
        }

        if (!sectionEnded)
        {
            return;
        }

        // Each custom XML container that is still current is closed, its child elements are moved
        // out in front of it in its owner, and it is then detached. Its content stays in the
        // document without the wrapper.
        while (parser.LastDocumentObject().DocumentObjectType == DocumentObjectType.CustomXml)
        {
            ContentNode2 customXml_0 = (ContentNode2)parser.LastDocumentObject();
            parser.AddLastItem(DocumentObjectType.CustomXml);

            while (customXml_0.HasChildElements)
            {
                customXml_0.Owner.InsertBefore(customXml_0.LastChild, customXml_0);
            }

            customXml_0.DetachWithPath();
        }

        // Closes the current body and section, then adds a new section and makes it and its body
        // current, so the content that follows goes into the new section.
        parser.AddLastItem(DocumentObjectType.Body);
        parser.AddLastItem(DocumentObjectType.Section);
        Document document = parser.GetDocument();
        Section section = document.AddSection();
        parser.AddLastItem(section);
        parser.AddLastItem(section.Body);
    }

    /// <summary>
    /// Does nothing when the range attribute is missing or empty. Otherwise it builds a start
    /// marker from the attributes and queues it in permissionStarts.
    /// </summary>
    private static void PermissionRangeParser(DocumentContext4 parser)
    {
        DocumentReader stringLexer = parser.Next();
        string range = stringLexer.GetAttribute(spr3303.string_36, string.Empty);

        if (range == null || range == string.Empty)
        {
            return;
        }
        
        PermissionStart start = new PermissionStart(parser.GetDocument(), range);
        start.EditorGroup = ReadEditingGroup(stringLexer);
        start.DisplacedByCustomXml = ReadDisplacement(stringLexer);
        start.Editor = stringLexer.GetAttribute(spr3303.string_36, string.Empty);
        string text3 = stringLexer.GetAttribute(spr3303.string_36, string.Empty);

        if (!string.IsNullOrEmpty(text3))
        {
            // int.Parse throws on text that is not a number.
            start.ColumnFirst = int.Parse(text3);
        }

        if (!string.IsNullOrEmpty(text3))
        {
            start.ColumnLast = int.Parse(text3);
        }

        permissionStarts.Add(start);
    }

    /// <summary>
    /// Does nothing when the range attribute is missing or empty. Otherwise it reads the group and
    /// displacement and queues an end marker in permissionEnds.
    /// </summary>
    private static void ParsePermissionEnd(DocumentContext4 parser)
    {
        DocumentReader stringLexer = parser.Next();
        string range = stringLexer.GetAttribute(spr3303.string_36, string.Empty);

        if (range == null || range == string.Empty)
        {
            return;
        }

        PermissionEnd permissionEnd = new PermissionEnd(parser.GetDocument(), range);
        permissionEnd.EditorGroup = ReadEditingGroup(stringLexer);
        permissionEnd.DisplacedByCustomXml = ReadDisplacement(stringLexer);

        permissionEnds.Add(permissionEnd);
    }

    /// <summary>
    /// Missing, empty or unrecognised text returns None. The map is built on first use and shared
    /// through LookupTables, and map value 5 falls to the discard arm, which gives Owners.
    /// </summary>
    private static EditingGroup ReadEditingGroup(DocumentReader lexer)
    {
        string text = lexer.GetAttribute(spr3303.string_36, string.Empty);

        if (text == null || text == string.Empty)
        {
            return EditingGroup.None;
        }

        if (LookupTables.EditingGroupMap == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6)
            {
                {spr3303.string_33, 0},
                {spr3303.string_34, 1},
                {spr3303.string_160, 2},
                {spr3303.string_35, 3},
                {spr3303.string_148, 4},
                {spr3303.string_147, 5}
            };
            LookupTables.EditingGroupMap = dictionary;
        }

        if (LookupTables.EditingGroupMap.TryGetValue(text, out int value))
        {
            return value switch
            {
                0 => EditingGroup.Administrators,
                1 => EditingGroup.Contributors,
                2 => EditingGroup.Current,
                3 => EditingGroup.Editors,
                4 => EditingGroup.Everyone,
                _ => EditingGroup.Owners,
            };
        }
        
        return EditingGroup.None;
    }

    /// <summary>
    /// Only two attribute values are recognised. Anything else, including missing text, returns
    /// None.
    /// </summary>
    private static CustomXmlDisplacement ReadDisplacement(DocumentReader lexer)
    {
        string text = lexer.GetAttribute(spr3303.string_36, string.Empty);

        if (text == null || text == string.Empty)
        {
            return CustomXmlDisplacement.None;
        }
        if (text == spr3303.string_35)
        {
            return CustomXmlDisplacement.Prev;
        }
        if (text == spr3303.string_147)
        {
            return CustomXmlDisplacement.Next;
        }

        return CustomXmlDisplacement.None;
    }
}
