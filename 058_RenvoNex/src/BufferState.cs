/*
 * Splits characters from a token source into classified runs (text, spaces, tabs, line breaks,
 * other whitespace, no-break spaces) and writes each run's buffer range to a FragmentWriter, whose
 * output is exposed as Output. ReadResult drives the work: it refills Buffer through
 * Source.ReadBlock, moves Position toward Limit and passes runs to AddRun, and it returns once
 * Result holds something or a source condition must be reported. Consumed characters are released
 * with Source.Skip, and FlushStart tracks how far that release has gone. In compact mode,
 * AddUnwrappedRun rewrites lines: it turns leading '>' marks into a quoting level, drops one
 * leading space and joins a line that ends in a space onto the next. Reset reuses the instance for
 * a new string.
 */
using System;

internal class BufferState : IDisposable {
	private const FlagMask SpaceRun = (FlagMask)0x08000000;
	private const FlagMask NewLineRun = (FlagMask)0x10000000;
	private const FlagMask TabRun = (FlagMask)0x18000000;
	private const FlagMask OtherWhitespaceRun = (FlagMask)0x20000000;
	private const FlagMask SpecialRun = (FlagMask)0x28000000;
	private const FlagMask TextRun = (FlagMask)0x30000000;
	private const RenvoNex.Implementation.IO.Plain.PlainRunType QuotingLevelRun = RenvoNex.Implementation.IO.Plain.PlainRunType.QuotingLevel;
	private const PrintMode NeedMoreData = 0;
	private const PrintMode EndOfFile = (PrintMode)1;
	private const PrintMode EncodingChange = (PrintMode)3;

	/// <summary>
	/// Set once Source reports end of input; after that ReadResult works only with what is already
	/// buffered.
	/// </summary>
	protected bool awaitingClose;
	protected TokenReaderBase Source;
	/// <summary>
	/// True while the previous line ended in a space and its break was dropped, so the next line
	/// joins it unless its quoting level differs.
	/// </summary>
	protected bool InMarkup;
	/// <summary>
	/// The quoting level last announced by a marker, or the level of the line just ended; a marker
	/// is written only when RunCount differs from it.
	/// </summary>
	protected int LastTokenEnd;
	/// <summary>
	/// True when the last run on the line was spaces, which makes a following line break soft.
	/// </summary>
	protected bool HasPendingText;
	/// <summary>
	/// Counts the characters written on the current line after its '&gt;' marks; zero means there
	/// is no content yet, and only then can a quoting-level marker be written.
	/// </summary>
	protected int PendingLength;
	protected char[] Buffer;
	protected int Position;
	protected int Limit;
	/// <summary>
	/// The Buffer offset up to which Source has been told to Skip.
	/// </summary>
	protected int FlushStart;
	protected int RunCount;
	protected MethodBody Result;
	protected FragmentWriter Writer;
	protected bool IsStrict;
	protected bool UseCompact;
	/// <summary>
	/// The number of characters that must be buffered from Position before parsing; it becomes 2
	/// while a carriage return waits for its next character.
	/// </summary>
	protected int Step = 1;
	protected bool AtRunStart = true;
	/// <summary>
	/// Stays true only while the line so far is '-', '--' or '--' plus one space, so that the line
	/// keeps its hard break.
	/// </summary>
	protected bool AtLineStart = true;

	public BufferState(TokenReaderBase source, bool useCompact, bool isStrict, int bufferSize) {
		Source = source;
		Writer = new FragmentWriter(null, bufferSize);
		Result = (MethodBody)Writer.Output();
		UseCompact = useCompact;
		IsStrict = isStrict;
	}

	/// <summary>
	/// Result the runs are written to.
	/// </summary>
	public MethodBody Output {
		get {
			return Result;
		}
	}

	private void AddRun(FlagMask kind, int start, int end) {
		if(!UseCompact) {
			Writer.WriteTag(kind, start, end);
			return;
		}
		AddUnwrappedRun(kind, start, end);
	}

