/*
 * Reads the block-level children of the current markup element into the document tree and sends
 * each child, by its local name, to the paragraph, table, bookmark, section-property,
 * structure-tag or permission handling. ReadInto makes a target the context's current object while
 * ReadBlocks runs, then puts back the previous one. ReadBlockElement recurses through
 * custom-markup wrappers and through elements it does not recognise. Bookmark and permission
 * markers are gathered in static lists shared by every call and passed to the paragraph and
 * bookmark readers. When the paragraph reader reports a section break, any open custom-XML
 * wrappers are unwrapped and a newly added section becomes the target.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Markup;

internal class BlockContentReader
{
    #region Member Variables

    /// <summary>
    /// These marker lists are static, so all reads in the process share them, and nothing in this
    /// class clears them; the paragraph and bookmark readers get them by reference.
    /// </summary>
    private static List<BookmarkStart> bookmarkStarts = new List<BookmarkStart>();
    private static List<BookmarkEnd> bookmarkEnds = new List<BookmarkEnd>();
    private static List<PermissionStart> permissionStarts = new List<PermissionStart>();
    private static List<PermissionEnd> permissionEnds = new List<PermissionEnd>();

    /// <summary>
    /// Built on the first call to ReadBlockElement and reused after that; it maps element local
    /// names to the case numbers 0 to 6 of its switch.
    /// </summary>
    private static Dictionary<string, int> blockElementMap;
    /// <summary>
    /// Built on the first call to ReadEditorGroup that finds a group name; it maps attribute values
    /// to the case numbers 0 to 5.
    /// </summary>
    private static Dictionary<string, int> editorGroupMap;

    #endregion

    #region Constructor

    /// <summary>
    /// Every member is static, so the class is never instantiated.
    /// </summary>
    private BlockContentReader()
    {
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Saving and restoring the current object leaves the caller's position in the tree as it was
    /// once the target's blocks are read.
    /// </summary>
    internal static void ReadInto(ReaderContext context, DocumentObject target)
    {
        DocumentObject previousObject = context.CurrentObject();
        context.SetCurrentObject(target);
        ReadBlocks(context);
        context.SetCurrentObject(previousObject);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// MoveToElement puts the reader back on the element itself, so the name read next is the
    /// parent whose children the loop walks.
    /// </summary>
    private static void ReadBlocks(ReaderContext context)
    {
        MarkupReader reader = null;
        reader = context.Source();
        reader.MoveToElement();
        string elementName = String.Empty;
        elementName = reader.GetLocalName();

        // Each pass leaves the reader on the next child, which ReadBlockElement consumes; the loop
        // ends when that parent has no more children.
        while (reader.ReadChildElement(elementName))
        {
            ReadBlockElement(context);
        }
    }

    internal static void ReadBlockElement(ReaderContext context)
    {
        bool sectionBreak = false;

        MarkupReader reader = context.Source();

        // Custom markup becomes its own node, and its children are read as blocks nested inside
        // it.
        if (context.IsCustomMarkup())
        {
            CustomXmlNode customXml = CustomXmlBuilder.Create(context, MarkupLevel.Block);
            context.AppendObject(customXml);

            while (reader.ReadChildElement(customXml.GetElementName()))
            {
                ReadBlockElement(context);
            }

            // A section break among the children can already have unwrapped the node and moved the
            // current object, so this climbs out only if a CustomXml node is still current.
            if (context.CurrentObject().DocumentObjectType == DocumentObjectType.CustomXml)
            {
                context.MoveUpTo(DocumentObjectType.CustomXml);
            }
            return;
        }

        string elementName = reader.GetLocalName();

        // An element without a local name is treated as a plain container, and its children are
        // read as blocks.
        if (elementName == null)
        {
            ReadBlocks(context);
        }
        else
        {
            if (blockElementMap == null)
            {
                Dictionary<string, int> dic = new Dictionary<string, int>
                {
                    {BookmarkStart.b("", 2), 0},
                    {BookmarkStart.b("", 2), 1},
                    {BookmarkStart.b("", 2), 2},
                    {BookmarkStart.b("", 2), 3},
                    {BookmarkStart.b("", 2), 4},
                    {BookmarkStart.b("", 2), 5},
                    {BookmarkStart.b("", 2), 6}
                };
                blockElementMap = dic;
            }

            int elementIndex = 0;

            // Names not in the map go to the else branch and their children are read as blocks, so
            // unknown wrappers pass their content through.
            if (blockElementMap.TryGetValue(elementName, out elementIndex))
            {
                switch (elementIndex)
                {
                    case 0:
                        // Only the paragraph case can set sectionBreak, which starts the
                        // new-section steps at the end of this method.
                        sectionBreak = ParagraphReader.Read(context, bookmarkStarts, bookmarkEnds, permissionStarts, permissionEnds);
                        break;

                    case 1:
                        TableReader.Read(context);
                        break;

                    case 2:
                        // A bookmark found at block level is tied to the document's last
                        // paragraph.
                        BookmarkReader.Read(context, context.GetDocument().LastParagraph, bookmarkStarts, bookmarkEnds);
                        break;

                    case 3:
                        // Section properties apply only when the current object is a Body and go
                        // to its parent section; the element's children are then read as blocks
                        // either way.
                        if (context.CurrentObject().DocumentObjectType == DocumentObjectType.Body)
                        {
                            Body body = context.CurrentObject() as Body;
                            SectionPropertiesReader.Read(context, body.ParentSection);
                        }
                        ReadBlocks(context);
                        break;

                    case 4:
                        context.ReadStructureTag();
                        break;

                    case 5:
                        ReadPermissionStart(context);
                        break;

                    case 6:
                        ReadPermissionEnd(context);
                        break;

                    default:
                        ReadBlocks(context);
                        break;
                }
            }
            else
            {
                ReadBlocks(context);
            }
        }

        if (!sectionBreak)
        {
            return;
        }

        // Each still-open custom XML wrapper is stepped out of, its children are moved after it,
        // and the empty wrapper is removed; taking the last child each time keeps the children in
        // their original order.
        while (context.CurrentObject().DocumentObjectType == DocumentObjectType.CustomXml)
        {
            CustomXmlNode customXml = context.CurrentObject() as CustomXmlNode;
            context.MoveUpTo(DocumentObjectType.CustomXml);

            while (customXml.HasChildElements)
            {
                customXml.Owner.InsertAfter(customXml.LastChild, customXml);
            }
            customXml.RemoveSelf();
        }

        // After climbing to the Body and then the Section, a new section is added and its Body is
        // made active, so the blocks that follow go into the new section.
        context.MoveUpTo(DocumentObjectType.Body);
        context.MoveUpTo(DocumentObjectType.Section);
        Document document = context.GetDocument();
        Section section = document.AddSection();
        context.SetActiveObject(section);
        context.SetActiveObject(section.Body);
    }

    /// <summary>
    /// Builds a permission start from the element's attributes and adds it to the shared list; an
    /// element without an id is ignored.
    /// </summary>
    private static void ReadPermissionStart(ReaderContext context)
    {
        PermissionStart permissionStart = null;
        string column = null;

        MarkupReader reader = context.Source();

        string id = reader.GetAttribute(BookmarkStart.b("", 4), string.Empty);

        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        permissionStart = new PermissionStart(context.GetDocument(), id);
        permissionStart.EditorGroup = ReadEditorGroup(reader);
        permissionStart.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        permissionStart.Editor = reader.GetAttribute(BookmarkStart.b("", 4), string.Empty);

        // int.Parse throws a FormatException on text that is not an integer; an empty value leaves
        // the column properties unset.
        column = reader.GetAttribute(BookmarkStart.b("", 4), string.Empty);

        if (!string.IsNullOrEmpty(column))
        {
            permissionStart.ColumnFirst = int.Parse(column);
        }

        if (!string.IsNullOrEmpty(column))
        {
            permissionStart.ColumnLast = int.Parse(column);
        }

        permissionStarts.Add(permissionStart);
    }

    /// <summary>
    /// Like ReadPermissionStart, but only the id, editor group and displacement are read; an
    /// element without an id adds nothing.
    /// </summary>
    private static void ReadPermissionEnd(ReaderContext context)
    {
        PermissionEnd permissionEnd = null;

        MarkupReader reader = context.Source();

        string id = reader.GetAttribute(BookmarkStart.b("", 15), string.Empty);

        if (string.IsNullOrEmpty(id))
        {
            return;
        }

        permissionEnd = new PermissionEnd(context.GetDocument(), id);
        permissionEnd.EditorGroup = ReadEditorGroup(reader);
        permissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
        permissionEnds.Add(permissionEnd);
    }

    /// <summary>
    /// A missing attribute, or a value not in the map, gives EditingGroup.None.
    /// </summary>
    private static EditingGroup ReadEditorGroup(MarkupReader reader)
    {
        string groupName = reader.GetAttribute(BookmarkStart.b("", 8), string.Empty);

        if (string.IsNullOrEmpty(groupName))
        {
            return EditingGroup.None;
        }

        if (editorGroupMap == null)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>
                {
                    {BookmarkStart.b("", 8), 0},
                    {BookmarkStart.b("", 8), 1},
                    {BookmarkStart.b("", 8), 2},
                    {BookmarkStart.b("", 8), 3},
                    {BookmarkStart.b("", 8), 4},
                    {BookmarkStart.b("", 8), 5}
                };
            editorGroupMap = dic;
        }

        int groupIndex = 0;

        if (editorGroupMap.TryGetValue(groupName, out groupIndex))
        {
            switch (groupIndex)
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

    /// <summary>
    /// The attribute is compared with two fixed strings, Prev first and then Next; an empty or
    /// other value gives None.
    /// </summary>
    private static DisplacedByCustomXml ReadDisplacedByCustomXml(MarkupReader reader)
    {
        string displaced = null;
        displaced = reader.GetAttribute(BookmarkStart.b("", 3), string.Empty);

        if (string.IsNullOrEmpty(displaced))
        {
            return DisplacedByCustomXml.None;
        }

        if (displaced == BookmarkStart.b("", 3))
        {
            return DisplacedByCustomXml.Prev;
        }

        if (displaced == BookmarkStart.b("", 3))
        {
            return DisplacedByCustomXml.Next;
        }

        return DisplacedByCustomXml.None;
    }

    #endregion
}
