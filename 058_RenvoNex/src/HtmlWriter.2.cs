/*
 * Renders a formatted document tree as HTML text by overriding the walker's visit hooks, so each
 * structural node gets a start tag on entry and a matching end tag on exit. Each opening hook
 * pairs with a closing hook that checks the same properties, so the tags balance. Inline
 * formatting is opened by WriteFormatting and closed by CloseFormatting from the same key set.
 * Text chunks go through ShouldEnterNode, which also detects URL-like runs and wraps them as
 * links. When an ErrorHandler is supplied, tags are routed through a lazily created MarkupWriter
 * so the handler can rewrite them. Its answers are kept in a stack of StyleFrame records, keyed by
 * link depth, until the matching close.
 */
using System;
using System.Text;

internal partial class HtmlWriter : NodeWalker, CharBufferSink
{
	/// <summary>
	/// Receives every tag, attribute and text run. It is set to null on dispose, which the null
	/// checks in HasPendingOutput and Flush rely on.
	/// </summary>
	internal CharStreamDecoder output;

	/// <summary>
	/// Values for the list-numbering attribute, indexed by list kind. Indices 0 and 1 stay null;
	/// CanExitMap reads this table only for non-bulleted kinds other than 2.
	/// </summary>
	private static string[] listTypes;

	/// <summary>
	/// Optional callback. When it is non-null, link, head and image-style tags are built through
	/// the markup writer and passed to it instead of being written directly.
	/// </summary>
	private ErrorHandler handler;

	/// <summary>
	/// Stack of handler decisions for links whose close must differ from the default. It starts
	/// with 4 slots and doubles when full.
	/// </summary>
	private StyleFrame[] frames;

	private int frameCount;

	private bool alternateMode;

	/// <summary>
	/// Number of links currently open. CanEnterPair increments it and OnVisitComment decrements it.
	/// While it is non-zero, URL autodetection in ShouldEnterNode is skipped, so links are never
	/// nested.
	/// </summary>
	private int linkDepth;

	/// <summary>
	/// Optional writer whose description is emitted after the body opens and whose message is
	/// emitted before the document closes.
	/// </summary>
	private BinaryPackageWriter packageWriter;

	/// <summary>
	/// When true, output is a single wrapper element instead of a full document with head and body.
	/// </summary>
	private bool fragment;

	static HtmlWriter()
	{
		// Only indices 2 through 6 are filled; a list kind of 2 maps to "1", 3 to "a", and so on.
		string[] types = new string[7];
		types[2] = "1";
		types[3] = "a";
		types[4] = "A";
		types[5] = "i";
		types[6] = "I";
		listTypes = types;
	}

