/*
 * Turns a stream of decoded RTF tokens into calls on a writer, one token per Process call. A
 * header from the resource is written before the first token is handled, and a trailer when the
 * finishing token arrives. HandleToken sends group opens and closes, control words and text to
 * handlers that share a FrameStack of per-group kind and flag. The first control word in a group
 * sets that group's kind: field, field instruction, field result or picture. It can also mark the
 * group as skipped, which makes everything nested inside it ignored until the group closes. When
 * an instruction group closes, its collected text is parsed into a link, a picture path or a
 * symbol. An open link or picture is then finished when its field frame closes.
 */
using RenvoNex.Implementation.IO.Rtf;
using System;
using System.IO;

internal class UrlRequestWriter : ParseResult, IDisposable
{
	private bool finished;
	/// <summary>
	/// True right after a brace opens, so only the group's first control word (after an optional
	/// kind-1 word) can classify it.
	/// </summary>
	private bool atGroupStart;
	private bool linkOpen;
	private bool starred;
	private string picturePath;
	private bool pictureOpen;
	private ResourceBase resource;
	private bool contentStarted;
	private ConnectionOptions2 writer;
	private BlockDecoder decoder;
	private int pictureWidth;
	private int pictureHeight;
	private CharBuffer fieldText;
	/// <summary>
	/// Set when a field instruction wrote a symbol, so that field's result group is skipped instead
	/// of printed a second time.
	/// </summary>
	private bool symbolWritten;
	private bool started;
	private FrameStack frames;
	private bool emitOption;
	private TextBuffer linkText;

	internal UrlRequestWriter(BlockDecoder decoder, ConnectionOptions2 writer, ResourceBase resource, bool emitOption, Stream stream, bool ownsStream, int capacity)
	{
		this.emitOption = emitOption;
		this.writer = writer;
		this.decoder = decoder;
		this.resource = resource;
		// The FrameStack starts with room for 128 saved frames and doubles when full.
		frames = new FrameStack(128);
	}

	/// <summary>
	/// Runs just before a group's frame is popped. It compares the closing frame's kind with
	/// PeekKind, the enclosing frame's kind, so only the outermost frame of a run of same-kind
	/// frames acts.
	/// </summary>
	private void EndFrame()
	{
		CharSegment argument;
		bool isLocal;
		BodyFormat symbolFont;
		char symbolChar;
		short symbolSize;
		RtfResultType kind = frames.Kind;
		switch (kind)
		{
			case RtfResultType.Field:
				if (frames.PeekKind == RtfResultType.Field)
				{
					return;
				}
				symbolWritten = false;
				if (pictureOpen)
				{
					// A field picture takes its size from any picture group inside it, because a
					// Picture frame closing while pictureOpen is true only updates these fields
					// and writes nothing.
					Operand width = new Operand(ImportanceScore.Twips, pictureWidth);
					Operand height = new Operand(ImportanceScore.Twips, pictureHeight);
					if (picturePath != null && picturePath.Length != 0)
					{
						writer.WriteTagValue(picturePath, null, height.Format(), width.Format());
					}
					pictureOpen = false;
					picturePath = null;
					return;
				}
				if (!linkOpen)
				{
					return;
				}
				// A link whose captured text is empty is cleared rather than written as an open
				// tag.
				if (linkText.IsEmpty())
				{
					writer.ClearTag();
				}
				else
				{
					writer.WriteOpenTag();
				}
				linkOpen = false;
				return;
			case RtfResultType.FieldResult:
				return;
			case RtfResultType.FieldInstruction:
				// Instruction text is only parsed when the instruction group sits directly in a
				// field frame.
				if (frames.PeekKind != RtfResultType.Field)
				{
					return;
				}
				if (CharCodes.TryParse(ref fieldText, out isLocal, out argument))
				{
					if (isLocal)
					{
						fieldText.Clear();
						return;
					}
					// A new link closes any link still open from an earlier field before it sets
					// its own tag.
					if (linkOpen)
					{
						if (linkText.IsEmpty())
						{
							writer.ClearTag();
						}
						else
						{
							writer.WriteOpenTag();
						}
						linkOpen = false;
						linkText.Clear();
					}
					argument.TrimEnd();
					if (argument.Length != 0)
					{
						string url = argument.ToString();
						// Spaces are escaped, so "a b.htm" becomes "a%20b.htm".
						if (url.IndexOf(' ') != -1)
						{
							url = url.Replace(" ", "%20");
						}
						writer.SetTag(url);
						linkOpen = true;
						if (linkText == null)
						{
							linkText = new TextBuffer();
						}
						linkText.Start(url);
					}
					fieldText.Clear();
					return;
				}
				if (CharCodes.TryParse(ref fieldText, out argument))
				{
					argument.TrimEnd();
					if (argument.Length != 0)
					{
						string path = argument.ToString();
						if (path.IndexOf(' ') != -1)
						{
							path = path.Replace(" ", "%20");
						}
						pictureOpen = true;
						picturePath = path;
						pictureHeight = 0;
						pictureWidth = 0;
					}
				}
				else if (CharCodes.TryParse(ref fieldText, out symbolFont, out symbolChar, out symbolSize))
				{
					writer.WriteCodePoint(symbolChar, symbolFont);
					symbolWritten = true;
				}
				fieldText.Clear();
				return;
			case RtfResultType.Picture:
				// A picture group writes a size-only tag unless it is nested in another picture or
				// a field picture is waiting for these dimensions.
				if (frames.PeekKind == RtfResultType.Picture || pictureOpen)
				{
					return;
				}
				Operand frameWidth = new Operand(ImportanceScore.Twips, pictureWidth);
				Operand frameHeight = new Operand(ImportanceScore.Twips, pictureHeight);
				writer.WriteTagValue((string)null, (string)null, frameHeight.Format(), frameWidth.Format());
				return;
			default:
				return;
		}
	}

