using System;

/// <summary>
/// The base of the markup token builders (DocumentWriter2, the CSS token builder CssParser writes into; FragmentWriter,
/// the plain-text one BufferState writes into; spr8701 in DocumentWriter2's rendering): it appends the text nodes of a
/// TextNodeReader token over the caller's character buffer, growing the node array up to a block size, and sets the
/// token's kind. The body is the twin ChunkWriter.cs (the PieceTable rendering, not compiled: FormulaParser's base, the
/// same members in the same order) put onto TextNodeReader (Pieces = NodeArray, Text = Chars, Span = Range, Host =
/// Context, TotalLength = Level, Piece.Assign = TextNode.Initialize).
/// </summary>
internal class TokenBuilder
{
	protected const byte StateWriting = 5;
	protected const byte StateIdle = 0;
	protected const byte StateReserved = 10;
	protected int BlockSize;
	protected byte Stage;
	protected int Position;
	protected TextNodeReader buffer;
	protected bool dirty;

	public TokenBuilder(TextNodeReader table, char[] text, int blockSize)
	{
		int num = 64;
		BlockSize = blockSize;
		buffer = table;
		buffer.Chars = text;
		buffer.NodeArray = new TextNodeReader.TextNode[num];
	}

	internal void AdvanceTo(int target)
	{
		// A gap node with zero kind and flags covers the characters skipped since the last write.
		buffer.NodeArray[buffer.Range.End++].Initialize((ProtectionMask)0u, (FlagMask)0u, 0u, target - Position, 0);
		Position = target;
	}

	public void Write(FlagMask flags, int start, int end, int extra)
	{
		WriteChunk((ProtectionMask)3221225472u, flags, 16777216u, start, end, extra);
	}

	internal void WriteChunk(ProtectionMask access, FlagMask flags, uint value, int start, int end, int extra)
	{
		buffer.NodeArray[buffer.Range.End++].Initialize(access, flags, value, end - start, extra);
		Position = end;
	}

	public void WriteMarker(uint bits, int end, int extra)
	{
		WriteChunk((ProtectionMask)1073741824u, 0u, bits, Position, end, extra);
	}

	public void WriteTag(FlagMask flags, int start, int end)
	{
		WriteChunk((ProtectionMask)2147483648u, flags, 16777216u, start, end, 0);
	}

	public void WriteText(char[] text, int offset)
	{
		if (text == buffer.Chars && offset == buffer.Range.Offset)
		{
			return;
		}
		buffer.Chars = text;
		if (offset == buffer.Range.Offset)
		{
			return;
		}
		AdvancePosition(offset - buffer.Range.Offset);
	}

	public bool HasRoom(int count)
	{
		return buffer.Range.End + count <= buffer.NodeArray.Length;
	}

	public void Flush()
	{
		Stage = StateWriting;
		dirty = true;
		buffer.Position.ResetToRange(buffer.Range);
	}

	private bool Grow(int count)
	{
		int size;
		if (buffer.NodeArray.Length > BlockSize / 2)
		{
			size = BlockSize;
		}
		else
		{
			size = Math.Max(buffer.NodeArray.Length * 2, buffer.Range.End + count);
		}
		if (size - buffer.Range.End < count)
		{
			return false;
		}
		TextNodeReader.TextNode[] array = new TextNodeReader.TextNode[size];
		Array.Copy(buffer.NodeArray, 0, array, 0, buffer.Range.End);
		buffer.NodeArray = array;
		return true;
	}

	public Priority2 SetSink(Priority2 sink)
	{
		buffer.Context = sink;
		Stage = StateWriting;
		dirty = true;
		return sink;
	}

	public Priority2 SetSinkWithMode(Priority2 sink, int length)
	{
		buffer.Context = sink;
		buffer.Level = length;
		Stage = StateWriting;
		dirty = true;
		return sink;
	}

	public bool Reserve(int count)
	{
		if (buffer.Range.End + count > buffer.NodeArray.Length)
		{
			return Grow(count);
		}
		return true;
	}

	public bool TryAdvance(int count, int position)
	{
		// A position other than the current one needs one gap node more.
		if (position != Position)
		{
			count++;
		}
		if (buffer.Range.End + count > buffer.NodeArray.Length && !Grow(count))
		{
			return false;
		}
		if (position != Position)
		{
			AdvanceTo(position);
		}
		return true;
	}

	protected virtual void AdvancePosition(int delta)
	{
		buffer.Range.Offset += delta;
		buffer.Position.CharOffset += delta;
		Position += delta;
	}

	public virtual void Reset()
	{
		if (Stage > StateIdle)
		{
			buffer.Reset();
			Position = 0;
			dirty = false;
			Stage = StateIdle;
		}
	}

	public void BeginAt(int offset)
	{
		buffer.Context = (Priority2)2;
		Stage = StateReserved;
		buffer.Range.Offset = offset;
		Position = offset;
	}

	public bool IsBusy()
	{
		return Stage != StateIdle;
	}

	public TextNodeReader Output()
	{
		return buffer;
	}

	public int Pending()
	{
		return Position - buffer.Range.Offset;
	}

	public bool IsDirty()
	{
		return dirty;
	}
}