	internal HtmlWriter(CharStreamDecoder output, BinaryPackageWriter packageWriter, bool fragment, bool alternateMode, ErrorHandler handler)
	{
		this.output = output;
		this.packageWriter = packageWriter;
		this.fragment = fragment;
		this.alternateMode = alternateMode;
		this.handler = handler;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsFinished()
	{
		return output.IsComplete();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsTerminal()
	{
		return false;
	}

	/// <summary>
	/// Changing the encoding is rejected with InvalidOperationException.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override void SetEncoding(Encoding encoding)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// After each successful base step the output is committed, so pending text is pushed out step
	/// by step. A failed step commits nothing.
	/// </summary>
	public override bool Advance()
	{
		if (!base.Advance())
		{
			return false;
		}
		output.Commit();
		return true;
	}

	bool CharBufferSink.HasPendingOutput()
	{
		if (output != null)
		{
			return ((CharBufferSink)output).HasPendingOutput();
		}
		return false;
	}

	void CharBufferSink.Flush()
	{
		if (output != null)
		{
			((CharBufferSink)output).Flush();
		}
	}

	/// <summary>
	/// Returns the writer to its starting state: clears the output, rewinds the walk to the root,
	/// resets the package writer and zeroes the open-link count.
	/// </summary>
	void CharBufferSink.Reset()
	{
		((CharBufferSink)output).Reset();
		ResetToRoot();
		if (packageWriter != null)
		{
			packageWriter.Reset();
		}
		linkDepth = 0;
	}

	/// <summary>
	/// Emits the text content of a node by walking its chunks from the cursor's weight up to its
	/// size. Each chunk kind maps to one output call: 24576 writes spaces, 32768 writes breaks,
	/// 40960 writes text, 8192 writes lines and 16384 writes tabs. The position advances by each
	/// chunk's own advance value. The method always returns true.
	/// </summary>
	protected override bool ShouldEnterNode(TreeCursor cursor, int level)
	{
		uint position = cursor.GetWeight();
		while (position != cursor.GetSize())
		{
			ChunkReader reader = GetTree().GetChunk(position);
			int length = reader.GetLength();
			PropertyKind kind = reader.GetKind();
			// Kinds above 16384 share this branch. 16384 itself falls through to the tab case
			// below.
			if ((ushort)kind > 16384)
			{
				if (kind == (PropertyKind)24576)
				{
					output.WriteSpaces(length);
				}
				else if (kind == (PropertyKind)32768)
				{
					output.WriteBreaks(length);
				}
				else if (kind == (PropertyKind)40960)
				{
					int offset = 0;
					int start;
					// Autodetection is attempted only outside a link and for runs of 11 to 4095
					// characters. All other runs are copied through unchanged.
					if (linkDepth != 0 || length <= 10 || length >= 4096)
					{
						WriteChunks(out start, ref offset, ref reader, length);
					}
					else
					{
						char[] buffer = GetTree().GetCharBuffer();
						// Ten characters are enough for every prefix test below: start is at most
						// 3, and the longest check reads start + 6, so index 9 at most.
						reader.CopyTo(0, buffer, 0, 10);
						start = 0;
						while (start < 3 && (buffer[start] == '<' || buffer[start] == '"' || buffer[start] == '\'' || buffer[start] == '(' || buffer[start] == '['))
						{
							start++;
						}
						bool isLink = false;
						bool addHttp = false;
						bool addFile = false;
						char first = buffer[start];
						if (first == '\\')
						{
							if (buffer[start + 1] == '\\' && char.IsLetterOrDigit(buffer[start + 2]))
							{
								isLink = true;
								addFile = true;
							}
						}
						else if (first == 'f')
						{
							isLink = (buffer[start + 1] == 't' && buffer[start + 2] == 'p' && buffer[start + 3] == ':')
								|| (buffer[start + 1] == 'i' && buffer[start + 2] == 'l' && buffer[start + 3] == 'e' && buffer[start + 4] == ':' && buffer[start + 5] == '/' && buffer[start + 6] == '/');
						}
						else if (first == 'h')
						{
							isLink = buffer[start + 1] == 't' && buffer[start + 2] == 't' && buffer[start + 3] == 'p'
								&& (buffer[start + 4] == ':' || (buffer[start + 4] == 's' && buffer[start + 5] == ':'));
						}
						else if (first == 'm')
						{
							isLink = buffer[start + 1] == 'a' && buffer[start + 2] == 'i' && buffer[start + 3] == 'l' && buffer[start + 4] == 't' && buffer[start + 5] == 'o' && buffer[start + 6] == ':';
						}
						else if (first == 'w')
						{
							if (buffer[start + 1] == 'w' && buffer[start + 2] == 'w' && buffer[start + 3] == '.')
							{
								isLink = true;
								addHttp = true;
							}
						}
						if (!isLink)
						{
							WriteChunks(out start, ref offset, ref reader, length);
						}
						else
						{
							// Copies the rest of the run after the first 10 characters, so end
							// first equals the number of characters held in the buffer.
							int end = 10 + reader.CopyTo(10, buffer, 10, buffer.Length - 10);
							while (buffer[end - 1] == '>' || buffer[end - 1] == '"' || buffer[end - 1] == '\'' || buffer[end - 1] == ')' || buffer[end - 1] == ']' || buffer[end - 1] == '.' || buffer[end - 1] == ',' || buffer[end - 1] == ';')
							{
								end--;
							}
							if (start != 0)
							{
								// The leading punctuation skipped earlier is written as plain text
								// before the link opens. In the example this is "(".
								output.WriteText(buffer, 0, start);
							}
							if (handler == null)
							{
								output.WriteStartTag((TagCode)78);
								output.BeginAttribute((TagCode)139);
								if (addHttp)
								{
									output.WriteValue("http://");
								}
								else if (addFile)
								{
									output.WriteValue("file://");
								}
								// The attribute gets the prefix, when there is one, plus the
								// trimmed text. The visible text below is written without the
								// prefix.
								output.WriteAttributeChars(buffer, start, end - start);
								output.CloseTag();
								output.WriteText(buffer, start, end - start);
								output.WriteEndTag((TagCode)78);
							}
							else
							{
								// Handler path: the link tag and its target are queued on the
								// markup writer. The handler is then called, and its answers
								// decide whether the text is written and how the tag is closed.
								if (markup == null)
								{
									markup = new MarkupWriter(this);
								}
								markup.WriteEntry(false, (TagCode)78, false);
								string target = new string(buffer, start, end - start);
								if (addHttp)
								{
									target = "http://" + target;
								}
								else if (addFile)
								{
									target = "file://" + target;
								}
								markup.PushEntry((TagCode)139, target);
								markup.FlushPending(false);
								handler(markup, output);
								markup.Complete();
								// The handler may leave a start tag open; it is closed before any
								// text follows.
								if (output.IsTagOpen())
								{
									output.CloseTag();
								}
								if (!markup.SkipsContent())
								{
									output.WriteText(buffer, start, end - start);
								}
								if (markup.HandlesClose())
								{
									markup.WriteEntry(true, (TagCode)78, markup.SuppressesTag());
									markup.FlushPending(false);
									handler(markup, output);
									markup.Complete();
								}
								else if (!markup.SuppressesTag())
								{
									output.WriteEndTag((TagCode)78);
								}
								if (output.IsTagOpen())
								{
									output.CloseTag();
								}
							}
							// Moves past the link. In the example offset becomes 10, and the
							// remaining ")," is written as plain text by WriteChunks.
							offset += end;
							if (offset != length)
							{
								WriteChunks(out start, ref offset, ref reader, length);
							}
						}
					}
				}
			}
			else if (kind == (PropertyKind)8192)
			{
				while (length-- != 0)
				{
					// A start tag coded 92 is emitted before a line only when the output is at
					// column 0.
					if (output.GetColumn() == 0)
					{
						output.WriteStartTag((TagCode)92);
					}
					output.WriteLine(false);
				}
			}
			else if (kind == (PropertyKind)16384)
			{
				output.WriteTabs(length);
			}
			position += (uint)reader.GetAdvance();
		}
		return true;
	}

	protected override void Dispose(bool disposing)
	{
		if (output != null)
		{
			((IDisposable)output).Dispose();
		}
		output = null;
		base.Dispose(disposing);
	}

	/// <summary>
	/// Closes a paragraph in the reverse order of WriteParagraphStyle: one tag coded 132 if
	/// preformatted, or one tag 54 per nesting level. Otherwise the formatting is closed inside or
	/// outside the tag 54 depending on the context value. It ends with a line break.
	/// </summary>
	protected override void OnBeforeVisit(TreeCursor cursor, int level)
	{
		OperandValue preformatted = cursor.FindValue((ushort)12);
		OperandValue nesting = cursor.FindValue((ushort)27);
		if (!preformatted.IsEmpty() && preformatted.GetBoolean())
		{
			output.WriteEndTag((TagCode)132);
		}
		else if (!nesting.IsEmpty() && nesting.GetInteger() != 0)
		{
			for (int i = 0; i < nesting.GetInteger(); i++)
			{
				output.WriteEndTag((TagCode)54);
			}
		}
		else
		{
			// With a non-zero context, formatting was opened inside the tag 54, so it is closed
			// first. With context 0 it was opened outside, so it is closed after.
			if ((int)GetContext() != 0)
			{
				CloseFormatting(cursor);
			}
			output.WriteEndTag((TagCode)54);
			if ((int)GetContext() == 0)
			{
				CloseFormatting(cursor);
			}
		}
		output.WriteLine(true);
	}

	/// <summary>
	/// Ends the document. It closes the body-level formatting, then emits any package message. It
	/// then closes the fragment wrapper, or tags 185 and 167 in a full document, mirroring what
	/// CanEnterSibling opened.
	/// </summary>
	protected override void OnVisitLeaf(TreeCursor cursor, int level)
	{
		CloseFormatting(cursor);
		if (packageWriter != null && packageWriter.HasMessage())
		{
			packageWriter.WriteContent(false, output);
		}
		if (fragment)
		{
			output.WriteLine(true);
			output.WriteEndTag((TagCode)54);
		}
		else
		{
			output.WriteLine(true);
			output.WriteEndTag((TagCode)185);
			output.WriteLine(true);
			output.WriteEndTag((TagCode)167);
		}
		output.WriteLine(true);
	}

	protected override void OnVisitBranch(TreeCursor cursor, int level)
	{
	}

	/// <summary>
	/// Closing a block is the same as closing a paragraph.
	/// </summary>
	protected override void WriteBlock(TreeCursor cursor, int level)
	{
		OnBeforeVisit(cursor, level);
	}

	protected override void WriteEnd(TreeCursor cursor, int level)
	{
		CloseFormatting(cursor);
	}

	/// <summary>
	/// Closes a link opened by CanEnterPair. If the top frame was recorded at this link's depth, it
	/// is popped. Its flags then decide whether the handler writes the close, the default end tag
	/// is written, or nothing is written.
	/// </summary>
	protected override void OnVisitComment(TreeCursor cursor, int level)
	{
		bool suppressesTag = false;
		bool handlesClose = false;
		linkDepth--;
		if (frameCount != 0 && frames[frameCount - 1].Depth == linkDepth)
		{
			frameCount--;
			suppressesTag = frames[frameCount].IsFirst;
			handlesClose = frames[frameCount].IsLast;
		}
		if (handlesClose)
		{
			markup.WriteEntry(true, (TagCode)78, suppressesTag);
			markup.FlushPending(false);
			handler(markup, output);
			markup.Complete();
		}
		else if (!suppressesTag)
		{
			output.WriteEndTag((TagCode)78);
		}
		if (output.IsTagOpen())
		{
			output.CloseTag();
		}
	}

	/// <summary>
	/// Element exit only closes the inline formatting that its entry opened.
	/// </summary>
	protected override void OnVisitElement(TreeCursor cursor, int level)
	{
		CloseFormatting(cursor);
	}

	/// <summary>
	/// Closes a list opened by CanExitMap. It uses the same list-kind test, so the end tag matches
	/// the start tag: 182 when the kind is empty or 1, otherwise 213.
	/// </summary>
	protected override void WriteImage(TreeCursor cursor, int level)
	{
		CloseFormatting(cursor);
		OperandValue listKind = cursor.FindValue((ushort)42);
		output.WriteLine(true);
		if (!listKind.IsEmpty() && listKind.GetEnumValue() != 1)
		{
			output.WriteEndTag((TagCode)213);
		}
		else
		{
			output.WriteEndTag((TagCode)182);
		}
		output.WriteLine(true);
	}

	/// <summary>
	/// Pairs with CanExitList, which opens the tag coded 29.
	/// </summary>
	protected override void OnEnterScope(TreeCursor cursor, int level)
	{
		CloseFormatting(cursor);
		output.WriteEndTag((TagCode)29);
		output.WriteLine(true);
	}

	protected override void OnVisitOther(TreeCursor cursor, int level)
	{
	}

	protected override void OnLeaveBlock(TreeCursor cursor, int level)
	{
	}

	protected override void OnVisitNull(TreeCursor cursor, int level)
	{
	}

	protected override void OnVisitNumber(TreeCursor cursor, int level)
	{
	}

	/// <summary>
	/// Pairs with CanSkipValue, which opens the tag coded 135.
	/// </summary>
	protected override void OnVisitString(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		output.WriteEndTag((TagCode)135);
		output.WriteLine(true);
	}

	/// <summary>
	/// Pairs with CanEnterLeaf, which opens the tag coded 68 and then its formatting.
	/// </summary>
	protected override void OnVisitBoolean(TreeCursor cursor, int level)
	{
		CloseFormatting(cursor);
		output.WriteLine(true);
		output.WriteEndTag((TagCode)68);
		output.WriteLine(true);
	}

	/// <summary>
	/// Pairs with CanExitLeaf. Merged cells opened no tag coded 180, so none is closed here.
	/// </summary>
	protected override void OnVisitDate(TreeCursor cursor, int level)
	{
		OperandValue merged = cursor.FindValue((ushort)16);
		if (merged.IsEmpty() || !merged.GetBoolean())
		{
			CloseFormatting(cursor);
			output.WriteEndTag((TagCode)180);
			output.WriteLine(true);
		}
		cursor.FindValue((ushort)25);
	}

	/// <summary>
	/// Pairs with CanHandleUnknown, which opens the tag coded 198.
	/// </summary>
	protected override void OnVisitTag(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		output.WriteEndTag((TagCode)198);
		output.WriteLine(true);
	}

	/// <summary>
	/// The line break is written before the formatting is closed.
	/// </summary>
	protected override void OnVisitBreak(TreeCursor cursor, int level)
	{
		output.WriteLineBreak();
		CloseFormatting(cursor);
	}

	protected override void OnVisitValue(TreeCursor cursor, int level)
	{
		CloseFormatting(cursor);
	}

	/// <summary>
	/// Opens a paragraph as a preformatted tag, as nested tags coded 54, or as a single tag 54
	/// carrying direction and an inline style. It returns false only when it has already written
	/// the closing itself.
	/// </summary>
	protected override bool WriteParagraphStyle(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		OperandValue preformatted = cursor.FindValue((ushort)12);
		OperandValue nesting = cursor.FindValue((ushort)27);
		if (!preformatted.IsEmpty() && preformatted.GetBoolean())
		{
			output.WriteStartTag((TagCode)132);
		}
		else if (!nesting.IsEmpty() && nesting.GetInteger() != 0)
		{
			for (int i = 0; i < nesting.GetInteger(); i++)
			{
				output.WriteStartTag((TagCode)54);
			}
		}
		else
		{
			if ((int)GetContext() == 0)
			{
				WriteFormatting(cursor);
			}
			output.WriteStartTag((TagCode)54);
			// Context 0 marks the paragraph with the class-like value "PlainText" on attribute 24.
			if ((int)GetContext() == 0)
			{
				output.WriteAttribute((TagCode)24, "PlainText");
			}
			OperandValue marginTop = cursor.FindValue((ushort)30);
			OperandValue marginBottom = cursor.FindValue((ushort)31);
			OperandValue marginLeft = cursor.FindValue((ushort)28);
			OperandValue marginRight = cursor.FindValue((ushort)29);
			OperandValue paddingLeft = cursor.FindValue((ushort)32);
			OperandValue paddingRight = cursor.FindValue((ushort)33);
			OperandValue indent = cursor.FindValue((ushort)24);
			OperandValue alignment = cursor.FindValue((ushort)23);
			OperandValue shading = cursor.FindValue((ushort)25);
			OperandValue direction = cursor.FindValue((ushort)11);
			if (!direction.IsEmpty())
			{
				// Direction true becomes "rtl" and false becomes "ltr"; when no direction is set,
				// no attribute is written.
				output.WriteAttribute((TagCode)52, direction.GetBoolean() ? "rtl" : "ltr");
			}
			// The style attribute is started only if at least one margin, padding, indent,
			// alignment or shading value exists, so an empty style is never written.
			if (!marginTop.IsEmpty() || !marginBottom.IsEmpty() || !marginLeft.IsEmpty() || !marginRight.IsEmpty() || !paddingLeft.IsEmpty() || !paddingRight.IsEmpty() || !indent.IsEmpty() || !alignment.IsEmpty() || !shading.IsEmpty())
			{
				output.BeginAttribute((TagCode)192);
				if (!marginTop.IsEmpty())
				{
					output.WriteValue("margin-top: ");
					output.WriteValue(marginTop.GetPoints().ToString());
					output.WriteValue("pt; ");
				}
				if (!marginBottom.IsEmpty())
				{
					output.WriteValue("margin-bottom: ");
					output.WriteValue(marginBottom.GetPoints().ToString());
					output.WriteValue("pt; ");
				}
				if (!marginLeft.IsEmpty())
				{
					output.WriteValue("margin-left: ");
					output.WriteValue(marginLeft.GetPoints().ToString());
					output.WriteValue("pt; ");
				}
				if (!marginRight.IsEmpty())
				{
					output.WriteValue("margin-right: ");
					output.WriteValue(marginRight.GetPoints().ToString());
					output.WriteValue("pt; ");
				}
				if (!paddingLeft.IsEmpty())
				{
					output.WriteValue("padding-left: ");
					output.WriteValue(paddingLeft.GetPoints().ToString());
					output.WriteValue("pt; ");
				}
				if (!paddingRight.IsEmpty())
				{
					output.WriteValue("padding-right: ");
					output.WriteValue(paddingRight.GetPoints().ToString());
					output.WriteValue("pt; ");
				}
				if (!indent.IsEmpty())
				{
					output.WriteValue("text-indent: ");
					output.WriteValue(indent.GetPoints().ToString());
					output.WriteValue("pt; ");
				}
				// Alignments outside the AlignNames table are skipped, not written.
				if (!alignment.IsEmpty() && alignment.GetEnumValue() < AlignNames.Values.Length)
				{
					output.WriteValue("text-align: ");
					output.WriteValue(AlignNames.Values[alignment.GetEnumValue()].Name);
					output.WriteValue("; ");
				}
				if (!shading.IsEmpty())
				{
					output.WriteValue("background-color: ");
					// Each color channel is printed as two hex digits. Red 255, green 128, blue 0
					// gives "#FF8000;".
					output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2};", shading.GetColor().GetRed(), shading.GetColor().GetGreen(), shading.GetColor().GetBlue()));
				}
			}
			if ((int)GetContext() != 0)
			{
				WriteFormatting(cursor);
			}
		}
		// A paragraph with no content gets a non-breaking space so it still takes up a line.
		if (cursor.GetLastChild().IsRoot())
		{
			output.WriteChar('\u00A0');
			return true;
		}
		// A paragraph whose only child is of kind 30 and covers a single space chunk is written as
		// a non-breaking space. The paragraph is closed here, and false is returned.
		if (TreeCursor.Equality(cursor.GetLastChild(), cursor.GetChild()) && cursor.GetLastChild().GetKindValue() == (ByteCategory)30)
		{
			TreeCursor child = cursor.GetLastChild();
			if (child.GetWeight() + 1u == child.GetSize() && GetTree().GetChunk(child.GetWeight()).GetKind() == (PropertyKind)24576)
			{
				output.WriteChar('\u00A0');
				OnBeforeVisit(cursor, level);
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Opens the document. A fragment gets one tag coded 54 marked "BodyFragment". A full document
	/// gets tags 167 and 85, header content, and then tag 185. OnVisitLeaf later closes what is
	/// opened here.
	/// </summary>
	protected override bool CanEnterSibling(TreeCursor cursor, int level)
	{
		if (fragment)
		{
			output.WriteStartTag((TagCode)54);
			output.WriteAttribute((TagCode)24, "BodyFragment");
			output.WriteLine(true);
		}
		else
		{
			bool handlesClose = false;
			bool skipsContent = false;
			bool suppressesTag = false;
			output.WriteStartTag((TagCode)167);
			if (handler == null)
			{
				output.WriteStartTag((TagCode)85);
			}
			else
			{
				if (markup == null)
				{
					markup = new MarkupWriter(this);
				}
				markup.WriteEntry(false, (TagCode)85, false);
			}
			// The handler sees the queued tag coded 85 first. Its answers decide whether header
			// content is written and how tag 85 is closed.
			if (handler != null)
			{
				markup.FlushPending(false);
				handler(markup, output);
				markup.Complete();
				handlesClose = markup.HandlesClose();
				skipsContent = markup.SkipsContent();
				suppressesTag = markup.SuppressesTag();
			}
			if (!skipsContent)
			{
				// The content-type entry names the charset found for the output encoding's code
				// page.
				if (output.WritesHeader())
				{
					output.WriteStartTag((TagCode)170);
					output.WriteAttribute((TagCode)168, "Content-Type");
					output.BeginAttribute((TagCode)157);
					output.WriteAttributeText("text/html; charset=");
					output.WriteValue(CodePageLookup.GetByCodePage(output.GetEncoding().CodePage).Name);
					output.WriteLine(true);
				}
				output.WriteStartTag((TagCode)170);
				output.WriteLine(true);
				if (GetName() != null)
				{
					// A non-null name is written raw as an HTML comment, so it is not escaped.
					output.WriteRaw("<!-- " + GetName() + " -->");
					output.WriteLine(true);
				}
			}
			if (handlesClose)
			{
				markup.WriteEntry(true, (TagCode)85, suppressesTag);
				markup.FlushPending(false);
				handler(markup, output);
				markup.Complete();
			}
			else if (!suppressesTag)
			{
				output.WriteEndTag((TagCode)85);
				output.WriteLine(true);
			}
			output.WriteStartTag((TagCode)185);
			output.WriteLine(true);
		}
		if (packageWriter != null && packageWriter.HasDescription())
		{
			packageWriter.WriteContent(true, output);
		}
		// Formatting on the root cursor is opened inside the body so that it wraps all content.
		WriteFormatting(cursor);
		return true;
	}

	protected override bool HasPendingChildren(TreeCursor cursor, int level)
	{
		return false;
	}

	protected override void OnVisitEmpty(TreeCursor cursor, int level)
	{
	}

	protected override void OnEndNode(TreeCursor cursor, int level)
	{
	}

	protected override void OnAbortNode(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		output.WriteStartTag((TagCode)33);
		if (output.GetColumn() == 0)
		{
			output.WriteLine(true);
		}
	}

	/// <summary>
	/// Writes the tag coded 189 with up to three attributes: text from an entry (49 to 50) and two
	/// identifiers (36 to 47, 37 to 201). With a handler the attributes are queued, and
	/// FlushPending is passed true here, unlike the other handler calls.
	/// </summary>
	protected override void OnFinish(TreeCursor cursor, int level)
	{
		if (handler == null)
		{
			output.WriteStartTag((TagCode)189);
		}
		else
		{
			if (markup == null)
			{
				markup = new MarkupWriter(this);
			}
			markup.WriteEntry(false, (TagCode)189, false);
		}
		OperandValue value = cursor.FindValue((ushort)49);
		if (!value.IsEmpty())
		{
			ChildEntry entry = GetTree().GetEntry(value);
			string text = entry.GetText();
			if (handler == null)
			{
				output.BeginAttribute((TagCode)50);
				output.WriteValue(text);
			}
			else
			{
				markup.PushEntry((TagCode)50, text);
			}
		}
		value = cursor.FindValue((ushort)36);
		if (!value.IsEmpty())
		{
			if (handler == null)
			{
				output.BeginAttribute((TagCode)47);
				output.WriteValue(value.GetIdentifier().ToString());
			}
			else
			{
				markup.PushEntry((TagCode)47, value.GetIdentifier().ToString());
			}
		}
		value = cursor.FindValue((ushort)37);
		if (!value.IsEmpty())
		{
			if (handler == null)
			{
				output.BeginAttribute((TagCode)201);
				output.WriteValue(value.GetIdentifier().ToString());
			}
			else
			{
				markup.PushEntry((TagCode)201, value.GetIdentifier().ToString());
			}
		}
		if (handler != null)
		{
			markup.FlushPending(true);
			handler(markup, output);
			markup.Complete();
		}
		// Closes the start tag if the handler or the direct path left it open.
		if (output.IsTagOpen())
		{
			output.CloseTag();
		}
	}

	/// <summary>
	/// Writes the tag coded 174 with a width identifier and background color when these are
	/// present. No end tag is written here.
	/// </summary>
	protected override void OnFail(TreeCursor cursor, int level)
	{
		output.WriteStartTag((TagCode)174);
		OperandValue width = cursor.FindValue((ushort)36);
		if (!width.IsEmpty())
		{
			output.WriteAttribute((TagCode)47, width.GetIdentifier().ToString());
		}
		OperandValue shading = cursor.FindValue((ushort)25);
		if (!shading.IsEmpty())
		{
			output.BeginAttribute((TagCode)192);
			output.WriteValue("background-color: ");
			output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2}; ", shading.GetColor().GetRed(), shading.GetColor().GetGreen(), shading.GetColor().GetBlue()));
		}
		output.WriteLine(true);
	}

	protected override bool CanEnterMap(TreeCursor cursor, int level)
	{
		return CanEnterChild(cursor, level);
	}

	/// <summary>
	/// Opens the inline formatting recorded on the cursor.
	/// </summary>
	protected override bool CanEnterList(TreeCursor cursor, int level)
	{
		WriteFormatting(cursor);
		return true;
	}

	/// <summary>
	/// Opens a link with a name (48 to 55) and a target (46 to 139). With a handler, a frame is
	/// pushed only if the handler suppresses the tag or handles the close. The frame records the
	/// link depth before the increment, so OnVisitComment can match it after decrementing. It
	/// returns false when the handler asks to skip the content.
	/// </summary>
	protected override bool CanEnterPair(TreeCursor cursor, int level)
	{
		bool suppressesTag = false;
		bool skipsContent = false;
		bool handlesClose = false;
		if (handler == null)
		{
			output.WriteStartTag((TagCode)78);
		}
		else
		{
			if (markup == null)
			{
				markup = new MarkupWriter(this);
			}
			markup.WriteEntry(false, (TagCode)78, false);
		}
		OperandValue value = cursor.FindValue((ushort)48);
		if (!value.IsEmpty())
		{
			string name = GetTree().GetEntry(value).GetText();
			if (handler == null)
			{
				output.BeginAttribute((TagCode)55);
				output.WriteValue(name);
			}
			else
			{
				markup.PushEntry((TagCode)55, name);
			}
		}
		value = cursor.FindValue((ushort)46);
		if (!value.IsEmpty())
		{
			string target = GetTree().GetEntry(value).GetText();
			if (handler == null)
			{
				output.BeginAttribute((TagCode)139);
				output.WriteValue(target);
			}
			else
			{
				markup.PushEntry((TagCode)139, target);
			}
		}
		if (handler != null)
		{
			markup.FlushPending(false);
			handler(markup, output);
			markup.Complete();
			handlesClose = markup.HandlesClose();
			skipsContent = markup.SkipsContent();
			suppressesTag = markup.SuppressesTag();
			if (suppressesTag || handlesClose)
			{
				if (frames == null)
				{
					frames = new StyleFrame[4];
				}
				else if (frames.Length == frameCount)
				{
					// When the stack is full it doubles, copying only the live entries, for
					// example from 4 slots to 8.
					StyleFrame[] grown = new StyleFrame[frames.Length * 2];
					Array.Copy(frames, 0, grown, 0, frameCount);
					frames = grown;
				}
				frames[frameCount].Depth = linkDepth;
				frames[frameCount].IsFirst = suppressesTag;
				frames[frameCount].IsLast = handlesClose;
				frameCount++;
			}
		}
		if (output.IsTagOpen())
		{
			output.CloseTag();
		}
		linkDepth++;
		return !skipsContent;
	}

	protected override bool WriteEndOfParagraph(TreeCursor cursor, int level)
	{
		WriteFormatting(cursor);
		return true;
	}

	/// <summary>
	/// Opens a list. Empty kind or kind 1 gives the bulleted tag 182, any other kind gives tag 213.
	/// For numbered lists the type is written unless the kind is 2, and the start value is written
	/// unless it is 1. Top and bottom margins are always zeroed in the style.
	/// </summary>
	protected override bool CanExitMap(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		OperandValue shading = cursor.FindValue((ushort)25);
		OperandValue marginLeft = cursor.FindValue((ushort)28);
		OperandValue marginRight = cursor.FindValue((ushort)29);
		OperandValue direction = cursor.FindValue((ushort)11);
		OperandValue listKind = cursor.FindValue((ushort)42);
		OperandValue startAt = cursor.FindValue((ushort)43);
		bool bulleted = true;
		if (listKind.IsEmpty() || listKind.GetEnumValue() == 1)
		{
			output.WriteStartTag((TagCode)182);
		}
		else
		{
			output.WriteStartTag((TagCode)213);
			bulleted = false;
		}
		if (!direction.IsEmpty())
		{
			output.WriteAttribute((TagCode)52, direction.GetBoolean() ? "rtl" : "ltr");
		}
		// Kind 2 maps to "1", which is left unwritten since it is the default numbering.
		if (!bulleted && listKind.GetEnumValue() != 2)
		{
			output.WriteAttribute((TagCode)20, listTypes[listKind.GetEnumValue()]);
		}
		if (!bulleted && !startAt.IsEmpty() && startAt.GetInteger() != 1)
		{
			output.WriteAttribute((TagCode)26, startAt.GetInteger().ToString());
		}
		output.BeginAttribute((TagCode)192);
		output.WriteValue("margin-top: 0pt; ");
		output.WriteValue("margin-bottom: 0pt; ");
		if (!shading.IsEmpty())
		{
			output.WriteValue("background-color: ");
			output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2};", shading.GetColor().GetRed(), shading.GetColor().GetGreen(), shading.GetColor().GetBlue()));
		}
		if (!marginLeft.IsEmpty())
		{
			output.WriteValue("margin-left: ");
			output.WriteValue(marginLeft.GetPoints().ToString());
			output.WriteValue("pt; ");
		}
		if (!marginRight.IsEmpty())
		{
			output.WriteValue("margin-right: ");
			output.WriteValue(marginRight.GetPoints().ToString());
			output.WriteValue("pt; ");
		}
		output.WriteLine(true);
		WriteFormatting(cursor);
		return true;
	}

	/// <summary>
	/// Opens the tag coded 29 with optional top and bottom margins, followed by the formatting.
	/// </summary>
	protected override bool CanExitList(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		output.WriteStartTag((TagCode)29);
		OperandValue marginTop = cursor.FindValue((ushort)30);
		OperandValue marginBottom = cursor.FindValue((ushort)31);
		if (!marginTop.IsEmpty() || !marginBottom.IsEmpty())
		{
			output.BeginAttribute((TagCode)192);
			if (!marginTop.IsEmpty())
			{
				output.WriteValue("margin-top: ");
				output.WriteValue(marginTop.GetPoints().ToString());
				output.WriteValue("pt; ");
			}
			if (!marginBottom.IsEmpty())
			{
				output.WriteValue("margin-bottom: ");
				output.WriteValue(marginBottom.GetPoints().ToString());
				output.WriteValue("pt; ");
			}
		}
		WriteFormatting(cursor);
		return true;
	}

	protected override bool CanExitPair(TreeCursor cursor, int level)
	{
		return true;
	}

	protected override bool CanExitNode(TreeCursor cursor, int level)
	{
		return true;
	}

	protected override bool CanSkipNode(TreeCursor cursor, int level)
	{
		return true;
	}

	protected override bool CanContinue(TreeCursor cursor, int level)
	{
		return true;
	}

	/// <summary>
	/// Opens the tag coded 135 with attribute 86 set to "1" and a fixed border style. Width,
	/// direction, left margin and shading are added when present.
	/// </summary>
	protected override bool CanSkipValue(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		output.WriteStartTag((TagCode)135);
		output.WriteAttribute((TagCode)86, "1");
		OperandValue width = cursor.FindValue((ushort)36);
		if (!width.IsEmpty())
		{
			output.WriteAttribute((TagCode)47, width.GetIdentifier().ToString());
		}
		OperandValue direction = cursor.FindValue((ushort)11);
		if (!direction.IsEmpty())
		{
			output.WriteAttribute((TagCode)52, direction.GetBoolean() ? "rtl" : "ltr");
		}
		output.BeginAttribute((TagCode)192);
		output.WriteValue("border:1 solid; border-collapse:collapse; ");
		OperandValue marginLeft = cursor.FindValue((ushort)28);
		OperandValue shading = cursor.FindValue((ushort)25);
		if (!marginLeft.IsEmpty())
		{
			output.WriteValue("margin-left: ");
			output.WriteValue(marginLeft.GetPoints().ToString());
			output.WriteValue("pt; ");
		}
		if (!shading.IsEmpty())
		{
			output.WriteValue("background-color: ");
			output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2}; ", shading.GetColor().GetRed(), shading.GetColor().GetGreen(), shading.GetColor().GetBlue()));
		}
		output.WriteLine(true);
		return true;
	}

	protected override bool CanEnterLeaf(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		output.WriteStartTag((TagCode)68);
		output.WriteLine(true);
		WriteFormatting(cursor);
		return true;
	}

	/// <summary>
	/// Opens a cell unless it is merged into a neighbor. Column and row spans are written only when
	/// they differ from 1. Merged cells return true without writing anything.
	/// </summary>
	protected override bool CanExitLeaf(TreeCursor cursor, int level)
	{
		OperandValue merged = cursor.FindValue((ushort)16);
		OperandValue columnSpan = cursor.FindValue((ushort)44);
		OperandValue rowSpan = cursor.FindValue((ushort)45);
		if (!merged.IsEmpty() && merged.GetBoolean())
		{
			return true;
		}
		output.WriteLine(true);
		output.WriteStartTag((TagCode)180);
		if (!columnSpan.IsEmpty() && columnSpan.GetInteger() != 1)
		{
			output.WriteAttribute((TagCode)65, columnSpan.GetInteger().ToString());
		}
		if (!rowSpan.IsEmpty() && rowSpan.GetInteger() != 1)
		{
			output.WriteAttribute((TagCode)199, rowSpan.GetInteger().ToString());
		}
		OperandValue shading = cursor.FindValue((ushort)25);
		if (!shading.IsEmpty())
		{
			output.BeginAttribute((TagCode)192);
			output.WriteValue("background-color: ");
			output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2}; ", shading.GetColor().GetRed(), shading.GetColor().GetGreen(), shading.GetColor().GetBlue()));
		}
		WriteFormatting(cursor);
		TreeCursor last = cursor.GetLastChild();
		if (last.IsRoot())
		{
			output.WriteRaw("");
		}
		return true;
	}

