using System;
using System.IO;
using System.Text;

/// <summary>
/// Text -> RTF converter of RtfTextConverter.TransformUnicodeToAscii (CopyStream after WithInputEncoding; the caller reads
/// the result as ASCII). No copy holds it; written from that caller in the plainest form: the
/// whole input is read in its input encoding (UTF-8 when none is set) and written as one plain RTF document
/// (PlainRtfWriter: escapes, \uN for non-ASCII, \par per line break). Its twin ReaderBuilder.2 (text reader + tokenizer +
/// pump) would keep formatting runs; plain text has none.
/// </summary>
internal class UnicodeStreamTransformer : StreamCopier
{
	private Encoding inputEncoding;

	internal UnicodeStreamTransformer WithInputEncoding(Encoding encoding)
	{
		this.inputEncoding = encoding;
		return this;
	}

	internal override ParseResult BeginTransform(Stream source, BlockStream destination)
	{
		return new Step(this, source, null, destination);
	}

	internal override ParseResult BeginTransformSource(BlockStream source, Stream destination)
	{
		return new Step(this, null, source, destination);
	}

	/// <summary>Reads the input to its end (a plain stream at once, a converter stream block by block), then writes the RTF.</summary>
	private sealed class Step : ParseResult
	{
		private readonly UnicodeStreamTransformer owner;
		private readonly Stream source;
		private readonly BlockStream blocks;
		private readonly MemoryStream input = new MemoryStream();
		private readonly PlainRtfWriter writer;

		internal Step(UnicodeStreamTransformer owner, Stream source, BlockStream blocks, Stream destination)
		{
			this.owner = owner;
			this.source = source;
			this.blocks = blocks;
			this.writer = new PlainRtfWriter(destination);
		}

		public override bool IsComplete()
		{
			return writer.IsFinished();
		}

		public override void Process()
		{
			if (writer.IsFinished())
			{
				return;
			}
			if (source != null)
			{
				source.CopyTo(input);
			}
			else
			{
				byte[] data;
				int offset;
				int count;
				bool end;
				if (!blocks.TryGetBlock(out data, out offset, out count, out end))
				{
					return;
				}
				if (count != 0)
				{
					input.Write(data, offset, count);
					blocks.Advance(count);
				}
				if (!end)
				{
					return;
				}
			}
			Encoding encoding = owner.inputEncoding ?? Encoding.UTF8;
			writer.WriteText(encoding.GetString(input.GetBuffer(), 0, (int)input.Length));
			writer.Finish();
		}
	}
}
