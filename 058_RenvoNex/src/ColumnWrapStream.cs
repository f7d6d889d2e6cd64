// Written from its caller (LineWrapWriter): a write-only stream that writes what it gets as quoted-printable,
// breaking lines longer than lineLength with soft line breaks ("=" CR LF).
using System.IO;
using System.Text;

internal class ColumnWrapStream : StreamWrapper
{
	private readonly Stream target;
	private readonly int lineLength;
	private int column;
	private bool pendingCR;

	internal ColumnWrapStream(Stream target, int lineLength) : base(target)
	{
		this.target = target;
		this.lineLength = lineLength > 4 ? lineLength : 76;
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			byte b = buffer[i];
			if (pendingCR)
			{
				pendingCR = false;
				if (b == 10)
				{
					target.Write(EncoderBase.fqr, 0, 2);
					column = 0;
					continue;
				}
				Put("=0D");
			}
			if (b == 13)
			{
				pendingCR = true;
				continue;
			}
			bool literal = (b >= 33 && b <= 126 && b != (byte)'=') || b == (byte)' ' || b == (byte)'\t';
			Put(literal ? ((char)b).ToString() : "=" + ((char)EncoderBase.fqs[b >> 4]).ToString() + (char)EncoderBase.fqs[b & 15]);
		}
	}

	private void Put(string text)
	{
		if (column + text.Length > lineLength - 1)
		{
			target.Write(Encoding.ASCII.GetBytes("=\r\n"), 0, 3);
			column = 0;
		}
		byte[] bytes = Encoding.ASCII.GetBytes(text);
		target.Write(bytes, 0, bytes.Length);
		column += bytes.Length;
	}

	public override void Flush()
	{
		if (pendingCR)
		{
			pendingCR = false;
			Put("=0D");
		}
		target.Flush();
	}

	public override void Close()
	{
		Flush();
	}
}