	public override bool IsComplete()
	{
		if (!finished)
		{
			Process();
		}
		return finished;
	}

	private void HandleToken(ushort token)
	{
		// The writer is reset and the header is written once, before the first token of any kind.
		if (!started)
		{
			writer.Discard();
			if (resource != null && resource.HasHost())
			{
				resource.WriteTo(true, writer);
			}
			started = true;
		}
		switch (token)
		{
			case 1:
				Finish();
				return;
			case 2:
				OpenGroup();
				return;
			case 3:
				CloseGroup();
				return;
			case 4:
				SkipChunk(decoder.TableSet());
				return;
			case 5:
				HandleControlWords(decoder.TableSet());
				return;
			case 7:
				HandleText(decoder.TableSet());
				return;
		}
	}

	/// <summary>
	/// While a skipped group is open, only the depth is counted and no frame is pushed.
	/// </summary>
	private void OpenGroup()
	{
		if (frames.MarkedDepth != 0)
		{
			frames.Depth++;
			return;
		}
		frames.Push();
		atGroupStart = true;
		starred = false;
	}

	private void SkipChunk(ChunkDecoder chunk)
	{
	}

	private void CloseGroup()
	{
		// Closes inside a skipped group only undo the depth count. The close that brings Depth
		// back to MarkedDepth ends skipping and is then handled normally, so the marked group's
		// own frame is popped. Example: marked at 3, open to 4, close to 3, close clears the mark
		// and pops to 2.
		if (frames.MarkedDepth != 0)
		{
			if (frames.Depth != frames.MarkedDepth)
			{
				frames.Depth--;
				return;
			}
			frames.MarkedDepth = 0;
		}
		atGroupStart = false;
		// A close with Depth 0 has no matching open and is ignored.
		if (frames.Depth > 0)
		{
			EndFrame();
			frames.Pop();
		}
	}

	private void Finish()
	{
		writer.FlushPending();
		if (resource != null && resource.HasUserName())
		{
			resource.WriteTo(false, writer);
		}
		writer.WriteBufferedText();
		// Once finished is set, Process and IsComplete stop reading tokens.
		finished = true;
	}

