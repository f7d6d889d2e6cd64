/// <summary>
/// The conversion step that builds a formatted document tree (PacketPump for plain text, TokenStreamReader for HTML): a
/// RtfConversionStep, as the builders return both where a ParseResult (= RtfConversionStep) is expected (ReaderBuilder.CreateResult,
/// TextReaderBuilder.CreateReader). Its subclasses' step pair (PacketPump Advance()/Process(), TokenStreamReader
/// IsEndOfInput()/ReadAll()) is RtfConversionStep's IsComplete()/Process(). The shared document-building helpers the subclasses
/// call on it (lha..lhy: the node stack, text runs, formatting properties, walker hand-off) are held by no copy and are not
/// written here yet.
/// </summary>
internal abstract class BaseCodec : RtfConversionStep
{
}
