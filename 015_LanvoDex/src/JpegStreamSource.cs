/// <summary>
/// Feeds a JPEG decompressor from a stream in chunks of up to 4096 bytes. AttachStream rewinds the
/// stream and empties the internal buffer, and InitSource marks that nothing has been read yet. If
/// the first read returns no bytes, FillInputBuffer reports empty input through ErrorExit. A later
/// empty read logs a warning instead and supplies the two-byte end-of-image marker 0xFF 0xD9, so
/// the decoder can finish. It returns true whenever control comes back from ErrorExit.
/// </summary>
internal class JpegStreamSource : JpegSourceManager
{
	private JpegDecompressor decompressor;

	private System.IO.Stream stream;

	private byte[] buffer;

	private bool startOfFile;

	public JpegStreamSource(JpegDecompressor decompressor)
	{
		this.decompressor = decompressor;
		buffer = new byte[4096];
	}

	public void AttachStream(System.IO.Stream source)
	{
		stream = source;
		stream.Seek(0L, System.IO.SeekOrigin.Begin);
		InitInternalBuffer(null, 0);
	}

	public override void InitSource()
	{
		startOfFile = true;
	}

	public override bool FillInputBuffer()
	{
		int count = stream.Read(buffer, 0, 4096);
		if (count <= 0)
		{
			if (startOfFile)
			{
				decompressor.ErrorExit(global::LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_INPUT_EMPTY);
			}
			decompressor.WarnMessage(global::LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JWRN_JPEG_EOF);
			buffer[0] = 255;
			buffer[1] = 217;
			count = 2;
		}
		InitInternalBuffer(buffer, count);
		startOfFile = false;
		return true;
	}
}