	private void HandleControlWords(ChunkDecoder chunk)
	{
		if (frames.MarkedDepth != 0 && frames.Depth >= frames.MarkedDepth)
		{
			return;
		}
		// The whole chunk is walked word by word, but a word that marks the group skipped returns
		// at once, so the rest of the chunk is dropped.
		ChunkDecoder.ChunkCursor cursor = chunk.Cursor().AsCopy();
		while (cursor.MoveNext())
		{
			RecordCursor word = cursor.Iterator();
			if (atGroupStart)
			{
				if (word.GetKind() == 1)
				{
					starred = true;
					continue;
				}
				atGroupStart = false;
				switch (word.GetKind())
				{
					// These kinds always mark the group skipped.
					case 15:
					case 24:
					case 200:
					case 245:
					case 314:
						frames.Mark();
						return;
					case 29:
						// Kind 29 starts a field only in a plain or result frame; elsewhere the
						// group keeps its kind and the rest of the chunk is ignored.
						if (frames.Kind == RtfResultType.None || frames.Kind == RtfResultType.FieldResult)
						{
							frames.Kind = RtfResultType.Field;
						}
						return;
					case 49:
						if (frames.Kind != RtfResultType.None && frames.Kind != RtfResultType.FieldResult)
						{
							frames.Mark();
							return;
						}
						frames.Kind = RtfResultType.Picture;
						pictureHeight = 0;
						pictureWidth = 0;
						continue;
					case 174:
					case 251:
						if (frames.Kind == RtfResultType.None)
						{
							frames.Mark();
							return;
						}
						continue;
					case 268:
						// A result group is skipped outside a field or after a symbol was written,
						// and the symbol flag is reset for the next field.
						if (frames.Kind != RtfResultType.Field || symbolWritten)
						{
							symbolWritten = false;
							frames.Mark();
							return;
						}
						frames.Kind = RtfResultType.FieldResult;
						continue;
					case 305:
						if (frames.Kind != RtfResultType.Field)
						{
							frames.Mark();
							return;
						}
						frames.Kind = RtfResultType.FieldInstruction;
						continue;
					default:
						// An unknown first word is skipped only after a kind-1 word; otherwise it
						// falls through to the general switch below.
						if (starred)
						{
							frames.Mark();
							return;
						}
						break;
				}
			}
			switch (word.GetKind())
			{
				case 6:
					if (frames.Kind == RtfResultType.Picture)
					{
						pictureWidth = word.GetSize();
					}
					break;
				case 40:
				case 67:
					contentStarted = true;
					// A paragraph-level break ends any open link before the line break is written.
					if (linkOpen)
					{
						if (linkText.IsEmpty())
						{
							writer.ClearTag();
						}
						else
						{
							writer.WriteOpenTag();
						}
						linkOpen = false;
						linkText.Clear();
					}
					writer.WriteLineBreak();
					break;
				case 47:
					writer.WriteLineBreak();
					break;
				case 118:
				case 125:
					writer.ReflowLine(1);
					break;
				case 135:
					// A nonzero size sets the frame flag, which stops text output in plain and
					// result frames until an inner group clears it or the frame is popped.
					frames.Flag = word.GetSize() != 0;
					break;
				case 141:
					if (word.GetSize() >= 75 && contentStarted)
					{
						writer.FlushPending();
					}
					break;
				case 153:
					if (frames.Kind == RtfResultType.Picture)
					{
						pictureHeight = word.GetSize();
					}
					break;
			}
		}
	}

