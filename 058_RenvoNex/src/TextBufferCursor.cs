/// <summary>
/// Reads the piece that table.Position currently points at. Every accessor indexes Pieces with
/// PieceIndex, so the position must be valid before any call.
/// </summary>
internal struct TextBufferCursor
{
	private PieceTable table;

	internal TextBufferCursor(PieceTable table)
	{
		this.table = table;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int CurrentIndex()
	{
		return table.Position.PieceIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public UnsignedAccessFlags CurrentTag()
	{
		return table.Pieces[table.Position.PieceIndex].Kind();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TokenFlags CurrentKind()
	{
		return table.Pieces[table.Position.PieceIndex].Category();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsTagNone()
	{
		return table.Pieces[table.Position.PieceIndex].Kind() == UnsignedAccessFlags.None;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsTagFlagged()
	{
		return table.Pieces[table.Position.PieceIndex].Kind() == UnsignedAccessFlags.Write;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsTagNegative()
	{
		return table.Pieces[table.Position.PieceIndex].Kind() == UnsignedAccessFlags.Read;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsTagMixed()
	{
		return table.Pieces[table.Position.PieceIndex].Kind() == UnsignedAccessFlags.ReadWrite;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char[] Buffer()
	{
		return table.Text;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Offset()
	{
		return table.Position.CharPosition;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Length()
	{
		return table.Pieces[table.Position.PieceIndex].Length();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Extent()
	{
		return table.Pieces[table.Position.PieceIndex].Value();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public uint Flags()
	{
		return table.Pieces[table.Position.PieceIndex].Tag();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int CurrentCode()
	{
		return Extent();
	}

	/// <summary>
	/// Negative pieces report their stored length. Mixed pieces report how many UTF-16 units their
	/// code needs, for example 2 for a code that needs a surrogate pair. Every other kind reports
	/// 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int ComputeLength()
	{
		if (IsTagNegative())
		{
			return Length();
		}
		if (IsTagMixed())
		{
			return PieceTable.CodePointUnitCount(CurrentCode());
		}
		return 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Amount()
	{
		return table.Pieces[table.Position.PieceIndex].Value();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char CurrentChar()
	{
		// For a Mixed piece the first char is the high surrogate computed from the code. For other
		// kinds it is read from the shared text buffer.
		if (!IsTagMixed())
		{
			return Buffer()[Offset()];
		}
		return PieceTable.ToHighSurrogate(CurrentCode());
	}

	[System.Runtime.CompilerServices.SpecialName]
	public char LastChar()
	{
		if (IsTagMixed())
		{
			return PieceTable.ToLowSurrogate(CurrentCode());
		}
		// Gives the last char of the span, at Offset + Length - 1, so Length must be at least 1.
		return Buffer()[Offset() + Length() - 1];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsCurrentSmallKind()
	{
		// Kinds whose value is at most 536870912 (0x20000000) count as small.
		return (uint)CurrentKind() <= 536870912u;
	}

	public static bool IsSmallKind(TokenFlags kind)
	{
		return (uint)kind <= 536870912u;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool TryAdvance()
	{
		return table.IsAtSegmentEnd(ref table.Position);
	}

	public int Read(char[] buffer, int offset, int count)
	{
		// Advances the offset within the piece by the number of chars actually read, so repeated
		// calls continue where the last one ended.
		int read = table.ReadCurrentChars(ref table.Position, buffer, offset, count);
		table.Position.OffsetInPiece += read;
		return read;
	}

	public void WriteTo(ITextSink sink)
	{
		int index = table.Position.PieceIndex;
		PieceTable.Piece[] pieces = table.Pieces;
		UnsignedAccessFlags kind = pieces[index].Kind();
		if (kind == UnsignedAccessFlags.Read)
		{
			sink.Write(table.Text, table.Position.CharPosition, pieces[index].Length());
		}
		else if (kind == UnsignedAccessFlags.ReadWrite)
		{
			sink.Write(pieces[index].Value());
		}
	}

	public string ReadString(int maxLength)
	{
		int index = table.Position.PieceIndex;
		PieceTable.Piece[] pieces = table.Pieces;
		UnsignedAccessFlags kind = pieces[index].Kind();
		if (kind == UnsignedAccessFlags.Read)
		{
			return new string(table.Text, table.Position.CharPosition, System.Math.Min(maxLength, pieces[index].Length()));
		}
		if (kind != UnsignedAccessFlags.ReadWrite)
		{
			// Kinds other than Negative and Mixed give an empty string.
			return "";
		}
		// A Mixed code that fits one UTF-16 unit is returned directly. Longer codes are extracted
		// through a one-piece range starting at the current piece.
		if (ComputeLength() == 1)
		{
			char c = this.CurrentChar();
			return c.ToString();
		}
		PieceTable.Range range = default(PieceTable.Range);
		range.Assign(index, table.Position.CharPosition);
		range.EndIndex = range.StartIndex + 1;
		return table.ExtractString(ref range, maxLength);
	}
}
