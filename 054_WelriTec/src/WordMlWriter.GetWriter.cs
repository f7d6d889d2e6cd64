// Written from its callers: the docx package writer writes a VML shape by running the WordML writer over it
// into its own part (DocxPackageWriter.GetPictureContainer ExportShape; twins DocumentExporter.37 WriteShape, DocumentFieldWriter.35
// ExportShape, DocxPackageWriter.34 WriteShape): it points the WordML writer's XML writer at the part's writer before the
// visit and flushes it after. This is the accessor of that writer (IDocumentPart.Owner in the interface's plain rendering).
internal partial class WordMlWriter
{
    /// <summary>
    /// The writer of the WordML markup (its XML writer can be replaced with SetWriter).
    /// </summary>
    internal Utf8RtfWriter GetWriter()
    {
        return writer;
    }
}