	private void HandleText(ChunkDecoder chunk)
	{
		if (frames.MarkedDepth != 0 && frames.Depth >= frames.MarkedDepth)
		{
			return;
		}
		RtfResultType kind = frames.Kind;
		if (kind == RtfResultType.None)
		{
			if (frames.Flag)
			{
				return;
			}
			ChunkDecoder.DecodeSession session = chunk.Session();
			session.Emit(writer, emitOption);
			return;
		}
		switch (kind)
		{
			case RtfResultType.FieldResult:
				// While a link is capturing, the chunk's characters are copied into linkText. The
				// reader is then reset so the session below reads the same chunk again for normal
				// output.
				if (linkOpen && linkText.IsCapturing())
				{
					ChunkDecoder.CharReader reader = chunk.Reader();
					reader.Flush(linkText);
					ChunkDecoder.CharReader rewind = chunk.Reader();
					rewind.Reset();
				}
				if (frames.Flag)
				{
					return;
				}
				ChunkDecoder.DecodeSession resultSession = chunk.Session();
				resultSession.Emit(writer, emitOption);
				return;
			case RtfResultType.FieldInstruction:
				atGroupStart = false;
				// Instruction text builds up across chunks until EndFrame parses and clears it.
				fieldText.AppendFrom(chunk, 4096);
				return;
			default:
				atGroupStart = false;
				return;
		}
	}

	public override void Process()
	{
		if (finished)
		{
			return;
		}
		// Each call handles exactly one token; callers loop until IsComplete is true.
		ushort token = decoder.DecodeSymbol();
		HandleToken(token);
	}

	void IDisposable.Dispose()
	{
		IDisposable disposableDecoder = decoder as IDisposable;
		if (disposableDecoder != null)
		{
			disposableDecoder.Dispose();
		}
		if (writer != null)
		{
			((IDisposable)writer).Dispose();
		}
		decoder = null;
		writer = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Copy-on-write stack of group state. Push only raises the current frame's RefCount, so nested
	/// groups share their parent's state. Setting Kind or Flag to a new value first saves a copy
	/// for the outer levels. Example: Depth 0 with RefCount 1, two pushes give RefCount 3, and
	/// setting Kind saves a copy with RefCount 2 and leaves Current at 1. A Pop then drops it to 0
	/// and restores the saved copy.
	/// </summary>
	internal struct FrameStack
	{
		internal int Depth;
		internal int MarkedDepth;
		internal Frame Current;
		private Frame[] saved;
		private int savedCount;

		internal FrameStack(int capacity)
		{
			Depth = 0;
			MarkedDepth = 0;
			Current = default(Frame);
			saved = new Frame[capacity];
			savedCount = 0;
			Current.RefCount = 1;
			Current.Kind = RtfResultType.None;
		}

		internal RtfResultType Kind
		{
			get
			{
				return Current.Kind;
			}
			set
			{
				if (value == Current.Kind)
				{
					return;
				}
				Release();
				Current.Kind = value;
			}
		}

		internal RtfResultType PeekKind
		{
			get
			{
				// A shared frame, or depth 0, means the enclosing level has the same kind.
				// Otherwise the top saved frame is the one the enclosing level uses.
				if (Current.RefCount > 1 || Depth == 0)
				{
					return Current.Kind;
				}
				return saved[savedCount - 1].Kind;
			}
		}

		internal bool Flag
		{
			get
			{
				return Current.Flag;
			}
			set
			{
				if (value == Current.Flag)
				{
					return;
				}
				Release();
				Current.Flag = value;
			}
		}

		internal void Push()
		{
			Depth++;
			Current.RefCount++;
		}

		internal void Release()
		{
			if (Current.RefCount > 1)
			{
				Save();
			}
		}

		internal void Pop()
		{
			// At depth 1 or less nothing is popped, so the outermost group's frame stays current.
			if (Depth <= 1)
			{
				return;
			}
			Current.RefCount--;
			if (Current.RefCount == 0)
			{
				savedCount--;
				Current = saved[savedCount];
			}
			Depth--;
		}

		internal void Mark()
		{
			MarkedDepth = Depth;
		}

		private void Save()
		{
			if (savedCount == saved.Length)
			{
				Frame[] larger = new Frame[savedCount * 2];
				Array.Copy(saved, 0, larger, 0, savedCount);
				saved = larger;
			}
			saved[savedCount] = Current;
			// The saved copy keeps the outer levels' share, and Current becomes private to the
			// innermost level.
			saved[savedCount].RefCount--;
			savedCount++;
			Current.RefCount = 1;
		}

		internal struct Frame
		{
			internal short RefCount;
			internal RtfResultType Kind;
			internal bool Flag;
		}
	}
}