	/// <summary>
	/// Opens the tag coded 198 with an optional height identifier and background color.
	/// </summary>
	protected override bool CanHandleUnknown(TreeCursor cursor, int level)
	{
		output.WriteLine(true);
		output.WriteStartTag((TagCode)198);
		OperandValue height = cursor.FindValue((ushort)37);
		if (!height.IsEmpty())
		{
			output.WriteAttribute((TagCode)201, height.GetIdentifier().ToString());
		}
		OperandValue shading = cursor.FindValue((ushort)25);
		if (!shading.IsEmpty())
		{
			output.BeginAttribute((TagCode)192);
			output.WriteValue("background-color: ");
			output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2}; ", shading.GetColor().GetRed(), shading.GetColor().GetGreen(), shading.GetColor().GetBlue()));
		}
		output.WriteLine(true);
		return true;
	}

	protected override bool CanEnterTab(TreeCursor cursor, int level)
	{
		WriteFormatting(cursor);
		output.WriteTab();
		return true;
	}

	/// <summary>
	/// Writes the first character of the symbol text as a decimal character reference; "A" becomes
	/// "&amp;#65;". It returns false when the cursor has no symbol value.
	/// </summary>
	protected override bool CanVisitFallback(TreeCursor cursor, int level)
	{
		OperandValue symbol = cursor.FindValue((ushort)50);
		if (symbol.IsEmpty())
		{
			return false;
		}
		string text = GetTree().GetEntry(symbol).GetText();
		WriteFormatting(cursor);
		output.WriteRaw(string.Format("&#{0};", (int)text[0]));
		return true;
	}

	/// <summary>
	/// Opens one tag per formatting entry under the cursor. Keys 2 to 7 open tags only when true,
	/// keys 8, 9, 11 and 18 each open a tag coded 90, and runs of keys 20 to 22 share one tag coded
	/// 62. Other keys are ignored. CloseFormatting mirrors these rules so every opened tag gets one
	/// end tag.
	/// </summary>
	private void WriteFormatting(TreeCursor cursor)
	{
		EntryEnumerator entries = cursor.GetDescendants();
		if (!entries.MoveNext())
		{
			return;
		}
		Entry entry = entries.GetCurrent();
		while (true)
		{
			switch (entry.Key())
			{
			case 2:
				if (entry.Value().GetBoolean())
				{
					output.WriteStartTag((TagCode)79);
				}
				break;
			case 3:
				if (entry.Value().GetBoolean())
				{
					output.WriteStartTag((TagCode)88);
				}
				break;
			case 4:
				if (entry.Value().GetBoolean())
				{
					output.WriteStartTag((TagCode)98);
				}
				break;
			case 5:
				if (entry.Value().GetBoolean())
				{
					output.WriteStartTag((TagCode)111);
				}
				break;
			case 6:
				if (entry.Value().GetBoolean())
				{
					output.WriteStartTag((TagCode)103);
				}
				break;
			case 7:
				if (entry.Value().GetBoolean())
				{
					output.WriteStartTag((TagCode)70);
				}
				break;
			case 8:
				output.WriteStartTag((TagCode)90);
				output.BeginAttribute((TagCode)192);
				// Both true and false write a style, so an explicit "normal" can override
				// inherited small caps.
				output.WriteValue(entry.Value().GetBoolean() ? "font-variant: small-caps;" : "font-variant: normal;");
				break;
			case 9:
				output.WriteStartTag((TagCode)90);
				output.BeginAttribute((TagCode)192);
				output.WriteValue(entry.Value().GetBoolean() ? "text-transform: uppercase;" : "text-transform: none;");
				break;
			case 11:
				output.WriteStartTag((TagCode)90);
				output.BeginAttribute((TagCode)52);
				output.WriteValue(entry.Value().GetBoolean() ? "rtl" : "ltr");
				break;
			case 18:
				output.WriteStartTag((TagCode)90);
				output.BeginAttribute((TagCode)192);
				output.WriteValue("background-color:");
				output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2}", entry.Value().GetColor().GetRed(), entry.Value().GetColor().GetGreen(), entry.Value().GetColor().GetBlue()));
				break;
			case 20:
			case 21:
			case 22:
				output.WriteStartTag((TagCode)62);
				// Consumes consecutive color, size and face entries as attributes of one tag. The
				// first other key leaves this loop without advancing, and the outer continue hands
				// it to the switch.
				while (true)
				{
					ushort key = entry.Key();
					if (key == 22)
					{
						output.BeginAttribute((TagCode)43);
						if (!entry.Value().IsList())
						{
							ChildEntry face = GetTree().GetEntry(entry.Value());
							output.WriteValue(face.GetText());
						}
						else
						{
							EntryHandle faces = GetTree().GetEntryHandle(entry.Value());
							// Face lists are joined with ", " in list order.
							for (int i = 0; i < faces.ChildCount; i++)
							{
								string name = faces.GetChildEntry(i).GetText();
								if (i != 0)
								{
									output.WriteValue(", ");
								}
								output.WriteValue(name);
							}
						}
					}
					else if (key == 21)
					{
						OperandValue size = entry.Value();
						// Measured sizes are converted with ToFontSize and absolute sizes are
						// written as is. Non-zero relative sizes are written signed, so 2 becomes
						// "+2" and -1 becomes "-1". A relative size of 0 writes no attribute.
						if (size.IsMeasure())
						{
							output.BeginAttribute((TagCode)169);
							output.WriteValue(OperandValue.ToFontSize(size.GetMeasure()).ToString());
						}
						else if (size.IsAbsolute())
						{
							output.BeginAttribute((TagCode)169);
							output.WriteValue(size.GetNumber().ToString());
						}
						else if (size.IsRelative() && size.GetNumber() != 0)
						{
							output.BeginAttribute((TagCode)169);
							if (size.GetNumber() > 0)
							{
								output.WriteValue("+" + size.GetNumber().ToString());
							}
							else
							{
								output.WriteValue(size.GetNumber().ToString());
							}
						}
					}
					else if (key == 20)
					{
						output.BeginAttribute((TagCode)113);
						OperandValue color = entry.Value();
						output.WriteValue(string.Format("#{0:X2}{1:X2}{2:X2}", color.GetColor().GetRed(), color.GetColor().GetGreen(), color.GetColor().GetBlue()));
					}
					else
					{
						break;
					}
					if (!entries.MoveNext())
					{
						return;
					}
					entry = entries.GetCurrent();
				}
				continue;
			}
			if (!entries.MoveNext())
			{
				return;
			}
			entry = entries.GetCurrent();
		}
	}

	/// <summary>
	/// Writes the run from offset to length one segment at a time. It leaves start at the last
	/// segment's start and offset equal to length. Its do-while body runs once even before the loop
	/// condition is checked.
	/// </summary>
	private void WriteChunks(out int start, ref int offset, ref ChunkReader reader, int length)
	{
		do
		{
			char[] chars;
			int count;
			reader.GetSegment(offset, out chars, out start, out count);
			output.WriteText(chars, start, count);
			offset = offset + count;
		}
		while (offset != length);
	}

	/// <summary>
	/// Writes end tags for the formatting entries under the cursor, using the same key rules as
	/// WriteFormatting. A run of keys 20 to 22 closes its single tag once. The key that ends such a
	/// run is set pending and reprocessed without advancing the enumerator.
	/// </summary>
	private void CloseFormatting(TreeCursor cursor)
	{
		CellEnumerator entries = cursor.GetChildren();
		if (!entries.MoveNext())
		{
			return;
		}
		Entry entry = entries.GetCurrent();
		while (true)
		{
			bool pending = false;
			switch (entry.Key())
			{
			case 2:
				if (entry.Value().GetBoolean())
				{
					output.WriteEndTag((TagCode)79);
				}
				break;
			case 3:
				if (entry.Value().GetBoolean())
				{
					output.WriteEndTag((TagCode)88);
				}
				break;
			case 4:
				if (entry.Value().GetBoolean())
				{
					output.WriteEndTag((TagCode)98);
				}
				break;
			case 5:
				if (entry.Value().GetBoolean())
				{
					output.WriteEndTag((TagCode)111);
				}
				break;
			case 6:
				if (entry.Value().GetBoolean())
				{
					output.WriteEndTag((TagCode)103);
				}
				break;
			case 7:
				if (entry.Value().GetBoolean())
				{
					output.WriteEndTag((TagCode)70);
				}
				break;
			case 8:
			case 9:
			case 11:
			case 18:
				output.WriteEndTag((TagCode)90);
				break;
			case 20:
			case 21:
			case 22:
				output.WriteEndTag((TagCode)62);
				while (true)
				{
					ushort key = entry.Key();
					if (key != 22 && key != 21 && key != 20)
					{
						pending = true;
						break;
					}
					if (!entries.MoveNext())
					{
						break;
					}
					entry = entries.GetCurrent();
				}
				break;
			}
			if (pending)
			{
				continue;
			}
			if (!entries.MoveNext())
			{
				return;
			}
			entry = entries.GetCurrent();
		}
	}

	/// <summary>
	/// One pending link decision. Depth is the link depth at open, IsFirst holds the handler's
	/// suppress answer, and IsLast holds whether the handler writes the close.
	/// </summary>
	private struct StyleFrame
	{
		public int Depth;

		public bool IsFirst;

		public bool IsLast;
	}
}
