// Written from its caller (WorksheetXmlReader.ReadBounds, the picture reader): the picture's macro attribute and the
// relationships namespace its blip's embed attribute lives in, under the names that file gives them.
internal partial class WorksheetXmlReader
{
    private const string Macro = OfficePackageConstants.Macro_Attribute;
    private const string RelationNamespace = WorksheetXmlWriter5.OfficeDocumentRelation;
}
