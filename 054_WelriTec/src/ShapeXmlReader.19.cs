/*
 * Turns shape and OLE-object XML fragments into paragraph items for `document`. ReadShapeContent
 * copies the current shape node into a memory stream, classifies it with DetectShapeType, then
 * hands it to a text-box, group, picture, watermark or OLE reader, or builds a generic drawn shape
 * through ConvertToShapeDocument and CreateShapeItem. ReadOleParagraph walks an OLE wrapper's
 * children, collecting pictures and passing the object element to ReadOleObjectProperties. That
 * method resolves a link path or an embedded package through RelationshipMap or through package
 * entries, chosen by the prefix of ClipboardText. The same memory stream is parsed more than once,
 * so each pass first rewinds it to position 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Collections;

internal partial class ShapeXmlReader : IDisposable {
    /// <summary>
    /// Builds a DocOleObject from a wrapper element and its children, returning null when the
    /// wrapper is empty; the object created before that check is then dropped.
    /// </summary>
    private WelriTec.Fields.ParagraphBase ReadOleParagraph(Stream stream) {
        
        WelriTec.Fields.DocOleObject docOleObj = default(WelriTec.Fields.DocOleObject);
        
        XmlReader reader = default(XmlReader);
        
        WelriTec.Fields.DocPicture picture_1 = default(WelriTec.Fields.DocPicture);
        
        docOleObj = new WelriTec.Fields.DocOleObject(document);
        
        reader = TextFormatHelpers.OpenXmlReader(stream);
        
        if (reader.IsEmptyElement) {
            return null;
        }
        
        // The loop below ends at the first node with this local name, normally the wrapper's own
        // end tag.
        string parentName = reader.LocalName;
        
        reader.Read();
        
        SkipWhitespace(reader);
        
        while (reader.LocalName != parentName) {
            // Text, whitespace and end tags of children are stepped over one node at a time.
            if (reader.NodeType != XmlNodeType.Element) {
                reader.Read();
                
                continue;
            }
            
            string elementName = reader.LocalName;
            
            // Either picture element name yields a new picture flagged as a shape, filled first
            // from attributes and then by ReadPicture2, and handed to the OLE object through dgp.
            if (elementName == Spire.CompoundFile.Doc.ClipboardData.b("", 0) || elementName == Spire.CompoundFile.Doc.ClipboardData.b("", 0)) {
                picture_1 = new WelriTec.Fields.DocPicture(document);
                
                ReadPictureAttributes(reader, picture_1);
                
                picture_1.IsShape = true;
                
                ReadPicture2(reader, picture_1);
                
                docOleObj.dgp(picture_1);
            }
            
            else if (elementName == Spire.CompoundFile.Doc.ClipboardData.b("", 0)) {
                ReadOleObjectProperties(reader, docOleObj);
            }
            
            // Each handler leaves the reader where it stopped, so this advances exactly one node
            // before the next test.
            reader.Read();
        }
        
        return docOleObj;
    }

    /// <summary>
    /// Reads a style attribute from the picture element, then searches forward for a namespaced
    /// child holding an image id, loads that image into a new picture and attaches it; a wrong
    /// element name throws XmlException.
    /// </summary>
    private void ReadPictureAttributes(XmlReader reader, WelriTec.Fields.DocOleObject docOleObj) {
        
        string style = default(string), imageId = default(string);
        
        WelriTec.Fields.DocPicture picture_1 = default(WelriTec.Fields.DocPicture);
        
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 16) && reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 16)) {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        }
        
        if (reader.IsEmptyElement) {
            return;
        }
        
        // The ClipboardText prefix decides whether LoadPicture treats the image as linked rather
        // than embedded.
        bool linked = ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 16)) || ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        
        style = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        
        // ReadToFollowing searches forward through the document, not only inside this element.
        reader.ReadToFollowing(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        
        // When no match exists, ReadToFollowing leaves the reader at end of file with a different
        // local name, so nothing is attached.
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 16)) {
            return;
        }
        
        imageId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
        
        picture_1 = new WelriTec.Fields.DocPicture(document);
        
        // The picture is attached only when an image id was found, while a style is still applied
        // to it either way.
        if (imageId != null) {
            picture_1.ada(docOleObj);
            
            LoadPicture(picture_1, imageId, linked, false);
            
            docOleObj.dgp(picture_1);
        }
        
        if (style != null) {
            ApplyPictureSize(picture_1, style);
            
            picture_1.IsShape = true;
        }
    }

    /// <summary>
    /// Copies link type, object type, storage name and display aspect from the object element's
    /// attributes, then fills the object's data either from a link path or from an embedded
    /// package.
    /// </summary>
    private void ReadOleObjectProperties(XmlReader reader, WelriTec.Fields.DocOleObject docOleObj) {
        
        string linkType = default(string), progId_1 = default(string), shapeId = default(string), drawAspect = default(string), followString = default(string);
        
        ContentPart stream_1 = default(ContentPart);
        
        byte[] buffer = default(byte[]);
        
        OleCompoundWriter olePackage = default(OleCompoundWriter);
        
        CompoundFile2 olePackage2003 = default(CompoundFile2);
        
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 12)) {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        }
        
        linkType = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        
        // An absent attribute leaves the current link type unchanged; any value other than the one
        // compared against means Embed.
        if (linkType != null) {
            if (linkType == Spire.CompoundFile.Doc.ClipboardData.b("", 12)) {
                docOleObj.dgp(WelriTec.Documents.OleLinkType.Link);
            }
            
            else {
                docOleObj.dgp(WelriTec.Documents.OleLinkType.Embed);
            }
        }
        
        progId_1 = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        
        if (progId_1 != null) {
            docOleObj.ObjectType = progId_1;
        }
        
        shapeId = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        
        if (shapeId != null) {
            docOleObj.OleStorageName = shapeId.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 12), string.Empty);
        }
        
        drawAspect = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        
        // Only one specific aspect value clears DisplayAsIcon; any other value leaves it as it is.
        if (drawAspect != null && drawAspect == Spire.CompoundFile.Doc.ClipboardData.b("", 12)) {
            docOleObj.DisplayAsIcon = false;
        }
        
        // The namespaced attribute holds the relationship key that is used below for both the link
        // and the embedded case.
        followString = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 12), Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        
        // Linked objects get only a resolved path; no package bytes are read for them.
        if (docOleObj.LinkType != WelriTec.Documents.OleLinkType.Embed) {
            docOleObj.LinkPath = ResolveLinkPath(followString);
            
            return;
        }
        
        stream_1 = ResolveEmbeddedPackage(followString);
        
        if (stream_1 == null) {
            return;
        }
        
        buffer = null;
        
        // Rewinding is required because the part's stream may already have been read; the later
        // rewind leaves the stream shared through dgm at its start for later readers.
        stream_1.lye().Position = 0;
        
        docOleObj.dgm = stream_1.lye();
        
        // Office document types keep their package bytes exactly as stored, while every other type
        // is parsed as a compound file and rewritten through OleCompoundWriter, whose output
        // becomes the buffer.
        if (IsOfficeDocumentType(docOleObj.OleObjectType)) {
            buffer = new byte[stream_1.lye().Length];
            stream_1.lye().Read(buffer, 0, buffer.Length);
        }
        
        else {
            olePackage2003 = new CompoundFile2(stream_1.lye());
            olePackage = new OleCompoundWriter();
            olePackage.fib(olePackage2003.__n5feceb66ffc86f38d952786c());
            buffer = olePackage.fia();
            
            // Package objects also receive the two values from fic and fid of the rewritten
            // package.
            if (docOleObj.OleObjectType == WelriTec.Documents.OleObjectType.Package) {
                docOleObj.dgp(olePackage.fic(), olePackage.fid());
            }
        }
        
        stream_1.lye().Position = 0;
        
        docOleObj.dgw(buffer);
        
        docOleObj.dgp(buffer, string.Empty);
    }

    /// <summary>
    /// Maps a relationship key to a package part: the ClipboardText prefix selects RelationshipMap
    /// or the entries loaded from ClipboardText, a substring is stripped from the target, and
    /// FindPackageStream looks up the result.
    /// </summary>
    private ContentPart ResolveEmbeddedPackage(string name) {
        
        string streamName = null;
        
        bool fromPackage = ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4)) || ClipboardText.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 4));
        
        if (!fromPackage) {
            DictionaryEntry value = RelationshipMap[name];
            
            streamName = value.Value.ToString();
        }
        
        else {
            // This is a Dictionary, so a key missing from the entries throws KeyNotFoundException
            // instead of returning null.
            Dictionary<string, DictionaryEntry> entries = LoadPackageEntries(ClipboardText);
            
            DictionaryEntry entry = entries[name];
            
            streamName = (string)entry.Value;
        }
        
        // A null target yields null, and the caller then leaves the object's data unset.
        if (streamName == null) {
            return null;
        }
        
        streamName = streamName.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 4), null);
        
        return FindPackageStream(Spire.CompoundFile.Doc.ClipboardData.b("", 4), streamName);
    }

    /// <summary>
    /// Looks up the relationship target for a link and strips a fixed substring from it before it
    /// is used as LinkPath.
    /// </summary>
    private string ResolveLinkPath(string name) {
        
        string followString = null;
        
        DictionaryEntry pair;
        
        pair = RelationshipMap[name];
        
        followString = pair.Value.ToString();
        
        if (followString != null) {
            followString = followString.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", 6), string.Empty);
        }
        
        return followString;
    }

    /// <summary>
    /// Returns true for 16 Word, PowerPoint, Excel and Visio types, whose embedded bytes
    /// ReadOleObjectProperties copies verbatim.
    /// </summary>
    private bool IsOfficeDocumentType(WelriTec.Documents.OleObjectType objType) {
        
        if (objType == WelriTec.Documents.OleObjectType.WordDocument || objType == WelriTec.Documents.OleObjectType.WordMacroDocument || objType == WelriTec.Documents.OleObjectType.Word_97_2003_Document || objType == WelriTec.Documents.OleObjectType.PowerPointPresentation || objType == WelriTec.Documents.OleObjectType.PowerPointMacroPresentation || objType == WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation || objType == WelriTec.Documents.OleObjectType.PowerPointSlide || objType == WelriTec.Documents.OleObjectType.PowerPointMacroSlide || objType == WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide || objType == WelriTec.Documents.OleObjectType.ExcelChart || objType == WelriTec.Documents.OleObjectType.ExcelWorksheet || objType == WelriTec.Documents.OleObjectType.ExcelMacroWorksheet || objType == WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet || objType == WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet || objType == WelriTec.Documents.OleObjectType.VisioDrawing || objType == WelriTec.Documents.OleObjectType.VisioDrawing_2013) {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Scans the whole stream from its start for any node with the given local name, end tags
    /// included, and rewinds it on both outcomes so the caller can parse it again.
    /// </summary>
    private bool HasXmlElement(Stream stream_1, string expectedName) {
        
        stream_1.Position = 0;
        
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream_1);
        
        
        while (reader.Read()) {
            if (reader.LocalName == expectedName) {
                stream_1.Position = 0;
                
                return true;
            }
        }
        
        stream_1.Position = 0;
        
        return false;
    }

    /// <summary>
    /// Reads one shape element and returns the paragraph item for it, or null for watermarks, which
    /// are applied to the header instead.
    /// </summary>
    private WelriTec.Fields.ParagraphBase ReadShapeContent(XmlReader xmlReader, ParagraphItemCollection paraCollection, MemoryStream stream) {
        
        MemoryStream shapeStream = default(MemoryStream);
        
        WelriTec.Documents.Converters.ShapeType shapeType = default(WelriTec.Documents.Converters.ShapeType), shapeType2 = default(WelriTec.Documents.Converters.ShapeType);
        
        ShapeObject2 drawing = default(ShapeObject2);
        
        XmlParagraphItem2 shape = default(XmlParagraphItem2);
        
        
        if (xmlReader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 18)) {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        }
        
        // The node is copied so it can be classified and then re-parsed by the chosen reader
        // without consuming the caller's reader.
        shapeStream = CopyNodeToStream(xmlReader);
        
        shapeStream.Position = 0;
        
        shapeType = DetectShapeType(shapeStream);
        
        // The type test also guards the cast. Only odd header and footer types keep a picture
        // watermark; for example, a HeaderEven owner turns it into an ordinary PictureShape.
        if (shapeType == WelriTec.Documents.Converters.ShapeType.WatermarkPicture && paraCollection.OwnerBase.OwnerBase is WelriTec.HeaderFooter) {
            WelriTec.Documents.HeaderFooterType headerFooterType = ((WelriTec.HeaderFooter)paraCollection.OwnerBase.OwnerBase).Type;
            
            if (headerFooterType != WelriTec.Documents.HeaderFooterType.FooterOdd && headerFooterType != WelriTec.Documents.HeaderFooterType.HeaderOdd) {
                shapeType = WelriTec.Documents.Converters.ShapeType.PictureShape;
            }
        }
        
        shapeStream.Position = 0;
        
        TextFormatHelpers.OpenXmlReader(shapeStream);
        shapeType2 = shapeType;
        switch (shapeType2) {
        case WelriTec.Documents.Converters.ShapeType.TextboxShape: {
            return ReadTextBox(shapeStream, stream);
        }
        case WelriTec.Documents.Converters.ShapeType.GroupedShape: {
            return ReadGroupedShapeParagraph(shapeStream);
        }
        case WelriTec.Documents.Converters.ShapeType.PictureShape: {
            return CreatePicture(shapeStream);
        }
        case WelriTec.Documents.Converters.ShapeType.WatermarkText:
        case WelriTec.Documents.Converters.ShapeType.WatermarkPicture: {
            ApplyWatermarkHeader(shapeStream, paraCollection);
            
            return null;
        }
        case WelriTec.Documents.Converters.ShapeType.OleObject: {
            shapeStream.Position = 0;
            return ReadParagraphOrPicture(shapeStream);
        }
        // Generic shapes are parsed twice, once to build the drawing and, after a rewind, once
        // more to build the item that carries it.
        default: {
            drawing = ConvertToShapeDocument(shapeStream);
            shapeStream.Position = 0;
            shape = CreateShapeItem(shapeStream);
            shape.Drawing(drawing);
            
            return shape;
        }
        }
    }

    /// <summary>
    /// Rewinds the stream and wraps it in a ShapeImporter that is given both the document and this
    /// reader, and ShapeFactory.rtd builds the drawing from it.
    /// </summary>
    private ShapeObject2 ConvertToShapeDocument(MemoryStream stream) {
        
        IShapeContext publisher = default(IShapeContext);
        
        ShapeObject2 drawing = default(ShapeObject2);
        
        
        stream.Position = 0;
        
        publisher = new ShapeImporter(stream, document, this);
        drawing = ShapeFactory.rtd(publisher);
        return drawing;
    }

    /// <summary>
    /// Finds the group element, searching forward when the reader does not start on it, then builds
    /// the drawing and shape item just as the generic shape case does.
    /// </summary>
    private WelriTec.Fields.ParagraphBase ReadGroupedShapeParagraph(MemoryStream stream) {
        
        XmlReader reader = default(XmlReader);
        
        ShapeObject2 drawing = default(ShapeObject2);
        
        XmlParagraphItem2 shape = default(XmlParagraphItem2);
        
        
        stream.Position = 0;
        
        reader = TextFormatHelpers.OpenXmlReader(stream);
        
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 19)) {
            reader.ReadToFollowing(Spire.CompoundFile.Doc.ClipboardData.b("", 19), Spire.CompoundFile.Doc.ClipboardData.b("", 19));
        }
        
        // Reaching end of file means no group element exists, so no item is produced.
        if (reader.EOF) {
            
            return null;
        }
        
        drawing = ConvertToShapeDocument(stream);
        stream.Position = 0;
        shape = CreateShapeItem(stream);
        shape.Drawing(drawing);
        
        return shape;
    }
}
