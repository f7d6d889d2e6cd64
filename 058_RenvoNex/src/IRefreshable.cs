// Written from its callers: the progress notice of the converter pipeline. The byte/char readers and writers
// (StreamTextReader, BlockDecoder, EncodingStreamWriter) call Refresh() on it after they have moved data, and the builders
// (ReaderBuilder2, ParserOptions) hand them the stream that drives the conversion as this target.
internal interface IRefreshable
{
    void Refresh();
}
