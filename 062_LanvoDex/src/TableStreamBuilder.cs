/// <summary>
/// Renders element lists into a flow-layout document held in memory and returns the result as a
/// stream. Initialize must run first to create the renderer and writer. Write may then be called to
/// render elements, and GetStream finalizes and rewinds the document. SerializeToStream does the
/// same work in one call.
/// </summary>
internal class TableStreamBuilder {
    private PageRenderer renderer;
    private FlowDocumentWriter writer;

    public void Initialize(OptionsHolder options) {
        renderer = new PageRenderer();
        // The caller's options object is changed to flow layout with editable text.
        options.Options.FlowLayout = true;
        options.Options.EditableText = true;
        writer = new FlowDocumentWriter(options, new System.IO.MemoryStream());
        writer.CreateWriter();
    }

    public void Write(System.Collections.ArrayList elements) {
        // Each call opens a group on the writer and renders with that group's render mode.
        renderer.RenderElements(elements, writer, writer.BeginGroup().Options.RenderMode);
    }

    public System.IO.Stream GetStream() {
        // The document is written before the stream is fetched, and a non-empty stream is rewound
        // so callers read from the start.
        writer.WriteDocument();
        if (writer.Save().Length > 0L) {
            writer.Save().Seek(0L, System.IO.SeekOrigin.Begin);
        }
        return writer.Save();
    }

    /// <summary>
    /// Uses a new writer over a fresh MemoryStream, changes the options as Initialize does, then
    /// renders, finalizes and rewinds as GetStream does.
    /// </summary>
    public static System.IO.Stream SerializeToStream(System.Collections.ArrayList elements, OptionsHolder options) {
        PageRenderer renderer = new PageRenderer();
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        FlowDocumentWriter writer = new FlowDocumentWriter(options, stream);
        options.Options.FlowLayout = true;
        options.Options.EditableText = true;
        writer.CreateWriter();
        renderer.RenderElements(elements, writer, options.Options.RenderMode);
        writer.WriteDocument();
        if (stream.Length > 0L) {
            stream.Seek(0L, System.IO.SeekOrigin.Begin);
        }
        return stream;
    }
}