	private void AddUnwrappedRun(FlagMask kind, int start, int end) {
		// Example: 'word ' followed by a newline sets InMarkup and writes nothing, while '-- '
		// keeps the break because AtLineStart is true and PendingLength is 3.
		if(kind == NewLineRun) {
			if(HasPendingText && (!AtLineStart || PendingLength != 3)) {
				// trailing whitespace: soft line break
				InMarkup = true;
			}
			else {
				InMarkup = false;
				Writer.WriteTag(kind, start, end);
			}
			PendingLength = 0;
			HasPendingText = false;
			AtLineStart = true;
			AtRunStart = true;
			LastTokenEnd = RunCount;
			RunCount = 0;
			return;
		}

		if(kind == TabRun || kind == OtherWhitespaceRun) {
			// Tabs and other whitespace clear HasPendingText, so a line ending in a tab keeps its
			// break.
			if(PendingLength == 0 && LastTokenEnd != RunCount) {
				Writer.WriteMarker((uint)QuotingLevelRun, start, RunCount);
				LastTokenEnd = RunCount;
			}
			Writer.WriteTag(kind, start, end);
			PendingLength += end - start;
			HasPendingText = false;
			AtLineStart = false;
			AtRunStart = false;
			return;
		}

		if(kind == SpaceRun) {
			// One space right after the '>' marks is dropped; for example, '> text' emits only
			// 'text' at quoting level 1.
			if(PendingLength == 0 && AtRunStart) {
				start++;
				Writer.TryAdvance(1, start);
				// A joined line whose quoting level changed gets an explicit line feed instead of
				// being joined.
				if(InMarkup && LastTokenEnd != RunCount) {
					Writer.Write(NewLineRun, start, start, 10);
					Writer.WriteMarker((uint)QuotingLevelRun, start, RunCount);
					LastTokenEnd = RunCount;
				}
			}
			AtRunStart = false;
			if(start == end)
				return;
			if(PendingLength == 0 && LastTokenEnd != RunCount) {
				Writer.WriteMarker((uint)QuotingLevelRun, start, RunCount);
				LastTokenEnd = RunCount;
			}
			PendingLength += end - start;
			HasPendingText = true;
			Writer.WriteTag(kind, start, end);
			// A single space after '--' leaves AtLineStart set, so the line '-- ' is recognized.
			if(PendingLength != 3 || end - start != 1)
				AtLineStart = false;
			return;
		}

		if(kind == SpecialRun || kind == TextRun) {
			if(AtRunStart) {
				// count the quoting level at the start of the line
				while(start != end && Buffer[start] == '>') {
					RunCount++;
					start++;
				}
				Writer.TryAdvance(1, start);
				// A run made only of '>' leaves AtRunStart set, so marks split across runs keep
				// adding to RunCount.
				if(start != end) {
					AtRunStart = false;
					if(InMarkup && LastTokenEnd != RunCount) {
						Writer.Write(NewLineRun, start, start, 10);
						InMarkup = false;
					}
				}
			}
			if(start == end)
				return;
			if(PendingLength == 0 && LastTokenEnd != RunCount) {
				Writer.WriteMarker((uint)QuotingLevelRun, start, RunCount);
				LastTokenEnd = RunCount;
			}
			Writer.WriteTag(kind, start, end);
			PendingLength += end - start;
			HasPendingText = false;
			if(PendingLength > 2 || Buffer[start] != '-' || (end - start == 2 && Buffer[start + 1] != '-'))
				AtLineStart = false;
		}
	}

	/// <summary>
	/// Source must be a CharBuilder; all buffer and line state returns to its starting values.
	/// </summary>
	public void Reset(string text) {
		(Source as CharBuilder).SetText(text);
		awaitingClose = false;
		Buffer = null;
		FlushStart = 0;
		Position = 0;
		Limit = 0;
		Step = 1;
		Writer.Reset();
		HasPendingText = false;
		PendingLength = 0;
		AtRunStart = true;
		RunCount = 0;
		LastTokenEnd = 0;
		InMarkup = false;
		AtLineStart = true;
	}

