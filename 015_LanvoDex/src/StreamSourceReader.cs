/// <summary>
/// Element reader whose constructors pass a stream, or a path and table, straight to the base.
/// </summary>
internal class StreamSourceReader : IElementReader {
    internal StreamSourceReader(System.IO.Stream stream) : base(stream) {
    }
    internal StreamSourceReader(string path, System.Collections.Hashtable table) : base(path, table) {
    }
}
