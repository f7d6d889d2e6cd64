/// <summary>
/// Wraps a DocumentWriter and a FlowDocumentConverter that writes into a MemoryStream, used either
/// as an instance in the order Initialize, then WriteDocument, then GetStream, or in one pass
/// through ExportToStream. Both paths switch the options' convert and write modes on, create the
/// converter's writer, write the list in the options' format, convert the body and hand back the
/// stream rewound to its start.
/// </summary>
class DocumentExport
{
    private DocumentWriter writer;
    private FlowDocumentConverter converter;

    internal FlowDocumentConverter Exporter()
    {
        return converter;
    }

    public void Initialize(ExportOptions A_0)
    {
        writer = new DocumentWriter();
        A_0.Options().SetConvertMode(true);
        A_0.Options().SetWriteMode(true);
        converter = new FlowDocumentConverter(A_0, new System.IO.MemoryStream());
        converter.CreateWriter();
    }

    public void WriteDocument(System.Collections.ArrayList A_0)
    {
        writer.Write(A_0, (DocumentWriterBase)converter, converter.Document().Options().Format);
    }
    /// <summary>
    /// Runs the body conversion before returning, so WriteDocument must come first; the seek leaves
    /// a non-empty stream readable from position zero.
    /// </summary>
    public System.IO.Stream GetStream()
    {
        converter.ConvertBody();
        if (converter.OutputStream().Length > 0)
        {
            converter.OutputStream().Seek(0, System.IO.SeekOrigin.Begin);
        }
        return converter.OutputStream();
    }

    public static System.IO.Stream ExportToStream(System.Collections.ArrayList A_0, ExportOptions A_1)
    {
        DocumentWriter documentWriter = new DocumentWriter();
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        FlowDocumentConverter documentConverter = new FlowDocumentConverter(A_1, stream);
        A_1.Options().SetConvertMode(true);
        A_1.Options().SetWriteMode(true);
        documentConverter.CreateWriter();
        documentWriter.Write(A_0, (DocumentWriterBase) documentConverter, A_1.Options().Format);
        documentConverter.ConvertBody();
        if (stream.Length > 0)
        {
            stream.Seek(0, System.IO.SeekOrigin.Begin);
        }
        return stream;
    }
}
