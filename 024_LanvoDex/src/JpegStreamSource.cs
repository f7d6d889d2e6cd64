internal partial class JpegStreamSource : StreamFilter {
    /// <summary>
    /// The 4096-byte buffer matches the read size FillBuffer asks for.
    /// </summary>
    public JpegStreamSource(IMessageHandler handler) {
        messageHandler = handler;
        buffer = new byte[4096];
    }
    /// <summary>
    /// Rewinds the stream to its start, so it must support Seek. It then registers an empty buffer,
    /// so no bytes are available until FillBuffer runs.
    /// </summary>
    public void Attach(System.IO.Stream stream) {
        source = stream;
        source.Seek(0L, System.IO.SeekOrigin.Begin);
        __n6b86b273ff34fce19d6b804e((byte[])null, 0);
    }
    /// <summary>
    /// Setting endOfStream here marks that nothing has been read yet, which lets FillBuffer report
    /// an empty first read as an error.
    /// </summary>
    public override void InitSource() {
        endOfStream = true;
    }
    public override bool FillBuffer() {
        int count = source.Read(buffer, 0, 4096);
        // A first read that returns nothing raises JERR_INPUT_EMPTY. Any empty read then warns and
        // supplies the two bytes 255, 217, the JPEG end-of-image marker, so decoding can finish.
        if (count <= 0) {
            if (endOfStream) {
                messageHandler.hif(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_INPUT_EMPTY);
            }
            messageHandler.hih(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JWRN_JPEG_EOF);
            buffer[0] = 255;
            buffer[1] = 217;
            count = 2;
        }
        __n6b86b273ff34fce19d6b804e(buffer, count);
        // After any fill, later empty reads only warn. The method returns true in every case that
        // does not throw.
        endOfStream = false;
        return true;
    }
}
