using System;
using System.IO;
using System.Text;

/// <summary>
/// The RTF -> HTML converter of ParserOptions (an RTF body read back as HTML). The project's own BytecodeCompiler.cs (the
/// full converter, far from building) stays out of the build; this is the plainest form its callers allow
/// (assumed): the RTF's text, as the compiled RTF -> text converter UrlRequestWriter reads it from the same BlockDecoder,
/// is written through the HtmlWriter's output as a minimal document - html/head/body, the text escaped, a br for each line
/// break. Formatting, tables and pictures are not carried over. Runs step by step (Process), so a decoder fed through a
/// converter stream gets its input as it comes.
/// </summary>
internal class BytecodeCompiler : ParseResult, IDisposable
{
	private readonly TextCapture capture;

	private HtmlWriter output;

	private bool finished;

	internal BytecodeCompiler(BlockDecoder decoder, HtmlWriter output, object unused, bool flag)
	{
		this.capture = new TextCapture(decoder);
		this.output = output;
	}

	public override bool IsComplete()
	{
		if (!finished)
		{
			Process();
		}
		return finished;
	}

	public override void Process()
	{
		if (finished || !capture.Step())
		{
			return;
		}
		DecoderContext writer = output.Writer;
		writer.WriteStartTag(ContentType2.Html);
		writer.WriteStartTag(ContentType2.Head);
		writer.WriteEndTag(ContentType2.Head);
		writer.WriteStartTag(ContentType2.Body);
		string[] lines = capture.Text().Replace("\r\n", "\n").Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			if (i != 0)
			{
				writer.WriteStartTag(ContentType2.Br);
			}
			writer.WriteText(lines[i].ToCharArray(), 0, lines[i].Length);
		}
		writer.WriteEndTag(ContentType2.Body);
		writer.WriteEndTag(ContentType2.Html);
		writer.Finish();
		finished = true;
	}

	public void Dispose()
	{
		capture.Dispose();
		if (output != null)
		{
			((IDisposable)output).Dispose();
			output = null;
		}
	}

	/// <summary>The RTF's text through UrlRequestWriter into memory (UTF-8), with the RTF builder's default options.</summary>
	internal sealed class TextCapture : IDisposable, IRefreshable
	{
		private readonly MemoryStream memory = new MemoryStream();

		private readonly EncodingStreamWriter writer;

		private UrlRequestWriter converter;

		private bool done;

		internal TextCapture(BlockDecoder decoder)
		{
			// A writer on a plain stream reports each write to its progress target; the memory needs no notice.
			writer = new EncodingStreamWriter(memory, true, false, Encoding.UTF8, false, null, this);
			converter = new UrlRequestWriter(decoder, new ConnectionOptions2(writer, false, false, 72, 78, null, true, false, false, null), null, false, null, true, 4096);
		}

		/// <summary>One conversion step; true once the whole text is there.</summary>
		internal bool Step()
		{
			if (!done)
			{
				converter.Process();
				if (converter.IsComplete())
				{
					writer.Flush();
					done = true;
				}
			}
			return done;
		}

		/// <summary>The whole text, the converter run to its end first (for a decoder over a plain stream).</summary>
		internal string ReadToEnd()
		{
			while (!Step())
			{
			}
			return Text();
		}

		void IRefreshable.Refresh()
		{
		}

		internal string Text()
		{
			return Encoding.UTF8.GetString(memory.GetBuffer(), 0, (int)memory.Length);
		}

		public void Dispose()
		{
			if (converter != null)
			{
				((IDisposable)converter).Dispose();
				converter = null;
			}
		}
	}
}
