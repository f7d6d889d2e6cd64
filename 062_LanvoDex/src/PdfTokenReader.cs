using System;
using System.IO;
using System.Text;

internal class PdfTokenReader
{
	private const int NoFallback = -1;

	private const int DefaultEncoding = 0;

	private const int NoOffset = 0;

	private const int ScanLength = 512;

	private static readonly byte[][] Preambles;

	private static readonly Encoding[] Encodings;

	private static readonly int[] FallbackOrder;

	private static readonly int LastEncodingIndex;

	private static readonly int Utf7Index;

	private readonly Stream stream;

	private readonly long startPosition;

	private int encodingIndex;

	private int preambleLength;

	private int length;

	private int remaining;

	private string text;

	private int textPosition;

	private int markOffset;

	private int fallbackIndex = NoFallback;

	private byte[] buffer = ArraySearchHelper.EmptyBytes;

	private bool resetBudget = true;

	public PdfTokenReader(Stream source)
	{
		InitializeBuffer();
		stream = source;
		startPosition = source.Position;
		GrowBuffer();
		DetectEncoding();
	}

	private int GetEncodingIndex()
	{
		if (fallbackIndex != NoFallback)
		{
			return FallbackOrder[fallbackIndex];
		}
		return encodingIndex;
	}

	public void SeekToMark()
	{
		stream.Position = startPosition + markOffset;
	}

	private void Reset()
	{
		stream.Position = startPosition;
		text = null;
		textPosition = 0;
		resetBudget = true;
		InitializeBuffer();
	}

	private bool GrowBuffer()
	{
		if (HasBufferSpace())
		{
			return false;
		}
		int previousLength = length;
		buffer = new byte[buffer.Length == 0 ? ScanLength : buffer.Length * 4];
		FillBuffer();
		return length > previousLength;
	}

	private void FillBuffer()
	{
		stream.Position = startPosition;
		length = 0;
		int read;
		while ((read = stream.Read(buffer, length, buffer.Length - length)) > 0)
		{
			length += read;
		}
	}

	private void DetectEncoding()
	{
		if (length < CodePages.Utf7Characters.Length)
		{
			return;
		}
		encodingIndex = Preambles.Length - 1;
		while (encodingIndex >= 0)
		{
			byte[] preamble = Preambles[encodingIndex];
			preambleLength = preamble.Length;
			int i = 0;
			while (i < preambleLength && preamble[i] == buffer[i])
			{
				i++;
			}
			if (i == preambleLength)
			{
				break;
			}
			encodingIndex--;
		}
		markOffset = (encodingIndex == Utf7Index) ? preambleLength : 0;
	}

	public bool MatchKeyword(string keyword)
	{
		if (length < keyword.Length)
		{
			return false;
		}
		for (int i = 0; i < keyword.Length; i++)
		{
			if (buffer[i] != keyword[i])
			{
				return false;
			}
		}
		return true;
	}

	public XmlFormDocument ReadArray()
	{
		Reset();
		return new XmlFormDocument(stream);
	}

	public ZipEntryEnumerator ReadKeyword()
	{
		int key = 3;
		Reset();
		if (!MatchKeyword(LanvoDex.Actions.PdfNamedAction.DecryptString("\0\u0001\u0002\u0003\u0004\u0005\u0006\a", key)))
		{
			return null;
		}
		return new ZipEntryEnumerator(stream);
	}

#if LANVODEX_062_UNNAMED_DECLS // ReadNumber: the OLE compound-file sniff, called by no compiled file; its CompoundFile group is out (LanvoDex.Graphics.props)
	public CompoundFile ReadNumber()
	{
		Reset();
		if (CompoundFile.HasSignature(buffer, length))
		{
			return new CompoundFile(stream);
		}
		return null;
	}
#endif

	public bool HasMoreChars()
	{
		if (remaining <= 0)
		{
			return false;
		}
		if (textPosition < text.Length)
		{
			return true;
		}
		if (!HasBufferSpace() && GrowBuffer())
		{
			text = CurrentEncoding().GetString(buffer, preambleLength, length - preambleLength);
		}
		return textPosition < text.Length;
	}

	public bool HasBufferSpace()
	{
		return length != buffer.Length;
	}

	public Encoding CurrentEncoding()
	{
		return Encodings[GetEncodingIndex()];
	}

	public void ReadTextWithMap()
	{
		Reset();
		fallbackIndex = 0;
		text = CurrentEncoding().GetString(buffer, preambleLength, length - preambleLength);
	}

	public void ReadTextDefault()
	{
		Reset();
		fallbackIndex = NoFallback;
		text = CurrentEncoding().GetString(buffer, preambleLength, length - preambleLength);
	}

	public bool TryReadEncodedText()
	{
		Reset();
		fallbackIndex++;
		if (fallbackIndex == FallbackOrder.Length)
		{
			return false;
		}
		if (FallbackOrder[fallbackIndex] == encodingIndex)
		{
			fallbackIndex++;
		}
		if (fallbackIndex == FallbackOrder.Length)
		{
			return false;
		}
		text = CurrentEncoding().GetString(buffer, preambleLength, length - preambleLength);
		return true;
	}

	public void InitializeBuffer()
	{
		if (resetBudget)
		{
			remaining = ScanLength;
		}
	}

	public bool TextContains(string value)
	{
		return text.IndexOf(value, 0, Math.Min(text.Length, ScanLength)) != -1;
	}

	public void DisableRewind()
	{
		resetBudget = false;
	}

	public char ReadChar()
	{
		if (!HasMoreChars())
		{
			return '\0';
		}
		remaining--;
		return text[textPosition++];
	}

	public void UnreadChar()
	{
		remaining++;
		textPosition--;
	}

	public void RestartReading()
	{
		textPosition = 0;
		resetBudget = true;
		InitializeBuffer();
	}

	static PdfTokenReader()
	{
		Preambles = new byte[7][] { ArraySearchHelper.EmptyBytes, CodePages.Utf16BePreamble, CodePages.Utf16LePreamble, CodePages.Utf32BePreamble, CodePages.Utf32LePreamble, CodePages.Utf7Characters, CodePages.Utf8Preamble };
		Encodings = new Encoding[7];
		Encodings[0] = Encoding.GetEncoding(1252);
		Encodings[1] = Encoding.BigEndianUnicode;
		Encodings[2] = Encoding.Unicode;
		Encodings[3] = Encoding.GetEncoding(12001);
		Encodings[4] = Encoding.UTF32;
		Encodings[5] = Encoding.UTF7;
		Encodings[6] = Encoding.UTF8;
		FallbackOrder = new int[6] { 0, 2, 5, 1, 4, 3 };
		LastEncodingIndex = Encodings.Length - 1;
		Utf7Index = LastEncodingIndex - 1;
	}
}
