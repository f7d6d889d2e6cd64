/*
 * Reads OLE shape markup from the current element of an IDocumentHost and applies it to document
 * shapes. Each of the three static methods first loops over the element's attributes through the
 * host's AttributeReader, keeping the values it needs, and then looks up the target shape by id
 * with host.FindShape. ImportOleControlShape builds OLE storage from a resource that the control
 * file refers to. ImportOleObjectShape builds storage from embedded base64 data or a binary part,
 * and may create a new inline shape. ApplyOleLinkProperties fills the shape's OleFormat for linked
 * or embedded data. Both attribute-name tables are built on first use and kept in LookupTables for
 * later calls.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using LanvoDex.Widget;

using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Reporting;
using WelriTec.Collections;
using WelriTec.Interface;

using WelriTec;

internal class OleShapeImporter
{
    private const string UnsupportedElementMessage = "Import of element '{0}' is not supported.";

    /// <summary>
    /// Private, so the class is used only through its static methods.
    /// </summary>
    private OleShapeImporter()
    {
    }

    /// <summary>
    /// Requires FindShape to return a ShapeObject for the id read from the attributes, because the
    /// result is used without a null check. Throws InvalidOperationException when the control
    /// resource has no type or names a type outside those it accepts.
    /// </summary>
    internal static WelriTec.Fields.ShapeObject ImportOleControlShape(IDocumentHost host)
    {
        WelriTec.Fields.ShapeObject shapeObject;
        string attributeName;
        string value;
        string text;
        string text2;
        OleStorage storage;
        AttributeReader reader;
        AttributeReader controlReader;
        ResourceFile controlFile;
        string controlType;
        string classId;
        ResourceFile dataFile;

        storage = null;
        text = "";
        text2 = "";
        reader = host.GetDocumentState();

        // A later occurrence of a name overwrites an earlier one; attributes without a local name
        // are skipped.
        while (reader.ReadNextAttribute())
        {
            value = reader.GetValue();
            attributeName = reader.GetLocalName();
            if (attributeName == null)
            {
                continue;
            }
            // text2 feeds ResolveTarget for the control resource, and text supplies the shape id.
            if (attributeName == WelriTec.BookmarkStart.DecodeString("", 5))
            {
                text2 = value;
            }
            else if (attributeName == WelriTec.BookmarkStart.DecodeString("", 5))
            {
                text = value;
            }
        }

        shapeObject = (WelriTec.Fields.ShapeObject)host.FindShape(text);
        shapeObject.SetShapeType(WelriTec.Documents.ShapeType.OleControl);
        // The control resource is located through the host and parsed with a fresh
        // AttributeReader. GetAttribute returns null for an absent attribute, which the null check
        // below relies on.
        controlFile = new ResourceFile(host.ResolveTarget(text2), string.Empty);
        controlReader = new AttributeReader(controlFile.Content());
        controlType = controlReader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", 5), null);
        classId = controlReader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", 5), null);
        if (controlType == null)
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", 5));
        }

        // The types in this test load a data resource that the control file references by name.
        if (controlType == WelriTec.BookmarkStart.DecodeString("", 5)
            || controlType == WelriTec.BookmarkStart.DecodeString("", 5)
            || controlType == WelriTec.BookmarkStart.DecodeString("", 5))
        {
            dataFile = new ResourceFile(controlFile.ResolveReference(WelriTec.BookmarkStart.DecodeString("", 5)), string.Empty);
            // For the type tested here, the data is used directly as the whole storage content.
            // For the other types, a new storage is created for classId and the data is added as a
            // single stream; new Guid throws if classId is null or malformed.
            if (controlType == WelriTec.BookmarkStart.DecodeString("", 5))
            {
                storage = new OleStorage(dataFile.CopyContent());
            }
            else
            {
                storage = new OleStorage(new Guid(classId));
                storage.RootStorage().AddStream(WelriTec.BookmarkStart.DecodeString("", 5), dataFile.CopyContent());
            }
        }
        else if (controlType != WelriTec.BookmarkStart.DecodeString("", 5))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.DecodeString("", 5));
        }

        return shapeObject;
    }

    /// <summary>
    /// Finds the shape named by the id attribute, or creates an inline OLE control shape when none
    /// exists, then sets its title and alternative text and builds OLE storage. The shape is
    /// returned whether or not storage could be built.
    /// </summary>
    internal static WelriTec.Fields.ShapeObject ImportOleObjectShape(IDocumentHost host)
    {
        WelriTec.Fields.ShapeObject objShape;
        string text;
        string text2;
        string text3;
        string shapeId;
        string text4;
        string text5;
        string value;
        string attributeName;
        byte[] rawData;
        byte[] partData;
        AttributeReader reader;
        int attributeIndex;
        OleStorage storage;
        Guid guid;
        Dictionary<string, int> steps;

        // Empty defaults let the StartsWith and IsNullOrEmpty checks below run when an attribute
        // is missing.
        text = "";
        text2 = "";
        shapeId = "";
        text4 = "";
        text5 = "";
        text3 = "";
        reader = host.GetDocumentState();

        while (reader.ReadNextAttribute())
        {
            value = reader.GetValue();
            attributeName = reader.GetLocalName();
            if (attributeName == null)
            {
                continue;
            }
            // Built once, on the first named attribute of the first call, and reused afterwards;
            // Add throws if two names coincide. Names mapped to 1, 5, 8 and 9 match the table but
            // have no case in the switch, so they are consumed without effect.
            if (LookupTables.OleObjectAttributes == null)
            {
                steps = new Dictionary<string, int>(10);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 0);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 1);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 2);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 3);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 4);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 5);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 6);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 7);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 8);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 4), 9);
                LookupTables.OleObjectAttributes = steps;
            }
            // Names outside the table are skipped.
            if (!LookupTables.OleObjectAttributes.TryGetValue(attributeName, out attributeIndex))
            {
                continue;
            }
            switch (attributeIndex)
            {
                case 0:
                    text = value;
                    break;

                case 2:
                    text2 = value;
                    break;

                case 3:
                    text3 = value;
                    break;

                case 4:
                    shapeId = value;
                    break;

                case 6:
                    text4 = value;
                    break;

                case 7:
                    text5 = value;
                    break;
            }
        }

        objShape = (WelriTec.Fields.ShapeObject)host.FindShape(shapeId);
        // A missing id does not fail; a new inline shape is created from host.GetDocument()
        // instead.
        if (objShape == null)
        {
            objShape = new WelriTec.Fields.ShapeObject(host.GetDocument());
            objShape.SetShapeType(WelriTec.Documents.ShapeType.OleControl);
            objShape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
        }
        if (!string.IsNullOrEmpty(text4))
        {
            // Each text is unescaped before decoding. Empty or absent values leave the shape's
            // existing text untouched.
            objShape.SetTitleText(TextDecoder.Decode(ValueConverter.Unescape(text4)));
        }
        if (!string.IsNullOrEmpty(text5))
        {
            objShape.SetAlternativeText(TextDecoder.Decode(ValueConverter.Unescape(text5)));
        }

        storage = null;
        // A value carrying the prefix holds the object data inline, as base64 after the prefix;
        // FromBase64String throws FormatException on invalid data.
        if (text.StartsWith(WelriTec.BookmarkStart.DecodeString("", 4)))
        {
            text = text.Substring(WelriTec.BookmarkStart.DecodeString("", 4).Length);
            rawData = Convert.FromBase64String(text);
            // The class id may carry its own prefix, which is stripped. An empty class id, such as
            // when the attribute is absent, yields Guid.Empty.
            if (text3.StartsWith(WelriTec.BookmarkStart.DecodeString("", 4)))
            {
                text3 = text3.Substring(WelriTec.BookmarkStart.DecodeString("", 4).Length);
            }
            guid = string.IsNullOrEmpty(text3) ? Guid.Empty : new Guid(text3);
            storage = new OleStorage(new ClassIdentifier(guid));
            storage.RootStorage().AddStream(WelriTec.BookmarkStart.DecodeString("", 4), new MemoryStream(rawData));
        }
        else
        {
            // Without the prefix, the value names a binary part. A null result leaves storage
            // null, which skips the steps below.
            partData = host.ReadBinaryPart(text);
            if (partData != null)
            {
                storage = new OleStorage(new MemoryStream(partData));
            }
        }

        if (storage != null)
        {
            // The name comes from text2, and the access settings are fixed.
            PropertyApplier.Apply(storage.RootStorage(), new NameOperation(text2));
            PropertyApplier.Apply(storage.RootStorage(), new AccessOperation(Options2.ReadWrite, Scope2.Document, PaintStage.Content));
        }
        return objShape;
    }

    /// <summary>
    /// Applies link or embedding settings to an existing shape found by id. When no shape matches,
    /// it returns without changing anything or reading child elements.
    /// </summary>
    internal static void ApplyOleLinkProperties(IDocumentHost host)
    {
        WelriTec.Fields.ShapeObject objShape;
        WelriTec.Fields.DocOleObject docOleObject;
        string[] array;
        string name;
        string text;
        int attributeIndex;
        string fullName;
        bool autoUpdate;
        string objectID;
        string dataValue;
        bool displayAsIcon;
        bool isLink;
        string attributeName;
        string elementName;
        AttributeReader reader;
        Dictionary<string, int> steps;

        // These defaults give false flags and an empty full name when the attributes are absent,
        // so only attributes that are present change the OLE format.
        isLink = false;
        name = null;
        text = null;
        dataValue = null;
        fullName = "";
        autoUpdate = false;
        displayAsIcon = false;
        objectID = null;
        reader = host.GetDocumentState();

        while (reader.ReadNextAttribute())
        {
            attributeName = reader.GetLocalName();
            if (attributeName == null)
            {
                continue;
            }
            // Follows the same lazy pattern as the object table, with eight names mapped to 0
            // through 7, each handled by a case below.
            if (LookupTables.OleLinkAttributes == null)
            {
                steps = new Dictionary<string, int>(8);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 0);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 1);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 2);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 3);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 4);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 5);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 6);
                steps.Add(WelriTec.BookmarkStart.DecodeString("", 2), 7);
                LookupTables.OleLinkAttributes = steps;
            }
            if (!LookupTables.OleLinkAttributes.TryGetValue(attributeName, out attributeIndex))
            {
                continue;
            }
            switch (attributeIndex)
            {
                case 0:
                    // Cases 0, 3 and 6 become true only when the value matches the text compared
                    // by SupportUtils.IsEqualText; any other value gives false.
                    isLink = SupportUtils.IsEqualText(reader.GetValue(), WelriTec.BookmarkStart.DecodeString("", 2));
                    break;

                case 1:
                    name = reader.GetValue();
                    break;

                case 2:
                    text = reader.GetValue();
                    break;

                case 3:
                    displayAsIcon = SupportUtils.IsEqualText(reader.GetValue(), WelriTec.BookmarkStart.DecodeString("", 2));
                    break;

                case 4:
                    dataValue = reader.GetValue();
                    break;

                case 5:
                    fullName = reader.GetValue();
                    break;

                case 6:
                    autoUpdate = SupportUtils.IsEqualText(reader.GetValue(), WelriTec.BookmarkStart.DecodeString("", 2));
                    break;

                case 7:
                    objectID = reader.GetValue();
                    break;
            }
        }

        objShape = (WelriTec.Fields.ShapeObject)host.FindShape(text);
        if (objShape == null)
        {
            return;
        }

        objShape.SetShapeType(WelriTec.Documents.ShapeType.OleObject);
        docOleObject = objShape.OleFormat;
        // Both flags are always assigned, so absent attributes reset them to false. ObjectType
        // changes only when a name was read.
        docOleObject.AutoUpdate = autoUpdate;
        docOleObject.DisplayAsIcon = displayAsIcon;
        if (name != null)
        {
            docOleObject.ObjectType = name;
        }

        if (isLink)
        {
            docOleObject.SetLinkType(WelriTec.Documents.OleLinkType.Link);
            // An objectID that is not a host relationship is resolved as a path through the host's
            // context and also stored as LinkPath; this requires host to be a ShapeImporter. A
            // relationship id is resolved to its target, and LinkPath is left as is.
            if (!string.IsNullOrEmpty(objectID))
            {
                if (!host.HasRelationship(objectID))
                {
                    fullName = (host as ShapeImporter).Context().ResolvePath(objectID);
                    docOleObject.LinkPath = fullName;
                }
                else
                {
                    fullName = host.ResolveTarget(objectID);
                }
            }
            if (!string.IsNullOrEmpty(fullName))
            {
                // Splits at the first '!' only. For example, "book.xlsx!Sheet1!R1C1" gives
                // SourceFullName "book.xlsx" and SourceItem "Sheet1!R1C1"; without a '!',
                // SourceItem is not set.
                array = fullName.Split(new char[1] { '!' }, 2);
                docOleObject.SourceFullName = array[0];
                if (array.Length > 1)
                {
                    docOleObject.SourceItem = array[1];
                }
            }
        }
        else
        {
            // Embedded data is looked up by objectID when present, and otherwise by the data
            // attribute; both may be null.
            string value = !string.IsNullOrEmpty(objectID) ? objectID : dataValue;
            host.AttachOleData(value, docOleObject);
        }

        // Child elements are read only after the attributes and shape setup. Among them, only the
        // one matching the compared name sets IsLocked; the others have no effect.
        while (reader.ReadChildElement(WelriTec.BookmarkStart.DecodeString("", 2)))
        {
            elementName = reader.GetLocalName();
            if (elementName == WelriTec.BookmarkStart.DecodeString("", 2))
            {
                docOleObject.IsLocked = reader.ReadBoolean(true);
            }
        }
    }
}