	public PrintMode ReadResult() {
		// Characters parsed on the previous call are released before parsing continues.
		if(Writer.IsDirty()) {
			Source.Skip(Position - FlushStart);
			FlushStart = Position;
			Writer.Reset();
		}

		while(true) {
			bool exhausted = true;
			while(true) {
				if(Position + Step <= Limit) {
					exhausted = false;
					break;
				}
				if(awaitingClose)
					break;
				if(!Source.ReadBlock(ref Buffer, ref FlushStart, ref Position, ref Limit))
					return NeedMoreData;
				Writer.WriteText(Buffer, FlushStart);
				StreamTextReader streamReader = Source as StreamTextReader;
				if(streamReader != null && streamReader.IsEndOfData()) {
					streamReader.SetEndOfData(false);
					return (PrintMode)Writer.SetSinkWithMode((Priority2)EncodingChange, streamReader.CurrentEncoding().CodePage);
				}
				if(Source.EndOfInput())
					awaitingClose = true;
				// Reading stops once the span buffered from FlushStart reaches Source.Position(),
				// or once no more input will come.
				if(awaitingClose || Limit - FlushStart >= Source.Position())
					break;
			}

			char ch = Buffer[Position];
			WindowStyle charClass = CharClassifier.GetCharFlags(ch);
			// Characters without flags are skipped and are never written into a run.
			if(CharClassifier.HasNoFlags(charClass) || Step > 1) {
				while(CharClassifier.HasNoFlags(charClass) && Position < Limit) {
					ch = Buffer[++Position];
					charClass = CharClassifier.GetCharFlags(ch);
				}
				// Characters skipped by HasNoFlags are squeezed out so the Step characters needed sit
				// right after the current one.
				if(Step > 1 && Position + 1 < Limit) {
					// gather the characters still needed right after the current one
					int read = Position + 1;
					int write = Position + 1;
					while(read < Limit && write < Position + Step) {
						char next = Buffer[read];
						if(!CharClassifier.HasNoFlags(CharClassifier.GetCharFlags(next))) {
							if(read != write) {
								Buffer[write] = next;
								Buffer[read] = '\0';
							}
							write++;
						}
						read++;
					}
					// If the buffer end comes first, the gathered characters move to the end of
					// Buffer and everything before them is released. Example: Position 10, Limit
					// 14, Step 2 and nothing flagged after the carriage return give count 1, so
					// the carriage return moves to 13.
					if(read == Limit && Position + Step > write) {
						int count = write - Position;
						Array.Copy(Buffer, Position, Buffer, Limit - count, count);
						Position = Limit - count;
						Source.Skip(Position - FlushStart);
						FlushStart = Position;
					}
				}
				// With too few characters buffered, the loop reads again if reading hadn't
				// stopped, or reports end of file when everything is consumed and the writer is
				// idle. Otherwise it parses on with Step reset, so a lone carriage return at the
				// end of input becomes a line break.
				if(Position + Step > Limit) {
					if(!exhausted)
						continue;
					if(Position == Limit && !Writer.IsBusy() && awaitingClose)
						return (PrintMode)Writer.SetSink((Priority2)EndOfFile);
				}
				Step = 1;
			}

			int runStart = Position;
			Writer.BeginAt(runStart);
			while(Writer.TryAdvance(9, runStart)) {
				while(CharClassifier.ltl(charClass)) {
					ch = Buffer[++Position];
					charClass = CharClassifier.GetCharFlags(ch);
				}

				// An ltx character ends the pending text and forms its own TextRun, together with
				// any no-break-space characters that follow it.
				if(CharClassifier.ltx(charClass)) {
					if(Position != runStart)
						AddRun(TextRun, runStart, Position);
					runStart = Position;
					do {
						ch = Buffer[++Position];
						charClass = CharClassifier.GetCharFlags(ch);
					} while(CharClassifier.HasNoBreakSpaceFlag(charClass));
					AddRun(TextRun, runStart, Position);
					runStart = Position;
				}
				else if(CharClassifier.HasWhitespaceFlag(charClass)) {
					if(Position != runStart)
						AddRun(TextRun, runStart, Position);
					runStart = Position;
					// A single space followed by non-whitespace becomes a one-character SpaceRun
					// without a call to ParseWhitespace.
					if(ch == ' ') {
						char next = Buffer[Position + 1];
						WindowStyle nextClass = CharClassifier.GetCharFlags(next);
						if(!CharClassifier.HasWhitespaceFlag(nextClass)) {
							ch = next;
							charClass = nextClass;
							Position++;
							AddRun(SpaceRun, runStart, Position);
							runStart = Position;
							continue;
						}
					}
					ParseWhitespace(ch, charClass);
					// A waiting carriage return ends the pass; Position stays on it, so it is
					// parsed again after more input arrives.
					if(Step > 1)
						break;
					ch = Buffer[Position];
					charClass = CharClassifier.GetCharFlags(ch);
					runStart = Position;
				}
				else if(CharClassifier.HasNoBreakSpaceFlag(charClass)) {
					if(Position != runStart)
						AddRun(TextRun, runStart, Position);
					runStart = Position;
					do {
						ch = Buffer[++Position];
						charClass = CharClassifier.GetCharFlags(ch);
					} while(CharClassifier.HasNoBreakSpaceFlag(charClass));
					AddRun(SpecialRun, runStart, Position);
					runStart = Position;
				}
				else {
					if(Position != runStart)
						AddRun(TextRun, runStart, Position);
					// Reaching Limit ends the pass; otherwise, characters without flags are
					// skipped and left out of every run.
					if(Position >= Limit)
						break;
					do {
						ch = Buffer[++Position];
						charClass = CharClassifier.GetCharFlags(ch);
					} while(CharClassifier.HasNoFlags(charClass) && Position < Limit);
					runStart = Position;
				}
			}

			// A pass that wrote nothing releases what it consumed and loops for more input.
			if(!Result.IsEmpty) {
				Writer.Flush();
				return Result.GetState();
			}
			Writer.Reset();
			Source.Skip(Position - FlushStart);
			FlushStart = Position;
		}
	}

