using System;
using System.IO;
using System.Text;

/// <summary>
/// The plain RTF output of the two converters no copy holds, StreamSource (HTML -> RTF, TextReaderBuilder) and
/// UnicodeStreamTransformer (text -> RTF, RtfTextConverter.TransformUnicodeToAscii): written from the public RTF syntax
/// only, no control-word table. A document is the header {\rtf1\ansi\deff0 with a one-font table (the callers name no
/// font), then text runs with \\ \{ \} escaped, \uN? for every character above 127 (N the signed 16-bit UTF-16 unit, '?'
/// the one-character fallback \uc1 announces), \tab, \~ (no-break space), \line (line break inside a paragraph) and \par
/// (paragraph end), and the closing brace. The output is 7-bit ASCII. It goes to the destination stream when the document
/// is finished; a converter stream in read mode (BlockStream, not writable) takes it as its queued reader instead.
/// </summary>
internal sealed class PlainRtfWriter : IBufferReader
{
	private readonly Stream output;

	private readonly StringBuilder text = new StringBuilder();

	private byte[] data;

	private int position;

	private bool finished;

	private bool pendingCr;

	// Text written since the last paragraph end.
	private bool paragraphOpen;

	internal PlainRtfWriter(Stream output)
	{
		this.output = output;
		text.Append("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fnil;}}\\uc1\\pard\\plain\\f0 ");
	}

	private PlainRtfWriter()
	{
	}

	/// <summary>Text as RTF text runs (escapes, \uN, \tab, \~, \par), without the document header and closing brace.</summary>
	internal static string ToRtfText(string value)
	{
		PlainRtfWriter runs = new PlainRtfWriter();
		runs.WriteText(value);
		return runs.text.ToString();
	}

	internal bool IsFinished()
	{
		return finished;
	}

	internal void WriteText(string value)
	{
		if (value != null)
		{
			WriteText(value.ToCharArray(), 0, value.Length);
		}
	}

	/// <summary>Text as it is: CR LF, a lone CR or a lone LF ends a paragraph.</summary>
	internal void WriteText(char[] buffer, int start, int count)
	{
		for (int i = start; i < start + count; i++)
		{
			char ch = buffer[i];
			if (pendingCr)
			{
				pendingCr = false;
				if (ch == '\n')
				{
					continue;
				}
			}
			switch (ch)
			{
				case '\r':
					pendingCr = true;
					WriteParagraphEnd();
					break;
				case '\n':
					WriteParagraphEnd();
					break;
				case '\t':
					text.Append("\\tab ");
					break;
				case '\u00A0':
					text.Append("\\~");
					break;
				case '\\':
				case '{':
				case '}':
					text.Append('\\').Append(ch);
					break;
				default:
					paragraphOpen = true;
					if (ch > 127)
					{
						text.Append("\\u").Append((short)ch).Append('?');
					}
					else if (ch >= ' ')
					{
						text.Append(ch);
					}
					break;
			}
		}
	}

	internal void WriteSpaces(int count)
	{
		text.Append(' ', count);
	}

	internal void WriteNonBreakingSpaces(int count)
	{
		for (int i = 0; i < count; i++)
		{
			text.Append("\\~");
		}
	}

	internal void WriteTabs(int count)
	{
		for (int i = 0; i < count; i++)
		{
			text.Append("\\tab ");
		}
	}

	internal void WriteLineBreak()
	{
		text.Append("\\line ");
	}

	internal void WriteParagraphEnd()
	{
		text.Append("\\par\r\n");
		paragraphOpen = false;
	}

	/// <summary>A paragraph end only when text was written since the last one (a block starting after loose text).</summary>
	internal void EndOpenParagraph()
	{
		if (paragraphOpen)
		{
			WriteParagraphEnd();
		}
	}

	/// <summary>Closes the document and hands the bytes to the output (once).</summary>
	internal void Finish()
	{
		if (finished)
		{
			return;
		}
		finished = true;
		text.Append('}');
		data = Encoding.ASCII.GetBytes(text.ToString());
		BlockStream sink = output as BlockStream;
		if (sink != null && !sink.CanWrite)
		{
			sink.SetReader(this);
			sink.Complete();
			return;
		}
		output.Write(data, 0, data.Length);
		output.Flush();
		position = data.Length;
	}

	bool IBufferReader.TryGetBuffer(out byte[] buffer, out int offset, out int count)
	{
		buffer = data;
		offset = position;
		count = data == null ? 0 : data.Length - position;
		return count != 0;
	}

	void IBufferReader.Consume(int count)
	{
		position += count;
	}
}
