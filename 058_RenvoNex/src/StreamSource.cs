using System;
using System.IO;

/// <summary>
/// HTML -> RTF output walker of TextReaderBuilder (the document tree TokenStreamReader builds from the HTML tokens, walked
/// like HtmlWriter walks it for HTML output). No copy holds it (nor the RTF writer its twin would use); written from its
/// callers in the plainest form: the tree's text goes out as plain RTF (PlainRtfWriter) -
/// the text chunks HtmlWriter writes in ShouldEnter (text, spaces, no-break spaces, tabs, line breaks) and a paragraph end
/// where HtmlWriter closes a block (OnNodeEntered) or opens one after loose text (ShouldDescend); formatting (fonts, bold,
/// lists, tables) is not carried over. The document is finished when the walk ends. Constructor arguments besides the
/// output (source-mode flag, the builder, the converter stream of the source mode, the error handler and the builder's
/// source stream) are not needed for that.
/// </summary>
internal class StreamSource : TreeWalker
{
	private readonly PlainRtfWriter writer;

	internal StreamSource(Stream output, bool sourceMode, bool leaveOpen, StreamCopier owner, BlockStream source, ValidateHandler errorHandler, Stream sourceStream)
	{
		writer = new PlainRtfWriter(output);
	}

	public override bool TryRun()
	{
		if (!base.TryRun())
		{
			return false;
		}
		writer.Finish();
		return true;
	}

	protected override bool ShouldEnter(TreeCursor node, int depth)
	{
		uint offset = node.Size();
		while (offset != node.Offset())
		{
			NodeTable.TextChunk chunk = GetDocument().GetChunk(offset);
			int length = chunk.Length;
			NodeTable.TextFlags flags = chunk.Kind;
			if (flags > NodeTable.TextFlags.GapMarker)
			{
				if (flags == NodeTable.TextFlags.EndMarker)
				{
					writer.WriteNonBreakingSpaces(length);
				}
				else if (flags == NodeTable.TextFlags.SeparatorMarker)
				{
					writer.WriteSpaces(length);
				}
				else if (flags == NodeTable.TextFlags.Text)
				{
					int position = 0;
					while (position < length)
					{
						char[] buffer;
						int start;
						int count;
						chunk.GetText(position, out buffer, out start, out count);
						writer.WriteText(buffer, start, count);
						position += count;
					}
				}
			}
			else if (flags == NodeTable.TextFlags.StartMarker)
			{
				while (length-- != 0)
				{
					writer.WriteLineBreak();
				}
			}
			else if (flags == NodeTable.TextFlags.GapMarker)
			{
				writer.WriteTabs(length);
			}
			offset += (uint)chunk.TotalLength;
		}
		return true;
	}

	// Where HtmlWriter opens a block: text written before it (outside any block) ends its paragraph first.
	protected override bool ShouldDescend(TreeCursor node, int depth)
	{
		writer.EndOpenParagraph();
		return true;
	}

	protected override void OnNodeEntered(TreeCursor node, int depth)
	{
		writer.WriteParagraphEnd();
	}
}
