/*
 * Splits buffered text from a scanner into word, punctuation, space, tab, newline and
 * other-whitespace tokens and hands them to a ParseWriter, returning one output view per ReadNext
 * call. ReadNext refills the buffer through Source.ReadBuffer, skips null-class characters, then
 * runs a classification loop that passes whitespace runs to ReadWhitespace. Every token goes
 * through AddToken, which writes it directly or, when the state machine is on, through
 * AddQuotedToken. AddQuotedToken counts leading '>' characters per line into quote-level nodes.
 * Position, TokenStart and Limit persist between calls, and Stride carries a pending carriage
 * return from one pass to the next.
 */
using System;
internal class TokenReader : IDisposable
{
	protected bool Paused;
	protected TextScanner Source;
	protected bool InComment;
	protected int LastMark;
	protected bool InText;
	/// <summary>
	/// Length of tokens added on the current line after its '&gt;' prefix; Space tokens return
	/// early and are never counted.
	/// </summary>
	protected int PendingLength;
	protected char[] Buffer;
	protected int Position;
	protected int Limit;
	protected int TokenStart;
	/// <summary>
	/// Number of characters ReadNext needs past Position before tokenizing. ReadWhitespace sets it
	/// to 2 when a '\r' is followed by a null-class character, so the next real character can
	/// decide between CR and CRLF.
	/// </summary>
	protected int Stride = 1;
	protected bool AllowNewline = true;
	/// <summary>
	/// Count of '&gt;' characters stripped at the start of the current line; LastMark holds the
	/// count last written as a QuoteLevel node.
	/// </summary>
	protected int EmitCount;
	protected bool IsPlain = true;
	protected FallbackSourceView OutputTree;
	protected ParseWriter Writer;
	protected bool IgnoreWhitespace;
	protected bool UseStateMachine;
	public TokenReader(TextScanner source, bool useStateMachine, bool ignoreWhitespace, int capacity)
	{
		Source = source;
		Writer = new ParseWriter((char[])null, capacity);
		OutputTree = Writer.GetView();
		UseStateMachine = useStateMachine;
		IgnoreWhitespace = ignoreWhitespace;
	}
	public FallbackSourceView View
	{
		get
		{
			return OutputTree;
		}
	}
	/// <summary>
	/// With the state machine off, tokens go to the writer unchanged.
	/// </summary>
	private void AddToken(TokenFlags kind, int start, int end)
	{
		if (!UseStateMachine)
		{
			Writer.AddToken(kind, start, end);
		}
		else
		{
			AddQuotedToken(kind, start, end);
		}
	}
	private void AddQuotedToken(TokenFlags kind, int start, int end)
	{
		switch (kind)
		{
			// In state-machine mode spaces are dropped and do not change line state.
			case TokenFlags.Space:
				{
					return;
				}

			case TokenFlags.NewLine:
				{
					// A line that ends after an other-whitespace token has its newline held back
					// and InComment set, unless IsPlain held with exactly three characters. For
					// example, a "--" word then a one-character run gives PendingLength 3, so the
					// newline is written.
					if (!InText || (IsPlain && PendingLength == 3))
					{
						InComment = false;
						Writer.AddToken(kind, start, end);
					}
					else
					{
						InComment = true;
					}
					PendingLength = 0;
					InText = false;
					IsPlain = true;
					AllowNewline = true;
					// The ending line's depth becomes LastMark, so a next line with the same
					// number of '>' writes no new QuoteLevel node.
					LastMark = EmitCount;
					EmitCount = 0;
					return;
				}

			case TokenFlags.Tab:
				{
					// The first content of a line whose depth differs from LastMark writes a
					// QuoteLevel node carrying EmitCount.
					if (PendingLength == 0 && LastMark != EmitCount)
					{
						Writer.AddNode(NodeKind.QuoteLevel, start, EmitCount);
						LastMark = EmitCount;
					}
					Writer.AddToken(kind, start, end);
					PendingLength += end - start;
					InText = false;
					IsPlain = false;
					AllowNewline = false;
					return;
				}

			case TokenFlags.FormFeed:
				{
					if (PendingLength == 0 && AllowNewline)
					{
						// At line start the first character of the run is dropped from the token.
						start++;
						Writer.Mark(1, start);
						if (InComment && LastMark != EmitCount)
						{
							// A held-back newline is replayed as a zero-width NewLine only when
							// the quote depth changed.
							Writer.AddToken(TokenFlags.NewLine, start, start, 10);
							Writer.AddNode(NodeKind.QuoteLevel, start, EmitCount);
							LastMark = EmitCount;
						}
					}
					AllowNewline = false;
					if (start == end)
					{
						return;
					}
					if (PendingLength == 0 && LastMark != EmitCount)
					{
						Writer.AddNode(NodeKind.QuoteLevel, start, EmitCount);
						LastMark = EmitCount;
					}
					PendingLength += end - start;
					InText = true;
					Writer.AddToken(kind, start, end);
					if (PendingLength != 3 || end - start != 1)
					{
						IsPlain = false;
					}
					return;
				}

			case TokenFlags.Punctuation:
			case TokenFlags.Word:
				{
					if (AllowNewline)
					{
						// '>' characters are stripped and counted only while still at line start.
						// For ">>hi", EmitCount becomes 2 and the token covers only "hi".
						while (start != end && Buffer[start] == '>')
						{
							EmitCount++;
							start++;
						}
						Writer.Mark(1, start);
						if (start != end)
						{
							AllowNewline = false;
							if (InComment && LastMark != EmitCount)
							{
								Writer.AddToken(TokenFlags.NewLine, start, start, 10);
								InComment = false;
							}
						}
					}
					if (start == end)
					{
						return;
					}
					if (PendingLength == 0 && LastMark != EmitCount)
					{
						Writer.AddNode(NodeKind.QuoteLevel, start, EmitCount);
						LastMark = EmitCount;
					}
					Writer.AddToken(kind, start, end);
					PendingLength += end - start;
					InText = false;
					// IsPlain survives only for a leading "-" or "--" token within two characters;
					// "-x" clears it.
					if (PendingLength <= 2 && Buffer[start] == '-')
					{
						if (end - start != 2 || Buffer[start + 1] == '-')
						{
							return;
						}
					}
					IsPlain = false;
					return;
				}
		}
	}
	/// <summary>
	/// Source must be a ChunkStore here, or the cast yields null and the call throws. All buffer
	/// and per-line state returns to its initial values.
	/// </summary>
	public void Reset(string text)
	{
		((object)Source as ChunkStore).SetText(text);
		Paused = false;
		Buffer = null;
		TokenStart = 0;
		Position = 0;
		Limit = 0;
		Stride = 1;
		Writer.Reset();
		InText = false;
		PendingLength = 0;
		AllowNewline = true;
		EmitCount = 0;
		LastMark = 0;
		InComment = false;
		IsPlain = true;
	}
	public ISourceItem ReadNext()
	{
		char current;
		AccessMask flags;
		int start;
		// Output from the previous call is discarded, and the characters it consumed are reported
		// to Source.Skip.
		if (Writer.HasOutput())
		{
			Source.Skip(Position - TokenStart);
			TokenStart = Position;
			Writer.Reset();
		}
		while (true)
		{
			bool loaded = true;
			while (true)
			{
				// Refill loop: it stops once Stride characters are buffered. loaded stays true
				// only if this pass refilled.
				if (Position + Stride <= Limit)
				{
					loaded = false;
					break;
				}
				if (Paused)
				{
					break;
				}
				if (!Source.ReadBuffer(ref Buffer, ref TokenStart, ref Position, ref Limit))
				{
					return ISourceItem.None;
				}
				Writer.SetBuffer(Buffer, TokenStart);
				BufferedTextReader reader = (object)Source as BufferedTextReader;
				if (reader != null && reader.IsAtEnd())
				{
					// The flag is cleared, so the next call continues reading after the
					// encoding-change item is returned.
					reader.SetAtEnd(false);
					return Writer.Complete(ISourceItem.EncodingChanged, reader.CurrentEncoding().CodePage);
				}
				if (Source.IsEndReached())
				{
					Paused = true;
				}
				// Refilling stops when the source is paused or the buffered span reaches
				// Source.CurrentPosition().
				if (Paused || Limit - TokenStart >= Source.CurrentPosition())
				{
					break;
				}
			}

			current = Buffer[Position];
			flags = CharClassifier.GetCharFlags(current);
			bool skipped = CharClassifier.IsNull(flags);
			while (CharClassifier.IsNull(flags) && Position < Limit)
			{
				current = Buffer[++Position];
				flags = CharClassifier.GetCharFlags(current);
			}
			if (skipped || Stride > 1)
			{
				// Non-null characters after Position are moved left until Stride characters sit
				// together, and each vacated slot becomes '\0'. If the buffer runs out first, the
				// kept characters move to its end and the prefix is skipped, so the next refill
				// can append to them.
				if (Stride > 1 && Position + 1 < Limit)
				{
					int read = Position + 1;
					int write = Position + 1;
					while (read < Limit && write < Position + Stride)
					{
						char next = Buffer[read];
						if (!CharClassifier.IsNull(CharClassifier.GetCharFlags(next)))
						{
							if (read != write)
							{
								Buffer[write] = next;
								Buffer[read] = '\0';
							}
							write++;
						}
						read++;
					}
					if (read == Limit && Position + Stride > write)
					{
						Array.Copy(Buffer, Position, Buffer, Limit - (write - Position), write - Position);
						Position = Limit - (write - Position);
						Source.Skip(Position - TokenStart);
						TokenStart = Position;
					}
				}
				if (Position + Stride > Limit)
				{
					// If nothing was loaded this pass, the loop continues to load more data
					// instead of tokenizing a partial sequence.
					if (!loaded)
					{
						continue;
					}
					if (Position == Limit && !Writer.HasPending() && Paused)
					{
						return Writer.Complete(ISourceItem.EndOfFile);
					}
				}
				Stride = 1;
			}

			start = Position;
			Writer.Begin(start);
			// The loop runs only while the writer's Mark(9, start) call returns true.
			while (Writer.Mark(9, start))
			{
				while (CharClassifier.IsLetter(flags))
				{
					current = Buffer[++Position];
					flags = CharClassifier.GetCharFlags(current);
				}
				// A word-start character opens a token that absorbs the punctuation after it; the
				// token is emitted as Word.
				if (CharClassifier.StartsWord(flags))
				{
					if (Position != start)
					{
						AddToken(TokenFlags.Word, start, Position);
					}
					start = Position;
					do
					{
						current = Buffer[++Position];
						flags = CharClassifier.GetCharFlags(current);
					}
					while (CharClassifier.IsPunctuation(flags));
					AddToken(TokenFlags.Word, start, Position);
					start = Position;
				}
				else if (CharClassifier.HasWhitespaceFlag(flags))
				{
					if (Position != start)
					{
						AddToken(TokenFlags.Word, start, Position);
					}
					start = Position;
					// A single space followed by non-whitespace is emitted directly, which avoids
					// a ReadWhitespace call.
					if (current == ' ')
					{
						char next = Buffer[Position + 1];
						AccessMask nextFlags = CharClassifier.GetCharFlags(next);
						if (!CharClassifier.HasWhitespaceFlag(nextFlags))
						{
							current = next;
							flags = nextFlags;
							Position++;
							AddToken(TokenFlags.Space, start, Position);
							start = Position;
							continue;
						}
					}
					ReadWhitespace(current, flags);
					// A '\r' is pending, so the loop exits and the outer loop loads the next
					// character.
					if (Stride > 1)
					{
						break;
					}
					current = Buffer[Position];
					flags = CharClassifier.GetCharFlags(current);
					start = Position;
				}
				else if (CharClassifier.IsPunctuation(flags))
				{
					if (Position != start)
					{
						AddToken(TokenFlags.Word, start, Position);
					}
					start = Position;
					do
					{
						current = Buffer[++Position];
						flags = CharClassifier.GetCharFlags(current);
					}
					while (CharClassifier.IsPunctuation(flags));
					AddToken(TokenFlags.Punctuation, start, Position);
					start = Position;
				}
				else
				{
					if (Position != start)
					{
						AddToken(TokenFlags.Word, start, Position);
					}
					// Characters in no class are skipped together with any null-class characters
					// after them.
					if (Position >= Limit)
					{
						break;
					}
					do
					{
						current = Buffer[++Position];
						flags = CharClassifier.GetCharFlags(current);
					}
					while (CharClassifier.IsNull(flags) && Position < Limit);
					start = Position;
				}
			}

			// Any produced output is returned. Otherwise the consumed span is skipped and reading
			// continues.
			if (!OutputTree.AtEnd())
			{
				Writer.Flush();
				return OutputTree.Source();
			}
			Writer.Reset();
			Source.Skip(Position - TokenStart);
			TokenStart = Position;
		}
	}
	private void ReadWhitespace(char current, AccessMask flags)
	{
		int start = Position;
		do
		{
			switch (current)
			{
				case '\t':
					{
						do
						{
							current = Buffer[++Position];
						}
						while (current == '\t');
						AddToken(TokenFlags.Tab, start, Position);
						break;
					}

				case '\n':
					{
						current = Buffer[++Position];
						AddToken(TokenFlags.NewLine, start, Position);
						break;
					}

				case '\r':
					{
						// CRLF becomes one NewLine. A '\r' before a null-class character, with
						// more input possible, emits nothing and leaves Position on the '\r'. Any
						// other '\r' is a lone newline.
						if (Buffer[Position + 1] == '\n')
						{
							Position++;
							current = Buffer[++Position];
							AddToken(TokenFlags.NewLine, start, Position);
						}
						else if (CharClassifier.IsNull(CharClassifier.GetCharFlags(Buffer[Position + 1])) && (!Paused || Position + 1 < Limit))
						{
							Stride = 2;
						}
						else
						{
							current = Buffer[++Position];
							AddToken(TokenFlags.NewLine, start, Position);
						}
						break;
					}

				case ' ':
					{
						do
						{
							current = Buffer[++Position];
						}
						while (current == ' ');
						AddToken(TokenFlags.Space, start, Position);
						break;
					}

				default:
					{
						do
						{
							current = Buffer[++Position];
						}
						while (current == '\v' || current == '\f');
						AddToken(TokenFlags.FormFeed, start, Position);
						break;
					}
			}
			// The run continues while whitespace follows, Mark(4) agrees and no '\r' is pending.
			flags = CharClassifier.GetCharFlags(current);
			start = Position;
		}
		while (CharClassifier.HasWhitespaceFlag(flags) && Writer.Mark(4, start) && Stride == 1);
	}
	void IDisposable.Dispose()
	{
		// Disposes the source and drops all references, so the reader cannot be used afterwards.
		if (Source != null)
		{
			((IDisposable)Source).Dispose();
		}
		Source = null;
		Buffer = null;
		OutputTree = null;
		Writer = null;
		GC.SuppressFinalize(this);
	}
}
