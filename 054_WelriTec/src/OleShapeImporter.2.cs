/*
 * Reads OLE-related markup from the current element of a DocumentContext's reader and applies it
 * to a ShapeObject found by shape id. Each method first walks the element's attributes into
 * locals, then looks up or creates the shape and configures it. ImportOleShape opens a control
 * part through a relationship id and branches on its persistence attribute. ImportEmbeddedShape
 * sizes the shape and builds compound storage from inline base64 or referenced bytes.
 * ApplyOleLinkProperties sets link or embed details, then reads child elements. Attribute-name
 * tables are built once and cached in LookupTables.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.IO;

internal class OleShapeImporter
{
    private const string UnsupportedElementMessage = "Import of element '{0}' is not supported.";

    /// <summary>
    /// The private constructor blocks instances; every member is static.
    /// </summary>
    private OleShapeImporter() { }

    /// <summary>
    /// Requires the shape id attribute to resolve to an existing shape: the result is cast and used
    /// at once, so a null lookup throws NullReferenceException at SetShapeType.
    /// </summary>
    internal static ShapeObject ImportOleShape(DocumentContext context)
    {
        CompoundStorage storage = null;
        string shapeId = "";
        string relationshipId = "";
        DocumentReader reader = context.GetReader();
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetValue();
            string name = reader.GetLocalName();
            if (name == null) continue;
            if (name == BookmarkStart.GetString("", 12))
            {
                relationshipId = value;
            }
            else if (name == BookmarkStart.GetString("", 12))
            {
                shapeId = value;
            }
        }

        ShapeObject shapeObject = (ShapeObject)context.GetShape(shapeId);
        shapeObject.SetShapeType(ShapeType.OleControl);
        // The control part is located through the relationship id and read with a second reader,
        // separate from the context's reader.
        ResourceFile controlFile = new ResourceFile(context.GetImageLink(relationshipId), string.Empty);
        DocumentReader controlReader = new DocumentReader(controlFile.ContentStream());
        string persistence = controlReader.GetAttribute(BookmarkStart.GetString("", 12), null);
        string classId = controlReader.GetAttribute(BookmarkStart.GetString("", 12), null);
        // A control part without the persistence attribute is rejected outright.
        if (persistence == null) throw new InvalidOperationException(BookmarkStart.GetString("", 12));
        if (persistence == BookmarkStart.GetString("", 12))
        {
            return shapeObject;
        }
        // These two persistence values both read a companion data file. One wraps its bytes as a
        // single stream in a new storage tagged with classId, where new Guid throws on a missing
        // or malformed id; the other loads the file itself as a compound storage.
        if (persistence == BookmarkStart.GetString("", 12) || persistence == BookmarkStart.GetString("", 12))
        {
            ResourceFile dataFile = new ResourceFile(controlFile.ResolvePath(BookmarkStart.GetString("", 12)), string.Empty);
            if (persistence != BookmarkStart.GetString("", 12))
            {
                storage = new CompoundStorage(new Guid(classId));
                storage.GetRootStorage().AddStream(BookmarkStart.GetString("", 12), dataFile.ToMemoryStream());
            }
            else
            {
                storage = new CompoundStorage(dataFile.ToMemoryStream());
            }
            return shapeObject;
        }
        if (persistence == BookmarkStart.GetString("", 12))
        {
            return shapeObject;
        }
        // Any persistence value not matched above throws InvalidOperationException.
        throw new InvalidOperationException(BookmarkStart.GetString("", 12));
    }

    /// <summary>
    /// Unlike ImportOleShape, this tolerates an unknown shape id by creating a new inline OLE
    /// control shape, so it returns a non-null shape.
    /// </summary>
    internal static ShapeObject ImportEmbeddedShape(DocumentContext context)
    {
        string dataId = "";
        string objectType = "";
        string shapeId = "";
        string width = "";
        string height = "";
        string classId = "";
        DocumentReader reader = context.GetReader();
        CompoundStorage storage = null;
        byte[] data = null;
        ShapeObject shapeObject = null;
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetValue();
            string name = reader.GetLocalName();
            if (name == null) continue;
            // The lookup table is built on the first attribute seen and reused for every later
            // call; its capacity of 10 matches the ten entries added.
            if (LookupTables.EmbeddedShapeAttributes == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                dictionary.Add(BookmarkStart.GetString("", 17), 0);
                dictionary.Add(BookmarkStart.GetString("", 17), 1);
                dictionary.Add(BookmarkStart.GetString("", 17), 2);
                dictionary.Add(BookmarkStart.GetString("", 17), 3);
                dictionary.Add(BookmarkStart.GetString("", 17), 4);
                dictionary.Add(BookmarkStart.GetString("", 17), 5);
                dictionary.Add(BookmarkStart.GetString("", 17), 6);
                dictionary.Add(BookmarkStart.GetString("", 17), 7);
                dictionary.Add(BookmarkStart.GetString("", 17), 8);
                dictionary.Add(BookmarkStart.GetString("", 17), 9);
                LookupTables.EmbeddedShapeAttributes = dictionary;
            }
            // Names missing from the table are skipped. Indices 1, 5, 8 and 9 are matched but have
            // no case, so those attributes are read and dropped.
            if (!LookupTables.EmbeddedShapeAttributes.TryGetValue(name, out int index)) continue;
            switch (index)
            {
                case 0:
                    dataId = value;
                    continue;
                case 2:
                    objectType = value;
                    continue;
                case 3:
                    classId = value;
                    continue;
                case 4:
                    shapeId = value;
                    continue;
                case 6:
                    width = value;
                    continue;
                case 7:
                    height = value;
                    continue;
            }
        }

        shapeObject = (ShapeObject)context.GetShape(shapeId);
        if (shapeObject == null)
        {
            shapeObject = new ShapeObject(context.GetDocument());
            shapeObject.SetShapeType(ShapeType.OleControl);
            shapeObject.TextWrappingStyle = TextWrappingStyle.Inline;
        }
        if (!string.IsNullOrEmpty(width))
        {
            // Width and height are parsed as doubles and passed through LengthConverter.ToPoints;
            // an empty or absent value leaves the shape's current size.
            shapeObject.SetWidth(LengthConverter.ToPoints(NumberParser.ParseDouble(width)));
        }
        if (!string.IsNullOrEmpty(height))
        {
            shapeObject.SetHeight(LengthConverter.ToPoints(NumberParser.ParseDouble(height)));
        }

        storage = null;
        // A data id with this prefix carries the object inline. The prefix is cut off and the rest
        // decoded as base64, where invalid text throws FormatException.
        if (dataId.StartsWith(BookmarkStart.GetString("", 17)))
        {
            dataId = dataId.Substring(BookmarkStart.GetString("", 17).Length);
            byte[] rawData = Convert.FromBase64String(dataId);
            if (classId.StartsWith(BookmarkStart.GetString("", 17)))
            {
                classId = classId.Substring(BookmarkStart.GetString("", 17).Length);
            }
            // An empty class id, after any prefix is stripped, gives Guid.Empty instead of
            // failing.
            Guid classGuid = !string.IsNullOrEmpty(classId) ? new Guid(classId) : Guid.Empty;
            storage = new CompoundStorage(new CompoundStorage2(classGuid));
            storage.GetRootStorage().AddStream(BookmarkStart.GetString("", 17), new MemoryStream(rawData));
        }
        else
        {
            // Otherwise the data id is treated as a reference resolved by ReadImageBytes. A null
            // result leaves storage null, so no records are written below.
            data = context.ReadImageBytes(dataId);
            if (data != null)
            {
                storage = new CompoundStorage(new MemoryStream(data));
            }
        }

        if (storage != null)
        {
            // Both records go into the root storage of whichever storage was built, and only when
            // one was built.
            PropertySetWriter.WriteRecord(storage.GetRootStorage(), new ObjectTypeProperty(objectType));
            PropertySetWriter.WriteRecord(storage.GetRootStorage(), new RecordHeader2(PropertySetFormat.Default, PropertySetVersion.Version4, RecordAlignment.Dword));
        }
        return shapeObject;
    }

    /// <summary>
    /// Applies link or embed settings to an existing shape's OleFormat. Boolean attributes that are
    /// absent keep their default of false.
    /// </summary>
    internal static void ApplyOleLinkProperties(DocumentContext context)
    {
        bool isLinked = false;
        string progId = null;
        string shapeId = null;
        string dataId = null;
        string sourcePath = "";
        bool autoUpdate = false;
        bool displayAsIcon = false;
        string linkId = null;
        DocumentReader reader = context.GetReader();
        while (reader.MoveToNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null) continue;
            if (LookupTables.OleLinkAttributes == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                dictionary.Add(BookmarkStart.GetString("", 3), 0);
                dictionary.Add(BookmarkStart.GetString("", 3), 1);
                dictionary.Add(BookmarkStart.GetString("", 3), 2);
                dictionary.Add(BookmarkStart.GetString("", 3), 3);
                dictionary.Add(BookmarkStart.GetString("", 3), 4);
                dictionary.Add(BookmarkStart.GetString("", 3), 5);
                dictionary.Add(BookmarkStart.GetString("", 3), 6);
                dictionary.Add(BookmarkStart.GetString("", 3), 7);
                LookupTables.OleLinkAttributes = dictionary;
            }
            if (!LookupTables.OleLinkAttributes.TryGetValue(name, out int index)) continue;
            switch (index)
            {
                case 0:
                    // Each boolean attribute is true only when IsSameValue matches the raw value
                    // against one fixed string; any other text gives false.
                    isLinked = Utilities.IsSameValue(reader.GetValue(), BookmarkStart.GetString("", 3));
                    continue;
                case 1:
                    progId = reader.GetValue();
                    continue;
                case 2:
                    shapeId = reader.GetValue();
                    continue;
                case 3:
                    displayAsIcon = Utilities.IsSameValue(reader.GetValue(), BookmarkStart.GetString("", 3));
                    continue;
                case 4:
                    dataId = reader.GetValue();
                    continue;
                case 5:
                    sourcePath = reader.GetValue();
                    continue;
                case 6:
                    autoUpdate = Utilities.IsSameValue(reader.GetValue(), BookmarkStart.GetString("", 3));
                    continue;
                case 7:
                    linkId = reader.GetValue();
                    continue;
            }
        }

        // When the shape id does not resolve, the method returns before touching the child
        // elements, leaving the reader on this element.
        ShapeObject shapeObject = (ShapeObject)context.GetShape(shapeId);
        if (shapeObject == null)
        {
            return;
        }
        shapeObject.SetShapeType(ShapeType.OleObject);
        DocOleObject oleObject = shapeObject.OleFormat;
        oleObject.AutoUpdate = autoUpdate;
        oleObject.DisplayAsIcon = displayAsIcon;
        if (progId != null)
        {
            oleObject.ObjectType = progId;
        }

        if (isLinked)
        {
            oleObject.SetLinkType(OleLinkType.Link);
            if (!string.IsNullOrEmpty(linkId))
            {
                // The link id resolves either as an image link or through the importer's context.
                // Only the second path also stores the result in LinkPath.
                if (context.IsLinkedImage(linkId))
                {
                    sourcePath = context.GetImageLink(linkId);
                }
                else
                {
                    // Here the context must be a DocumentPartImporter, since the as-cast yields
                    // null for any other type.
                    sourcePath = (context as DocumentPartImporter).GetContext().ResolveLinkPath(linkId);
                    oleObject.LinkPath = sourcePath;
                }
            }
            if (!string.IsNullOrEmpty(sourcePath))
            {
                // Splits at the first '!' only: "book.xlsx!Sheet1!R1C1" gives SourceFullName
                // "book.xlsx" and SourceItem "Sheet1!R1C1"; a path without '!' sets only
                // SourceFullName.
                string[] sourceParts = sourcePath.Split(new char[] { '!' }, 2);
                oleObject.SourceFullName = sourceParts[0];
                if (sourceParts.Length > 1)
                {
                    oleObject.SourceItem = sourceParts[1];
                }
            }
        }
        else
        {
            // Embedded data comes from the link id when present, else from the data id.
            string dataSource = !string.IsNullOrEmpty(linkId) ? linkId : dataId;
            context.ImportOleData(dataSource, oleObject);
        }

        // Children are scanned until ReadChildElement returns false. Only one child name is acted
        // on, setting IsLocked through ReadBoolean(true).
        while (reader.ReadChildElement(BookmarkStart.GetString("", 3)))
        {
            string name = reader.GetLocalName();
            if (name == null) continue;
            if (name == BookmarkStart.GetString("", 3))
            {
                oleObject.IsLocked = reader.ReadBoolean(true);
            }
        }
    }
}
