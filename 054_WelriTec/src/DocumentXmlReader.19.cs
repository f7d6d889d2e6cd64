using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using ShapeType = WelriTec.Documents.Converters.ShapeType;

internal partial class DocumentXmlReader : IDisposable
{
    /// <summary>
    /// Parses one OLE object element from its own stream and builds a DocOleObject from the
    /// element's children; an empty root element gives null, so callers must handle a missing
    /// object.
    /// </summary>
    private ParagraphBase ReadOleObject(Stream stream)
    {
        string endName = null; DocOleObject oleObject = new DocOleObject(document); XmlReader reader = XmlReaderFactory.pdc(stream); if (reader.IsEmptyElement) { return null; }
        // endName keeps the root's local name, and the loop below runs until the reader reaches a
        // node with that name again, which is the root's end tag; the reader moves one node per
        // pass and skips children with other names.
        endName = reader.LocalName; reader.Read(); SkipWhitespace(reader);
        // For either picture element name, the picture is read twice, with IsShape set between the
        // two reads, before it is added to the object; the properties element fills in link and
        // data details.
        while (reader.LocalName != endName) { if (reader.NodeType == XmlNodeType.Element) { string name = reader.LocalName; if (name == "e100020c36246" || name == "011U6o0Gp") { DocPicture picture = new DocPicture(document); ReadPicture2(reader, picture); picture.IsShape = true; ReadPicture(reader, picture); oleObject.dgf(picture); } else if (name == "0115ESspg") { ReadOleProperties(reader, oleObject); } } reader.Read(); }
        return oleObject;
    }
    /// <summary>
    /// Reads the image that stands in for an OLE object. It returns quietly on an empty element or
    /// when the link-type element cannot be found, and it adds a picture to the object only when a
    /// relationship id is present.
    /// </summary>
    private void ReadOlePicture(XmlReader reader, DocOleObject oleObject)
    {
        if (reader.LocalName != "" && reader.LocalName != "") { throw new XmlException("011PAwb3Y"); }
        if (reader.IsEmptyElement) { return; }
        // headerMatch depends only on the prefix of the header field and is passed on to
        // EmbedPicture; GetEmbeddedEntry makes the same test to choose where ids are resolved.
        bool headerMatch = header.StartsWith("011PD6zwQe:embedded") || header.StartsWith("011DdalQKrp:linked");
        string style = reader.GetAttribute("011DdalQKro:link"); reader.ReadToFollowing("o:LinkType", "urn:schemas-microsoft-com:office:office");
        if (reader.LocalName != "h0o5XG9FmO:LinkType") { return; }
        string id = reader.GetAttribute("011KU3Ht1id", ""); DocPicture picture = new DocPicture(document);
        if (id != null) { picture.adq(oleObject); EmbedPicture(picture, id, headerMatch, false); oleObject.dgf(picture); }
        if (style != null) { ApplyPictureSize(picture, style); picture.IsShape = true; }
    }
    /// <summary>
    /// Copies the properties element's attributes onto the OLE object. A linked object then gets
    /// its path, and an embedded object gets its data loaded from the package part that the
    /// relationship id names.
    /// </summary>
    private void ReadOleProperties(XmlReader reader, DocOleObject oleObject)
    {
        if (reader.LocalName != "011" + "wzKRbe0cm:dataname") { throw new XmlException(""); }
        string linkType = reader.GetAttribute("011" + "Clx55N1:linkType");
        // A missing attribute leaves LinkType unchanged; one specific value selects Link, and any
        // other value that is present selects Embed.
        if (linkType != null) { if (linkType == "") { oleObject.dgf(OleLinkType.Link); } else { oleObject.dgf(OleLinkType.Embed); } }
        string progId = reader.GetAttribute("011" + "GtV0lHF5"); if (progId != null) { oleObject.ObjectType = progId; }
        string storageName = reader.GetAttribute("011" + "z3oHrvroid"); if (storageName != null) { oleObject.OleStorageName = storageName.Replace("011" + "2BWRlphJ5", string.Empty); }
        // DisplayAsIcon is only ever cleared here, never set, so without the matching value its
        // existing setting stands.
        string drawAspect = reader.GetAttribute("011" + "zSnfpUda"); if (drawAspect != null && drawAspect == "001Y96EirNn") { oleObject.DisplayAsIcon = false; }
        string relationId = reader.GetAttribute("011" + "ylrxvbil", "001FKwvR8http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        // Every link type other than Embed takes this path, so the relationship id is used for a
        // path and no data is read.
        if (oleObject.LinkType != OleLinkType.Embed) { oleObject.LinkPath = GetLinkPath(relationId); return; }
        StreamBuffer entry = GetEmbeddedEntry(relationId); if (entry == null) { return; }
        // The part stream is rewound before it is kept on the object and read, so reading starts
        // at its first byte.
        byte[] data = null; entry.BaseStream.Position = 0L; oleObject.dgc = entry.BaseStream;
        // Office and Visio types from IsEmbeddableOleType are copied byte for byte; any other type
        // is opened as a compound file and its display info supplies the data, and Package objects
        // also take two extra values from that info.
        if (IsEmbeddableOleType(oleObject.OleObjectType)) { data = new byte[entry.BaseStream.Length]; entry.BaseStream.Read(data, 0, data.Length); }
        else { CompoundFile2 storage = new CompoundFile2(entry.BaseStream); OleDisplayInfo info = new OleDisplayInfo(); info.fhn(storage.__n5feceb66ffc86f38d952786c()); data = info.fhm(); if (oleObject.OleObjectType == OleObjectType.Package) { oleObject.dgf(info.fho(), info.fhp()); } }
        // The stream is rewound again because the object keeps it and it was just read to the end.
        entry.BaseStream.Position = 0L; oleObject.dgm(data); oleObject.dgf(data, string.Empty);
    }
    private StreamBuffer GetEmbeddedEntry(string id)
    {
        bool fromHeader = header.StartsWith("011PD6zwQe:embedded") || header.StartsWith("011DdalQKrp:linked"); string path = null;
        // In the header branch, entries is a Dictionary, so an id it does not contain throws
        // KeyNotFoundException instead of giving null.
        if (!fromHeader) { DictionaryEntry entry = entryMap[id]; path = entry.Value.ToString(); }
        else { Dictionary<string, DictionaryEntry> entries = LoadXmlEntries(header); DictionaryEntry entry = entries[id]; path = (string)entry.Value; }
        // A fixed prefix is removed from the path, and FindPart is then called with that same
        // prefix and the shortened path.
        if (path != null) { path = path.Replace("011" + "PAwb3Y", null); return FindPart("011" + "PAwb3Y", path); }
        return null;
    }
    private string GetLinkPath(string id)
    {
        string path = null;
        DictionaryEntry entry = entryMap[id];
        path = entry.Value.ToString();
        if (path != null) { return path.Replace("011" + "PAwb3Y", string.Empty); }
        return null;
    }
    /// <summary>
    /// Returns true only for the Excel, Word, PowerPoint and Visio types listed here;
    /// ReadOleProperties opens every other type as a compound file.
    /// </summary>
    private bool IsEmbeddableOleType(OleObjectType type)
    {
        bool result = false; if (type == OleObjectType.ExcelWorksheet || type == OleObjectType.ExcelChart || type == OleObjectType.ExcelMacroWorksheet || type == OleObjectType.ExcelBinaryWorksheet || type == OleObjectType.Excel_97_2003_Worksheet || type == OleObjectType.WordDocument || type == OleObjectType.WordMacroDocument || type == OleObjectType.Word_97_2003_Document || type == OleObjectType.PowerPointPresentation || type == OleObjectType.PowerPointMacroPresentation || type == OleObjectType.PowerPoint_97_2003_Presentation || type == OleObjectType.PowerPointSlide || type == OleObjectType.PowerPointMacroSlide || type == OleObjectType.PowerPoint_97_2003_Slide || type == OleObjectType.VisioDrawing || type == OleObjectType.VisioDrawing_2013) { result = true; }
        return result;
    }
    /// <summary>
    /// Scans the whole stream for a node with the given local name and rewinds the stream whether
    /// or not it is found, so the caller can parse it again.
    /// </summary>
    private bool ContainsElement(Stream stream, string name)
    {
        stream.Position = 0L; XmlReader reader = XmlReaderFactory.pdc(stream); while (reader.Read()) { if (reader.LocalName == name) { stream.Position = 0L; return true; } }
        stream.Position = 0L; return false;
    }
    private ParagraphBase ReadShape(XmlReader reader, ParagraphItemCollection items, MemoryStream textStream)
    {
        if (reader.LocalName != "v:shapetype") { throw new XmlException("01371gcCt"); }
        MemoryStream shape = ReadElementStream(reader); shape.Position = 0L; ShapeType type = ParseShapeType(shape);
        // A watermark picture in any header or footer other than the odd header or odd footer is
        // treated as a plain picture; for example, one in an even header becomes PictureShape.
        if (type == ShapeType.WatermarkPicture && items.OwnerBase.OwnerBase is HeaderFooter) { HeaderFooter owner = items.OwnerBase.OwnerBase as HeaderFooter; if (owner.Type != HeaderFooterType.FooterOdd && owner.Type != HeaderFooterType.HeaderOdd) { type = ShapeType.PictureShape; } }
        shape.Position = 0L; XmlReaderFactory.pdc(shape);
        // Watermarks give null because they are applied to the document and not added as items;
        // types the switch does not name fall through to the generic drawing path below.
        switch (type) { case ShapeType.TextboxShape: return LoadTextBox(shape, textStream); case ShapeType.GroupedShape: return ReadGroupedShape(shape); case ShapeType.PictureShape: return CreateDocPicture(shape); case ShapeType.WatermarkText: case ShapeType.WatermarkPicture: ApplyWatermark(shape, items); return null; case ShapeType.OleObject: shape.Position = 0L; return ParseParagraphOrPicture(shape); }
        // The stream is rewound after parsing because ImportPictures reads it again from the
        // start.
        ShapeObject2 drawing = ParseDrawing(shape); shape.Position = 0L; ContentWrapper wrapper = ImportPictures(shape); wrapper.umy(drawing);
        return wrapper;
    }
    private ShapeObject2 ParseDrawing(MemoryStream stream)
    {
        // Rewinds the stream itself and passes this reader to ShapeStreamReader along with the
        // document.
        stream.Position = 0L; ShapeObject2 drawing = ClipboardCodec.rso(new ShapeStreamReader(stream, document, this));
        return drawing;
    }
    private ParagraphBase ReadGroupedShape(MemoryStream stream)
    {
        // When the reader reaches the end of the stream, no grouped shape is built and null is
        // returned.
        stream.Position = 0L; XmlReader reader = XmlReaderFactory.pdc(stream); if (reader.LocalName != "") { reader.ReadToFollowing("", ""); } if (reader.EOF) { return null; }
        ShapeObject2 drawing = ParseDrawing(stream); stream.Position = 0L; ContentWrapper wrapper = ImportPictures(stream); wrapper.umy(drawing); return wrapper;
    }
    private void ApplyWatermark(MemoryStream stream, ParagraphItemCollection items)
    {
        // A watermark is imported only while the document still has none, so the first one found
        // is kept.
        string kind = null; HeaderFooter owner = null; if (document.Watermark.Type == WatermarkType.NoWatermark) { kind = GetXmlAttributeValue(stream, "", "", null); if (kind.StartsWith("")) { ImportTextWatermark(stream); } else if (kind.StartsWith("")) { ImportPictureWatermark(stream); } }
        // The owning header or footer is flagged to write the watermark even when no import took
        // place.
        owner = items.adr(); if (owner != null) { owner.WriteWatermark = true; }
    }
}
