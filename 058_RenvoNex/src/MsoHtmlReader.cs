/*
 * Turns a stream of HTML parse actions into plain-text output written through an ElementWriter,
 * and keeps track of line, block, list, anchor, ignored-content and preformatted state as it goes.
 * ProcessInput reads one ParseAction from the source and HandleAction dispatches it: text goes to
 * one of three text processors, tags go through HandleStartTag, HandleEndTag and HandleAttributes,
 * and EndOfFile closes the wrapper and flushes buffered output. Spaces and blank lines are not
 * written straight away; ParseState and pendingBreak hold them until StartLine or the next run of
 * visible text writes them. When embedded, the reader writes no wrapper description and leaves
 * resetting, flushing and disposing the output to its owner.
 */
using System;
internal class MsoHtmlReader : RtfConversionStep, CharBufferSink, IDisposable
{
	/// <summary>
	/// Set by StartLine and cleared only by Reset, so a pending break before any text writes no
	/// newline.
	/// </summary>
	private bool textStarted;
	private bool embedded;
	private bool endOfFile;
	/// <summary>
	/// Set right after start tag code 65, so a paragraph start (code 81) directly after it adds no
	/// blank line.
	/// </summary>
	private bool afterListItem;
	private int imageWidth;
	private int imageHeight;
	/// <summary>
	/// Only assigned when not embedded; its description is emitted with Emit(true) at the start and
	/// Emit(false) at EndOfFile.
	/// </summary>
	private ResourceBase wrapper;
	private bool insideAnchor;
	private bool insideIgnored;
	private bool insidePre;
	/// <summary>
	/// True while the current output line holds content; StartLine sets it, and BreakLine, EndBlock
	/// and EndOfFile clear it.
	/// </summary>
	private bool lineOpen;
	/// <summary>
	/// Next number for a numbered item at list level 1; it restarts at 1 whenever the level goes
	/// from 0 to 1.
	/// </summary>
	private int listIndex;
	/// <summary>
	/// List nesting depth; HandleStartTag stops raising it at 10 and HandleEndTag never lowers it
	/// below 0.
	/// </summary>
	private int listLevel;
	private bool listNumbered;
	/// <summary>
	/// Whether an end tag of code 81 asks for a blank line; a class of "msonormal" or a list start
	/// clears it.
	/// </summary>
	private bool paragraphSpacing = true;
	/// <summary>
	/// True when the source is a TemplateParser2; it selects ProcessStyledText and skips the
	/// Before/After break handling for tags.
	/// </summary>
	protected bool UsesStyledOutput;
	private MsoHtmlReader.ParseState state;
	private ElementWriter output;
	private bool writeAnchorUrls = true;
	private bool writeImageUrls = true;
	private BaseSource source;
	/// <summary>
	/// Reused buffer for attribute values that are not contiguous in the token.
	/// </summary>
	private Buffer2 scratch;
	/// <summary>
	/// Charset passed with every write; a face attribute on code 42 sets it, and the end tag 42 or
	/// Reset puts back LSP.
	/// </summary>
	private CharsetKind charset;
	private HtmlToken token;
	private bool compactSpaces;
	/// <summary>
	/// Created on the first anchor that has a usable URL and reused after that; CloseAnchor clears
	/// it.
	/// </summary>
	private TextCollector urlCollector;
	/// <summary>
	/// Gathers an href or src value across the tokens of one tag until IsTagEnd, then it is reset.
	/// </summary>
	private Buffer2 urlBuffer;
	/// <summary>
	/// A requested blank line; only StartLine writes it, and only once text has started.
	/// </summary>
	private bool pendingBreak;
	internal MsoHtmlReader(BaseSource source, ElementWriter output, ResourceBase wrapper, bool embedded, bool insidePre, bool compactSpaces) : base()
	{
		this.UsesStyledOutput = (source is TemplateParser2);
		this.compactSpaces = compactSpaces;
		this.embedded = embedded;
		this.output = output;
		this.source = source;
		this.source.SetListener(this);
		// insidePre from the caller is only used when embedded; otherwise it stays false and the
		// wrapper's opening description goes into output that was just discarded.
		if (embedded)
		{
			this.insidePre = insidePre;
		}
		else
		{
			this.wrapper = wrapper;
			this.output.Discard();
			if (this.wrapper != null && this.wrapper.HasDescription())
			{
				this.wrapper.Emit(true, this.output);
			}
		}
	}
	/// <summary>
	/// Only reached while insideAnchor is set, so urlCollector already exists here.
	/// </summary>
	private void CloseAnchor()
	{
		// When Matches() holds, the tag set by HandleAttributes is dropped; otherwise WriteOpenTag
		// writes it, after opening a line so a pending break comes first.
		if (this.urlCollector.Matches())
		{
			this.output.ClearTag();
		}
		else
		{
			if (!this.lineOpen)
			{
				this.StartLine();
			}
			this.output.WriteOpenTag();
		}
		this.insideAnchor = false;
		this.urlCollector.Clear();
	}
	/// <summary>
	/// Writes a newline every time and drops any pending break, so two of these tags in a row give
	/// two newlines.
	/// </summary>
	private void BreakLine()
	{
		this.output.WriteNewLine();
		this.lineOpen = false;
		this.pendingBreak = false;
	}
	/// <summary>
	/// Ends an open line, then ORs addBreak into pendingBreak: after EndBlock(true), a later
	/// EndBlock(false) leaves the blank line requested.
	/// </summary>
	private void EndBlock(bool addBreak)
	{
		if (this.insideAnchor)
		{
			this.CloseAnchor();
		}
		if (this.lineOpen)
		{
			this.output.WriteNewLine();
			this.lineOpen = false;
		}
		this.pendingBreak = ((!this.pendingBreak) ? addBreak : true);
	}
	/// <summary>
	/// Runs one more Process pass unless the end was already reached, then reports whether the
	/// EndOfFile action has been handled.
	/// </summary>
	public override bool IsComplete()
	{
		if (!this.endOfFile)
		{
			this.Process();
		}
		return this.endOfFile;
	}
	/// <summary>
	/// Index 0 gives null instead of table entry 0; HandleAction only calls this for indexes above
	/// 7.
	/// </summary>
	private static CharacterTable.CharacterInfo LookupTag(byte tagIndex)
	{
		if (tagIndex == 0)
		{
			return null;
		}
		return CharacterTable.Infos[tagIndex];
	}
	/// <summary>
	/// The non-styled branch needs the source to be a ChunkReader, since the cast throws for any
	/// other type. Reset runs afterwards and clears all reader state for the new document.
	/// </summary>
	public void WriteText(string content, bool fragment)
	{
		if (this.UsesStyledOutput)
		{
			((TemplateParser2)(object)this.source).BeginDocument(content, fragment);
		}
		else
		{
			((ChunkReader)(object)this.source).BeginDocument(content, fragment);
		}
		((CharBufferSink)this).Reset();
	}
	/// <summary>
	/// IsBlockOpen here works as a pending single space. A Space-kind tag writes it now, before the
	/// tag, and sets IsTagOpen so the whitespace that follows does not add a second one. Only the
	/// None kind keeps the space pending; every other kind drops it.
	/// </summary>
	private void ApplyBreakBefore(CharacterTable.CharKind kind)
	{
		// Clearing the last character makes the next run always get the pending space, because the
		// IsBreakBetween test is skipped.
		this.state.LastChar = '\0';
		if (this.state.IsBlockOpen)
		{
			if (kind == CharacterTable.CharKind.Space)
			{
				if (!this.lineOpen)
				{
					this.StartLine();
				}
				this.output.ReflowLine(1);
				this.state.IsTagOpen = true;
			}
			this.state.IsBlockOpen = (kind == CharacterTable.CharKind.None);
		}
	}
	private void BeforeStartTag(CharacterTable.CharacterInfo info)
	{
		if (!this.insidePre)
		{
			this.ApplyBreakBefore(info.Breaks.BeforeStart());
		}
	}
	private void BeforeEndTag(CharacterTable.CharacterInfo info)
	{
		if (!this.insidePre)
		{
			this.ApplyBreakBefore(info.Breaks.BeforeEnd());
		}
	}
	bool CharBufferSink.HasPendingOutput()
	{
		if (!this.embedded)
		{
			return ((CharBufferSink)this.output).HasPendingOutput();
		}
		return true;
	}
	void CharBufferSink.Flush()
	{
		if (this.embedded)
		{
			return;
		}
		((CharBufferSink)this.output).Flush();
	}
	void CharBufferSink.Reset()
	{
		if (!this.embedded)
		{
			((CharBufferSink)this.output).Reset();
		}
		this.endOfFile = false;
		this.state.IsBlockOpen = false;
		this.state.IsTagOpen = false;
		this.state.IsSpaceRun = false;
		this.state.LastChar = '\0';
		this.lineOpen = false;
		this.pendingBreak = false;
		this.paragraphSpacing = true;
		this.textStarted = false;
		this.afterListItem = false;
		this.insideIgnored = false;
		this.insidePre = false;
		this.insideAnchor = false;
		if (this.urlCollector != null)
		{
			this.urlCollector.Clear();
		}
		this.listLevel = 0;
		this.listIndex = 0;
		this.listNumbered = false;
		if (!this.embedded)
		{
			this.output.Discard();
			if (this.wrapper != null && this.wrapper.HasDescription())
			{
				this.wrapper.Emit(true, this.output);
			}
		}
		this.charset = CharsetKind.LSP;
	}
	private void WriteNbsp(int count)
	{
		if (!this.lineOpen)
		{
			this.StartLine();
		}
		if (this.state.IsBlockOpen)
		{
			this.state.IsBlockOpen = false;
			this.output.ReflowLine(1);
		}
		if (this.compactSpaces)
		{
			this.output.ReflowLine(count);
		}
		else
		{
			this.output.AddSpaces(count);
		}
		this.state.IsTagOpen = false;
		this.state.LastChar = '\u00a0';
		this.state.IsSpaceRun = false;
	}
	private void WriteRun(TextBufferCursor run)
	{
		if (!this.lineOpen)
		{
			this.StartLine();
		}
		if (this.state.IsBlockOpen)
		{
			this.state.IsBlockOpen = false;
			// The space is left out only after a single newline (IsSpaceRun) between two
			// characters for which CharClassifier.IsBreakBetween is false; in every other case one
			// space is written.
			if (this.state.LastChar == '\0' || !this.state.IsSpaceRun || !CharClassifier.IsBreakBetween(this.state.LastChar, run.CurrentChar()))
			{
				this.output.ReflowLine(1);
			}
		}
		// Tag-mixed runs are written from CurrentCode; all others are written as a slice of the
		// shared buffer.
		if (run.IsTagMixed())
		{
			this.output.WriteText(run.CurrentCode(), this.charset);
		}
		else
		{
			this.output.WriteChars(run.Buffer(), run.Offset(), run.Length(), this.charset);
		}
		this.state.IsTagOpen = false;
		this.state.LastChar = run.LastChar();
		this.state.IsSpaceRun = false;
	}
	/// <summary>
	/// Marks a pending space unless a tag has just emitted one or no text has started. For a lone
	/// newline after a character, the first call keeps LastChar and sets IsSpaceRun so WriteRun can
	/// test the pair; any other whitespace clears LastChar so a space is always written.
	/// </summary>
	private void WriteSpace(bool singleLine)
	{
		if (!this.state.IsTagOpen && this.textStarted)
		{
			this.state.IsBlockOpen = true;
		}
		if (this.state.LastChar != '\0')
		{
			if (singleLine && !this.state.IsSpaceRun)
			{
				this.state.IsSpaceRun = true;
				return;
			}
			this.state.LastChar = '\0';
		}
	}
	private void ProcessText()
	{
		// The reader is advanced once before the loop, and each branch below moves past what it
		// used; the whitespace branch does this in its do-while condition.
		PieceTable.Reader reader = this.token.ReaderView();
		reader.AdvanceWith(true);
		while (reader.InRange())
		{
			TextBufferCursor run = reader.Chars();
			if (run.IsCurrentSmallKind())
			{
				int count = 0;
				// A newline counts 1 and every other whitespace run counts 2, so count is 1 only
				// for exactly one newline: "\n" gives 1, while " " and "\n\n" both give 2.
				do
				{
					count += (reader.Chars().CurrentKind() == TokenFlags.NewLine) ? 1 : 2;
				}
				while (reader.AdvanceWith(true) && (uint)reader.Chars().CurrentKind() <= (uint)TokenFlags.OtherWhitespace);
				this.WriteSpace(count == 1);
			}
			else if (run.CurrentKind() == TokenFlags.Nbsp)
			{
				this.WriteNbsp(run.ComputeLength());
				reader.AdvanceWith(true);
			}
			else
			{
				this.WriteRun(run);
				reader.AdvanceWith(true);
			}
		}
	}
	/// <summary>
	/// Opens the line first so a pending blank line is written before the literal text.
	/// </summary>
	private void WriteString(string text)
	{
		if (!this.lineOpen)
		{
			this.StartLine();
		}
		this.output.WriteText(text, this.charset);
	}
	private void HandleEndTag(CharacterTable.CharacterInfo info)
	{
		switch (info.Code)
		{
		case 8:
			// A nested anchor start closes the open anchor before a new one begins, and an end tag
			// closes it.
			if (this.insideAnchor)
			{
				this.CloseAnchor();
			}
			break;
		case 23:
		case 80:
			this.BreakLine();
			break;
		case 31:
		case 74:
		case 75:
		case 91:
		case 97:
		case 108:
			// Nesting is not counted, so the first end tag of any of these codes turns text back
			// on.
			this.insideIgnored = false;
			break;
		case 32:
		case 38:
		case 57:
		case 58:
			break;
		case 35:
		case 70:
		case 78:
		case 112:
			// Lowers the depth and asks for a blank line only when the outermost list is left.
			if (this.listLevel != 0)
			{
				this.listLevel--;
			}
			this.EndBlock(this.listLevel == 0);
			break;
		case 42:
			this.charset = CharsetKind.LSP;
			break;
		case 53:
			// A row of underscores on a line of its own; EndBlock(false) keeps any blank line that
			// was already requested.
			this.EndBlock(false);
			this.WriteString("________________________________");
			this.EndBlock(false);
			break;
		case 67:
		case 83:
		case 84:
		case 115:
			this.EndBlock(true);
			this.insidePre = false;
			break;
		case 81:
			// Requests a blank line only if paragraphSpacing is still set, then sets it back to
			// the default for the next paragraph.
			this.EndBlock(this.paragraphSpacing);
			this.paragraphSpacing = true;
			break;
		case 103:
		case 106:
			// Marks the line open without writing anything, so the next text skips StartLine and
			// any pending break stays unwritten.
			this.lineOpen = true;
			break;
		default:
			if (info.IsBlock)
			{
				this.EndBlock(false);
			}
			break;
		}
		// Every end tag ends the state that follows a list item.
		this.afterListItem = false;
	}
	private void HandleAction(ParseAction action)
	{
		// The active token is fetched again for every action, and the handlers below read it.
		this.token = this.source.ActiveReader();
		switch (action)
		{
		case ParseAction.EndOfFile:
			if (this.lineOpen)
			{
				this.output.WriteNewLine();
				this.lineOpen = false;
			}
			if (!this.embedded)
			{
				// A pending blank line is written only when a closing wrapper description follows
				// it.
				if (this.wrapper != null && this.wrapper.HasDescription())
				{
					if (this.pendingBreak)
					{
						this.output.WriteNewLine();
						this.pendingBreak = false;
					}
					this.wrapper.Emit(false, this.output);
				}
				this.output.EndLine();
				this.output.WriteBufferedText();
			}
			this.endOfFile = true;
			break;
		case ParseAction.Text:
			if (this.insideIgnored)
			{
				return;
			}
			// Anchor text is copied into the collector before it is rendered; CloseAnchor later
			// checks it with Matches.
			if (this.insideAnchor && this.urlCollector.IsCollecting())
			{
				PieceTable.Writer writer = this.token.WriterView();
				writer.WriteTo((ITextSink)this.urlCollector);
			}
			// Preformatted mode takes precedence over the styled and plain text paths.
			if (this.insidePre)
			{
				this.ProcessPreformattedText();
				return;
			}
			if (this.UsesStyledOutput)
			{
				this.ProcessStyledText();
			}
			else
			{
				this.ProcessText();
			}
			break;
		case ParseAction.EncodingChange:
			if (this.output.HasEncoding())
			{
				// For this action the token's Length holds the code page number.
				int codePage = this.token.Length();
				this.output.Encoding(CodePageLookup.GetEncodingByCodePage(codePage));
			}
			break;
		case ParseAction.Tag:
			{
				// Tag indexes 0 to 7 are skipped entirely.
				if (this.token.TagIndex() <= 7)
				{
					break;
				}
				CharacterTable.CharacterInfo info = LookupTag(this.token.TagIndex());
				if (this.UsesStyledOutput)
				{
					if (this.token.IsEndTag())
					{
						if (this.token.IsTagBegin())
						{
							this.HandleEndTag(info);
						}
						break;
					}
					if (this.token.IsTagBegin())
					{
						this.HandleStartTag(info);
					}
					// Attributes are handled for every token of a start tag, including ones that
					// continue an unfinished tag, but never for end tags.
					this.HandleAttributes(info);
				}
				else
				{
					if (this.token.IsEndTag())
					{
						if (this.token.IsTagBegin())
						{
							this.BeforeEndTag(info);
							this.HandleEndTag(info);
							this.AfterEndTag(info);
						}
						break;
					}
					if (this.token.IsTagBegin())
					{
						this.BeforeStartTag(info);
						this.HandleStartTag(info);
						this.AfterStartTag(info);
					}
					this.HandleAttributes(info);
				}
				break;
			}
		}
	}
	/// <summary>
	/// Keeps whitespace as written: a newline stays a newline, a tab aligns to its length, and
	/// other spaces keep their count. It leaves ParseState as it is.
	/// </summary>
	private void ProcessPreformattedText()
	{
		if (!this.lineOpen)
		{
			this.StartLine();
		}
		PieceTable.Walker walker = this.token.WalkerView().AsWalker();
		while (walker.HasMoreText())
		{
			TextBufferCursor run = walker.Chars();
			if (!run.IsCurrentSmallKind())
			{
				if (run.CurrentKind() == TokenFlags.Nbsp)
				{
					if (this.compactSpaces)
					{
						this.output.ReflowLine(run.ComputeLength());
					}
					else
					{
						this.output.AddSpaces(run.ComputeLength());
					}
				}
				else if (run.IsTagMixed())
				{
					this.output.WriteText(run.CurrentCode(), this.charset);
				}
				else
				{
					this.output.WriteChars(run.Buffer(), run.Offset(), run.Length(), this.charset);
				}
				continue;
			}
			TokenFlags kind = run.CurrentKind();
			if (kind == TokenFlags.NewLine)
			{
				this.output.WriteNewLine();
			}
			else if (kind == TokenFlags.Tabulation)
			{
				this.output.AlignTo(run.ComputeLength());
			}
			else if (this.compactSpaces)
			{
				this.output.ReflowLine(run.ComputeLength());
			}
			else
			{
				this.output.AddSpaces(run.ComputeLength());
			}
		}
	}
	private void HandleAttributes(CharacterTable.CharacterInfo info)
	{
		byte code = info.Code;
		if (code <= 42)
		{
			if (code == 8)
			{
				// The href may arrive over several tokens; it builds up in urlBuffer and is used
				// only on the token that ends the tag.
				if (!this.writeAnchorUrls)
				{
					return;
				}
				HtmlToken.ScanItem attributes = this.token.Attributes().Rewind();
				while (attributes.MoveNext())
				{
					AttributeNode attribute = attributes.Current();
					if (attribute.Code() == TagCode.Href)
					{
						this.urlBuffer.Append(attribute, 4096);
						break;
					}
				}
				if (!this.token.IsTagEnd())
				{
					return;
				}
				CharSpan url = this.urlBuffer.Span();
				url.TrimWhitespace();
				// Empty URLs and ones that start with '#', '?' or ';' create no anchor, but
				// urlBuffer is still reset below.
				if (url.Count != 0 && url.CharAt(0) != '#' && url.CharAt(0) != '?' && url.CharAt(0) != ';')
				{
					if (!this.lineOpen)
					{
						this.StartLine();
					}
					string text = url.ToString();
					// Spaces are written as %20, so "a b.htm" becomes "a%20b.htm".
					if (text.IndexOf(' ') != -1)
					{
						text = text.Replace(" ", "%20");
					}
					this.output.SetTag(text);
					this.insideAnchor = true;
					if (this.urlCollector == null)
					{
						this.urlCollector = new TextCollector();
					}
					this.urlCollector.Add(text);
				}
				this.urlBuffer.Reset();
				return;
			}
			if (code != 42)
			{
				return;
			}
			HtmlToken.ScanItem fontAttributes = this.token.Attributes().Rewind();
			while (fontAttributes.MoveNext())
			{
				AttributeNode attribute = fontAttributes.Current();
				if (attribute.Code() == TagCode.Face)
				{
					this.scratch.Reset();
					this.scratch.Append(attribute, 4096);
					// A fresh default queue takes the face value's bytes until it reports
					// completion, and its Result becomes the charset.
					ByteQueue queue = default(ByteQueue);
					int index = 0;
					while (index < this.scratch.Count() && !queue.IsComplete())
					{
						queue.Push(this.scratch.Data()[index]);
						index++;
					}
					this.charset = queue.Result();
					return;
				}
			}
			return;
		}
		if (code == 57 || code == 58)
		{
			if (!this.writeImageUrls)
			{
				return;
			}
			HtmlToken.ScanItem attributes = this.token.Attributes().Rewind();
			while (attributes.MoveNext())
			{
				AttributeNode attribute = attributes.Current();
				if (attribute.Code() == TagCode.Src)
				{
					this.urlBuffer.Append(attribute, 4096);
				}
				else if (attribute.Code() == TagCode.Width)
				{
					HtmlToken.ScanKey value = attribute.Value();
					OperandValue width;
					if (value.IsContiguous())
					{
						width = AlignNames.Parse(value.Span(), ConvertMode.CASE_UNIT_PREFIX);
					}
					else
					{
						this.scratch.Reset();
						this.scratch.Append(attribute, 4096);
						width = AlignNames.Parse(this.scratch.Span(), ConvertMode.CASE_UNIT_PREFIX);
					}
					if (width.IsValid())
					{
						// A parsed 0 is stored as 1, so only a missing or invalid attribute leaves
						// 0; both sizes go back to 0 after each finished tag.
						this.imageWidth = width.ToInt();
						if (this.imageWidth == 0)
						{
							this.imageWidth = 1;
						}
					}
				}
				else if (attribute.Code() == TagCode.Height)
				{
					HtmlToken.ScanKey value = attribute.Value();
					OperandValue height;
					if (value.IsContiguous())
					{
						height = AlignNames.Parse(value.Span(), ConvertMode.CASE_UNIT_PREFIX);
					}
					else
					{
						this.scratch.Reset();
						this.scratch.Append(attribute, 4096);
						height = AlignNames.Parse(this.scratch.Span(), ConvertMode.CASE_UNIT_PREFIX);
					}
					if (height.IsValid())
					{
						this.imageHeight = height.ToInt();
						if (this.imageHeight == 0)
						{
							this.imageHeight = 1;
						}
					}
				}
			}
			if (!this.token.IsTagEnd())
			{
				return;
			}
			CharSpan imageUrl = this.urlBuffer.Span();
			imageUrl.TrimWhitespace();
			if (imageUrl.Count != 0)
			{
				if (!this.lineOpen)
				{
					this.StartLine();
				}
				string text = imageUrl.ToString();
				if (text.IndexOf(' ') != -1)
				{
					text = text.Replace(" ", "%20");
				}
				this.output.WriteTagValue(text, null, this.imageHeight, this.imageWidth);
			}
			this.urlBuffer.Reset();
			this.imageWidth = 0;
			this.imageHeight = 0;
			return;
		}
		if (code == 81)
		{
			HtmlToken.ScanItem classAttribute = this.token.Attributes();
			if (!classAttribute.Find(TagCode.Class))
			{
				return;
			}
			HtmlToken.ScanItem current = this.token.Attributes();
			AttributeNode attribute = current.Current();
			HtmlToken.ScanKey value = attribute.Value();
			// A class of "msonormal" cancels the pending blank line and the blank line at this
			// paragraph's end.
			if (value.EqualsIgnoreCase("msonormal"))
			{
				this.pendingBreak = false;
				this.paragraphSpacing = false;
			}
		}
	}
	/// <summary>
	/// Each whitespace run becomes exactly one space, whatever its length or kind, and no
	/// ParseState is kept.
	/// </summary>
	private void ProcessStyledText()
	{
		if (!this.lineOpen)
		{
			this.StartLine();
		}
		PieceTable.Walker walker = this.token.WalkerView().AsWalker();
		while (walker.HasMoreText())
		{
			TextBufferCursor run = walker.Chars();
			if (run.IsCurrentSmallKind())
			{
				this.output.ReflowLine(1);
			}
			else if (run.CurrentKind() == TokenFlags.Nbsp)
			{
				if (this.compactSpaces)
				{
					this.output.ReflowLine(run.ComputeLength());
				}
				else
				{
					this.output.AddSpaces(run.ComputeLength());
				}
			}
			else if (run.IsTagMixed())
			{
				this.output.WriteText(run.CurrentCode(), this.charset);
			}
			else
			{
				this.output.WriteChars(run.Buffer(), run.Offset(), run.Length(), this.charset);
			}
		}
	}
	private void HandleStartTag(CharacterTable.CharacterInfo info)
	{
		switch (info.Code)
		{
		case 8:
			if (this.insideAnchor)
			{
				this.CloseAnchor();
			}
			break;
		case 23:
		case 80:
			this.BreakLine();
			break;
		case 31:
		case 74:
		case 75:
		case 91:
		case 97:
		case 108:
			this.insideIgnored = true;
			break;
		case 32:
		case 38:
			// Breaks the line only when it already has content.
			if (this.lineOpen)
			{
				this.BreakLine();
			}
			break;
		case 35:
		case 70:
		case 78:
		case 112:
			// Only an outermost list requests a blank line before it. The depth stops at 10, and
			// numbering (re)starts only when level 1 is entered.
			this.EndBlock(this.listLevel == 0);
			if (this.listLevel < 10)
			{
				this.listLevel++;
				if (this.listLevel == 1)
				{
					this.listIndex = 1;
					this.listNumbered = (this.token.TagIndex() == 78);
				}
			}
			this.paragraphSpacing = false;
			break;
		case 37:
			this.EndBlock(true);
			break;
		case 42:
		case 57:
		case 58:
			break;
		case 53:
			this.EndBlock(false);
			this.WriteString("________________________________");
			this.EndBlock(false);
			break;
		case 65:
			{
				this.EndBlock(false);
				this.WriteString(" ");
				// Item prefix: one space, three more spaces for each level past the first, then
				// "*" and 3 spaces for bullets and nested items.
				for (int i = 0; i < this.listLevel - 1; i++)
				{
					this.WriteString("   ");
				}
				if (this.listLevel > 1 || !this.listNumbered)
				{
					this.WriteString("*");
					this.output.ReflowLine(3);
				}
				else
				{
					string number = this.listIndex.ToString();
					this.WriteString(number);
					this.WriteString(".");
					// Numbers are padded so text lines up: listIndex 3 gives " 3." plus 2 spaces,
					// and 12 gives " 12." plus 1 space.
					this.output.ReflowLine((number.Length == 1) ? 2 : 1);
					this.listIndex++;
				}
				break;
			}
		case 67:
		case 83:
		case 84:
		case 115:
			this.EndBlock(true);
			// Preformatted mode also turns off the Before/After break handling for tags until the
			// matching end tag.
			this.insidePre = true;
			break;
		case 81:
			if (!this.afterListItem)
			{
				this.EndBlock(true);
			}
			this.paragraphSpacing = true;
			break;
		case 103:
		case 106:
			if (this.lineOpen)
			{
				// Aligns the open line to a tab stop; nothing is written when no line is open.
				this.output.AlignTo(1);
			}
			break;
		default:
			if (info.IsBlock)
			{
				this.EndBlock(false);
			}
			break;
		}
		this.afterListItem = false;
		// Set last, after the reset above, so it holds only for the tag that follows this item.
		if (info.Code == 65)
		{
			this.afterListItem = true;
		}
	}
	/// <summary>
	/// A Break kind drops the pending space and sets IsTagOpen so the whitespace right after it
	/// adds none; a Space kind clears IsTagOpen so following whitespace counts again.
	/// </summary>
	private void ApplyBreakAfter(CharacterTable.CharKind kind)
	{
		if (kind == CharacterTable.CharKind.Break)
		{
			this.state.IsBlockOpen = false;
			this.state.IsTagOpen = true;
			return;
		}
		if (kind == CharacterTable.CharKind.Space)
		{
			this.state.IsTagOpen = false;
		}
	}
	private void AfterStartTag(CharacterTable.CharacterInfo info)
	{
		if (!this.insidePre)
		{
			this.ApplyBreakAfter(info.Breaks.AfterStart());
		}
	}
	private void AfterEndTag(CharacterTable.CharacterInfo info)
	{
		if (!this.insidePre)
		{
			this.ApplyBreakAfter(info.Breaks.AfterEnd());
		}
	}
	/// <summary>
	/// Handles at most one action per call, ignores None, and does nothing after the end of the
	/// file.
	/// </summary>
	public override void ProcessInput()
	{
		if (!this.endOfFile)
		{
			ParseAction action = this.source.Read();
			if (action != ParseAction.None)
			{
				this.HandleAction(action);
			}
		}
	}
	private void StartLine()
	{
		// The pending blank line becomes a newline only once text has started, so leading blocks
		// add no empty lines at the top; together with the newline EndBlock writes, it leaves one
		// empty line.
		if (this.pendingBreak)
		{
			if (this.textStarted)
			{
				this.output.WriteNewLine();
			}
			this.pendingBreak = false;
		}
		this.lineOpen = true;
		this.textStarted = true;
	}
	void IDisposable.Dispose()
	{
		if (this.source != null)
		{
			((IDisposable)this.source).Dispose();
		}
		// The output is disposed only when not embedded; an embedded reader leaves it to its
		// owner.
		if (!this.embedded && this.output != null)
		{
			((IDisposable)this.output).Dispose();
		}
		if (this.token != null)
		{
			IDisposable disposableToken = (object)this.token as IDisposable;
			if (disposableToken != null)
			{
				disposableToken.Dispose();
			}
		}
		this.source = null;
		this.output = null;
		this.token = null;
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// Held by value in a field, which is why Reset assigns each member one by one.
	/// </summary>
	private struct ParseState
	{
		public char LastChar;

		public bool IsSpaceRun;

		public bool IsBlockOpen;

		public bool IsTagOpen;
	}
}
