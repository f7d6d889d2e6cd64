/*
 * Appends pieces to a PieceTable's piece array, each with a length taken from a running character
 * position plus access bits, flags, a value and an extra field. Writes index the array directly,
 * so callers must first make room with Reserve or TryAdvance. Grow doubles the array until it
 * passes half of BlockSize, then jumps to BlockSize and fails if even that lacks room. State and
 * dirty track whether writing has begun, and Reset clears the table only once State is nonzero.
 */
using System;
internal class ChunkWriter
{
	protected const byte StateWriting = 5;
	protected const byte StateIdle = 0;
	protected const byte StateReserved = 10;
	protected const byte StateFlushed = 10;
	protected int BlockSize;
	protected byte State;
	protected int Position;
	protected PieceTable buffer;
	protected bool dirty;
	public ChunkWriter(PieceTable table, char[] text, int blockSize)
	{
		int num = 64;
		BlockSize = blockSize;
		buffer = table;
		buffer.Text = text;
		buffer.Pieces = new PieceTable.Piece[num];
	}
	internal void AdvanceTo(int target)
	{
		// Records a gap piece with zero access and flags covering Position up to target, e.g.
		// Position 10 and target 25 give length 15. EndIndex is not checked against capacity here.
		buffer.Pieces[buffer.Span.EndIndex++].Assign((UnsignedAccessFlags)0u, (TokenFlags)0u, 0u, target - Position, 0);
		Position = target;
	}
	public void Write(TokenFlags flags, int start, int end, int extra)
	{
		this.WriteChunk((UnsignedAccessFlags)3221225472u, flags, 16777216u, start, end, extra);
	}
	internal void WriteChunk(UnsignedAccessFlags access, TokenFlags flags, uint value, int start, int end, int extra)
	{
		// Length is end minus start, not measured from Position, yet Position still jumps to end.
		// Room must already be reserved.
		buffer.Pieces[buffer.Span.EndIndex++].Assign(access, flags, value, end - start, extra);
		Position = end;
	}
	public void WriteMarker(FlagBits bits, int end, int extra)
	{
		// A marker spans from the current Position to end and carries its bits in the value field.
		this.WriteChunk((UnsignedAccessFlags)1073741824u, (TokenFlags)0u, (uint)bits, Position, end, extra);
	}
	public void WriteTag(TokenFlags flags, int start, int end)
	{
		this.WriteChunk((UnsignedAccessFlags)2147483648u, flags, 16777216u, start, end, 0);
	}
	public void WriteText(char[] text, int offset)
	{
		// The same array at the same offset needs no change.
		if (text == this.buffer.Text && offset == this.buffer.Span.CharOffset)
		{
			return;
		}
		this.buffer.Text = text;
		if (offset == this.buffer.Span.CharOffset)
		{
			return;
		}
		// Shifting CharOffset and Position by the same delta leaves Pending unchanged.
		int delta = offset - this.buffer.Span.CharOffset;
		this.AdvancePosition(delta);
	}
	public bool HasRoom(int count)
	{
		return this.buffer.Span.EndIndex + count <= this.buffer.Pieces.Length;
	}
	public void Flush()
	{
		this.State = 5;
		this.dirty = true;
		this.buffer.Position.InitFrom(this.buffer.Span);
	}
	private bool Grow(int count)
	{
		int size;
		// With BlockSize 1024, an array of 64, EndIndex 60 and count 10 give size max(128, 70) =
		// 128. An array of 600 gives 1024 and fails if EndIndex + count exceeds 1024.
		if (this.buffer.Pieces.Length > this.BlockSize / 2)
		{
			size = this.BlockSize;
		}
		else
		{
			size = Math.Max(this.buffer.Pieces.Length * 2, this.buffer.Span.EndIndex + count);
		}
		if (size - this.buffer.Span.EndIndex < count)
		{
			return false;
		}
		PieceTable.Piece[] array = new PieceTable.Piece[size];
		Array.Copy(this.buffer.Pieces, 0, array, 0, this.buffer.Span.EndIndex);
		this.buffer.Pieces = array;
		return true;
	}
	public ParseMode SetSink(ParseMode sink)
	{
		this.buffer.Host = sink;
		this.State = 5;
		this.dirty = true;
		return sink;
	}
	public ParseMode SetSinkWithMode(ParseMode sink, int length)
	{
		this.buffer.Host = sink;
		this.buffer.TotalLength = length;
		this.State = 5;
		this.dirty = true;
		return sink;
	}
	public bool Reserve(int count)
	{
		if (this.buffer.Span.EndIndex + count > this.buffer.Pieces.Length)
		{
			return this.Grow(count);
		}
		return true;
	}
	public bool TryAdvance(int count, int position)
	{
		// Reaching a different position needs one extra gap piece, so it is counted before the
		// capacity check.
		if (position != this.Position)
		{
			count++;
		}
		if (this.buffer.Span.EndIndex + count > this.buffer.Pieces.Length && !this.Grow(count))
		{
			return false;
		}
		if (position != this.Position)
		{
			this.AdvanceTo(position);
		}
		return true;
	}
	protected virtual void AdvancePosition(int delta)
	{
		this.buffer.Span.CharOffset += delta;
		this.buffer.Position.CharPosition += delta;
		this.Position += delta;
	}
	public virtual void Reset()
	{
		// An idle writer skips the table reset.
		if (this.State > 0)
		{
			this.buffer.Reset();
			this.Position = 0;
			this.dirty = false;
			this.State = 0;
		}
	}
	public void BeginAt(int offset)
	{
		this.buffer.Host = (ParseMode)2;
		this.State = 10;
		this.buffer.Span.CharOffset = offset;
		this.Position = offset;
	}
	public bool IsBusy()
	{
		return this.State != 0;
	}
	public PieceTable Output()
	{
		return this.buffer;
	}
	public int Pending()
	{
		// Characters written since the span's start offset.
		return this.Position - this.buffer.Span.CharOffset;
	}
	public bool IsDirty()
	{
		return this.dirty;
	}
}
