/*
 * Copies ohr bytes from a bounded source into an output stream in buffer-sized chunks, first
 * moving inner to startOffset and then resetting startOffset to the output's current position.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using LanvoDex.Actions;

internal partial class sprὶ
{
	private void WriteBody(Stream output, BoundedStream source)
	{
		SeekableSource seekable = null;
		byte[] array = new byte[this.ᜍ()];
		this.inner.ᜀ(this.startOffset);
		// Zero means unset, so the total becomes prefix plus body plus suffix, e.g. 10 + 100 + 5 =
		// 115.
		if (this.ohr == 0L)
		{
			long num = (long)this.prefixLength + this.bodyLength + (long)this.suffixLength;
			this.ohr = num;
		}
		if (output is SeekableSource)
		{
			seekable = (SeekableSource)output;
		}
		if (seekable != null)
		{
			this.startOffset = seekable.ᜆ();
		}
		else
		{
			this.startOffset = output.Position;
		}
		long num2 = this.ohr;
		while (num2 > 0L)
		{
			int num3;
			// Each read asks for at most one buffer.
			if (num2 > (long)array.Length)
			{
				num3 = array.Length;
			}
			else
			{
				num3 = (int)num2;
			}
			int num4 = source.Read(array, 0, num3);
			output.Write(array, 0, num4);
			num2 -= (long)num4;
			// Runs after every chunk with the source offset and total; if oie is then set, the
			// copy stops early.
			this.ᜀ(source.GetOffset(), this.ohr);
			if (this.oie)
			{
				return;
			}
		}
	}

	public sprὶ()
	{
		this.ogn = true;
		this.ogp = true;
		this.ohl = Encoding.GetEncoding(PdfNamedAction.DecryptString("", 4));
		// -1 marks no stored position.
		this.markedPosition = -1L;
	}

	static sprὶ()
	{
		ohk = Encoding.GetEncoding(PdfNamedAction.DecryptString("", 18));
		oik = new DateTime(1970, 1, 1, 0, 0, 0);
		ois = new Regex(PdfNamedAction.DecryptString("", 18));
	}
}
