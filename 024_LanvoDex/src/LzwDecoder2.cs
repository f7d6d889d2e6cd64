/*
 * LZW-compresses bytes into a bit stream, starting with a clear code. The prefix grows while the
 * dictionary already holds prefix plus byte. Otherwise the prefix code is written and the new
 * entry is added. Code width grows to 12 bits, then the dictionary resets behind a clear code.
 * Finish writes the pending prefix and the end code.
 */
using System.IO;

internal class LzwDecoder2
{
	private const int NullCode = - 1;
	private const int MaxBits = 12;

	private int rootBits;
	private int clearCode;
	private int eofCode;
	private int nBits;
	private int maxcode;
	private short prefix;
	private InputMeasureStream stream;
	private LzwDictionary dictionary;
	private bool flavorOption;

	public LzwDecoder2(Stream stream, int rootBits, bool MSBOrder)
	{
		this.stream = new InputMeasureStream(stream, !MSBOrder);
		this.rootBits = rootBits;
		this.flavorOption = MSBOrder;

		// With rootBits 8, clearCode is 256, eofCode is 257, nBits is 9 and maxcode is 511. When
		// MSBOrder is set, maxcode is 510, which lowers the growth threshold by one.
		clearCode = 1 << this.rootBits;
		eofCode = clearCode + 1;
		nBits = this.rootBits + 1;
		maxcode = (1 << nBits) - 1;
		if (flavorOption)
		{
			-- maxcode;
		}
		prefix = NullCode;

		dictionary = new LzwDictionary();
		dictionary.Reset(this.rootBits);
		this.stream.Write(clearCode, nBits);
	}

	public virtual void Encode(byte[] buf, int offset, int length)
	{
		int max = offset + length;
		for (int cnt = offset; cnt < max; cnt++)
		{
			byte b = buf[cnt];
			short code = dictionary.FindEntry(prefix, b);
			if (code != NullCode)
			{
				prefix = code;
				continue;
			}

			stream.Write(prefix, nBits);
			if (dictionary.AddEntry(prefix, b) > maxcode)
			{
				if (nBits == MaxBits)
				{
					stream.Write(clearCode, nBits);
					dictionary.Reset(rootBits);
					nBits = rootBits + 1;
				}
				else
				{
					nBits++;
				}
				maxcode = (1 << nBits) - 1;
				if (flavorOption)
				{
					-- maxcode;
				}
			}
			// The byte that broke the match starts the next prefix, masked to 0–255.
			prefix = (short) (b & 255);
		}
	}

	public virtual void Finish()
	{
		if (prefix != NullCode)
		{
			stream.Write(prefix, nBits);
		}
		stream.Write(eofCode, nBits);
		stream.Flush();
	}
}
