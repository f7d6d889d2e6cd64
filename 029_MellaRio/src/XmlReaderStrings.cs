// Written from its callers: the names the legacy drawing and comments readers of
// WorksheetXmlReader.ReadShapeRelation compare with: the comments part (ECMA-376 Part 1, 18.7: authors/author, commentList/comment),
// the VML shape attributes (id, type, o:spt; ECMA-376 Part 4, 19.1) and the r:id of a shape's relation. Reader and Id
// are the argument names of the readers' checks; DefaultShapeId is the key of a shape written without an id.
internal static class XmlReaderStrings
{
    public const string XmlReaderCannotBeNull = "reader";
    public const string Id = "id";
    public const string XmlCorrupted = "The xml part is corrupted.";

    public const string ShareStringList = "authors";
    public const string ShareStringItem = "author";
    public const string CommentList = "commentList";
    public const string Comment = "comment";

    public const string MiscRelationAttrId = "id";
    public const string MiscRelationAttrName = WorksheetXmlWriter5.OfficeDocumentRelation;

    public const string ID = "id";
    public const string ShapeType = "type";
    public const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";
    public const string ShapeTypeIdLocalName = "spt";
    public const string ShapeTypeId = "o:spt";
    public const string DefaultShapeId = "";
}
