// Written from its caller (LineWrapWriter): a write-only stream that writes what it gets as base64, in lines of at most lineLength characters.
using System;
using System.IO;
using System.Text;

internal class LineBreakStream : StreamWrapper
{
	private readonly Stream target;
	private readonly int lineLength;
	private readonly byte[] pending = new byte[3];
	private int pendingCount;
	private int column;

	internal LineBreakStream(Stream target, int lineLength) : base(target)
	{
		this.target = target;
		this.lineLength = lineLength > 4 ? lineLength / 4 * 4 : 76;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		for (int i = 0; i < count; i++)
		{
			pending[pendingCount++] = buffer[offset + i];
			if (pendingCount == 3)
				WriteQuantum();
		}
	}

	private void WriteQuantum()
	{
		byte[] text = Encoding.ASCII.GetBytes(Convert.ToBase64String(pending, 0, pendingCount));
		if (column + text.Length > lineLength)
		{
			target.Write(EncoderBase.fqr, 0, 2);
			column = 0;
		}
		target.Write(text, 0, text.Length);
		column += text.Length;
		pendingCount = 0;
	}

	public override void Flush()
	{
		if (pendingCount > 0)
			WriteQuantum();
		target.Flush();
	}

	public override void Close()
	{
		Flush();
	}
}
