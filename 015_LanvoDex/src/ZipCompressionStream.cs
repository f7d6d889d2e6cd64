/// <summary>
/// Compresses everything written to it with a DeflateOutputStream over the wrapped stream. Only
/// Write is overridden here.
/// </summary>
internal class ZipCompressionStream : DelegatingStream {
    private readonly DeflateOutputStream compressor;
    internal ZipCompressionStream(System.IO.Stream stream) : base(stream) {
        compressor = new DeflateOutputStream(InnerStream);
    }
    public override void Write(byte[] buffer, int offset, int count) {
        compressor.Write(buffer, offset, count);
    }
}
