internal class ZipCompressionStream : DelegatingStream {
    private readonly ZlibCompressStream compressor;
    internal ZipCompressionStream(System.IO.Stream stream) : base(stream) {
        compressor = new ZlibCompressStream(InnerStream, LanvoDex.General.Paper.Base.Zip.CompressionMode.Compress);
    }
    public override void Write(byte[] buffer, int offset, int count) {
        compressor.Write(buffer, offset, count);
        compressor.Flush();
        compressor.afsx();
    }
}
