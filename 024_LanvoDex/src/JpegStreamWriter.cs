/*
 * Buffers output in a 4096-byte array that the base class fills. The setup override
 * __n5feceb66ffc86f38d952786c must run first: it allocates the array and hands it to the base at
 * offset 0. WriteBlock then writes the whole array and hands it back, and FinishOutput writes only
 * the filled part and flushes. IO, not-supported and disposed-stream failures are reported to the
 * error sink rather than thrown.
 */
using System;
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class JpegStreamWriter : StreamWriterBase
{
	private const int BufferSize = 4096;

	private ErrorSink errorSink;

	private Stream output;

	private byte[] buffer;

	public JpegStreamWriter(ErrorSink errorSink, Stream output)
	{
		this.errorSink = errorSink;
		this.output = output;
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		buffer = new byte[BufferSize];
		__n5feceb66ffc86f38d952786c(buffer, 0);
	}

	public override bool WriteBlock()
	{
		WriteBuffer(buffer.Length);
		__n5feceb66ffc86f38d952786c(buffer, 0);
		return true;
	}

	public override void FinishOutput()
	{
		// The count is the array length minus svw(), and nothing is written when that count is
		// zero or less.
		int count = buffer.Length - svw();
		if (count > 0)
		{
			WriteBuffer(count);
		}
		output.Flush();
	}

	private void WriteBuffer(int count)
	{
		try
		{
			output.Write(buffer, 0, count);
		}
		catch (IOException ex)
		{
			errorSink.ial(0, J_MESSAGE_CODE.JERR_FILE_WRITE, ex.Message);
			errorSink.ial(J_MESSAGE_CODE.JERR_FILE_WRITE);
		}
		catch (NotSupportedException ex2)
		{
			errorSink.ial(0, J_MESSAGE_CODE.JERR_FILE_WRITE, ex2.Message);
			errorSink.ial(J_MESSAGE_CODE.JERR_FILE_WRITE);
		}
		catch (ObjectDisposedException ex3)
		{
			errorSink.ial(0, J_MESSAGE_CODE.JERR_FILE_WRITE, ex3.Message);
			errorSink.ial(J_MESSAGE_CODE.JERR_FILE_WRITE);
		}
	}
}
