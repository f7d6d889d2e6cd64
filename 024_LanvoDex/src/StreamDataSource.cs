/*
 * Feeds a JPEG decoder from a stream in chunks of up to 4096 bytes. SetInputStream rewinds the
 * stream and first passes the base a null, zero-length buffer. When a read returns no data, a
 * warning is reported and the two-byte JPEG end-of-image marker is supplied in its place.
 */
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class StreamDataSource : DataSourceBase
{
	private MessageHandler errorHandler;

	private Stream inputStream;

	private byte[] buffer;

	private bool inputExhausted;

	public StreamDataSource(MessageHandler handler)
	{
		this.errorHandler = handler;
		this.buffer = new byte[4096];
	}

	public void SetInputStream(Stream stream)
	{
		inputStream = stream;
		inputStream.Seek(0L, SeekOrigin.Begin);
		__n6b86b273ff34fce19d6b804e(null, 0);
	}

	public override void SignalEndOfInput()
	{
		inputExhausted = true;
	}

	public override bool FillBuffer()
	{
		int num = inputStream.Read(buffer, 0, 4096);
		if (num <= 0)
		{
			// An input-empty error is reported only when end of input was signalled before this
			// empty read.
			if (inputExhausted)
			{
				errorHandler.hio(J_MESSAGE_CODE.JERR_INPUT_EMPTY);
			}
			errorHandler.hiq(J_MESSAGE_CODE.JWRN_JPEG_EOF);
			buffer[0] = byte.MaxValue;
			buffer[1] = 217;
			num = 2;
		}
		__n6b86b273ff34fce19d6b804e(buffer, num);
		// The end-of-input signal is cleared after every fill, so only a signal given since the
		// last fill affects the next empty read.
		inputExhausted = false;
		return true;
	}
}