	/// <summary>
	/// Writes one run per whitespace group: tabs, a line feed, a CRLF or lone carriage return,
	/// spaces, or another whitespace character followed by vertical tabs and form feeds.
	/// </summary>
	private void ParseWhitespace(char ch, WindowStyle charClass) {
		int runStart = Position;
		do {
			switch(ch) {
				case '\t':
					do {
						ch = Buffer[++Position];
					} while(ch == '\t');
					AddRun(TabRun, runStart, Position);
					break;
				case '\n':
					ch = Buffer[++Position];
					AddRun(NewLineRun, runStart, Position);
					break;
				case '\r':
					// Example: '\r\n' yields one two-character NewLineRun.
					if(Buffer[Position + 1] == '\n') {
						Position++;
						ch = Buffer[++Position];
						AddRun(NewLineRun, runStart, Position);
					}
					else if(CharClassifier.HasNoFlags(CharClassifier.GetCharFlags(Buffer[Position + 1])) && (!awaitingClose || Position + 1 < Limit)) {
						// the character after the carriage return is not available yet
						Step = 2;
					}
					else {
						ch = Buffer[++Position];
						AddRun(NewLineRun, runStart, Position);
					}
					break;
				case ' ':
					do {
						ch = Buffer[++Position];
					} while(ch == ' ');
					AddRun(SpaceRun, runStart, Position);
					break;
				default:
					do {
						ch = Buffer[++Position];
					} while(ch == '\v' || ch == '\f');
					AddRun(OtherWhitespaceRun, runStart, Position);
					break;
			}
			// The loop goes on while the next character is whitespace, the writer accepts more and
			// no carriage return is waiting.
			charClass = CharClassifier.GetCharFlags(ch);
			runStart = Position;
		} while(CharClassifier.HasWhitespaceFlag(charClass) && Writer.TryAdvance(4, runStart) && Step == 1);
	}

	/// <summary>
	/// Disposes the source and drops every reference; the instance is not usable afterwards.
	/// </summary>
	void IDisposable.Dispose() {
		if(Source != null)
			((IDisposable)Source).Dispose();
		Source = null;
		Buffer = null;
		Result = null;
		Writer = null;
		GC.SuppressFinalize(this);
	}
}
