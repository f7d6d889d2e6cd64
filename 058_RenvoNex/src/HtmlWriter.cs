/*
 * Walks a document tree and writes it out as HTML through the DecoderContext held in Writer. The
 * hooks come in pairs: the Should* and Visit methods write a block's start tag (div or pre, ul/ol,
 * li, table, tr, td, blockquote, a), and a matching On* method writes its end tag. OpenRun and
 * CloseRun wrap a node's character formatting in inline tags such as b, span and font. When a
 * callback is supplied, head, anchor, image and link tags are built in a SegmentWriter and passed
 * to it, and flags read back from the SegmentWriter decide whether content and end tags follow.
 * ShouldEnter writes a node's text chunks, and WriteTextChunk turns a leading URL into an anchor.
 */
using System;
using System.Text;

internal class HtmlWriter : TreeWalker, IFlushable
{
	#region Consts
	/// <summary>
	/// Maps the list style index read in ShouldVisitText to an ol type attribute; for example,
	/// style 5 gives "i". Style 1 produces a ul instead, and style 2 writes no type attribute.
	/// </summary>
	private static readonly string[] numberingTypes = new string[] { null, null, "1", "a", "A", "i", "I" };
	#endregion

	#region Fileds
	/// <summary>
	/// Output target for every tag and text call. Dispose sets it to null, so the IFlushable
	/// members check for null first.
	/// </summary>
	internal DecoderContext Writer = null;
	/// <summary>
	/// When non-null, head, anchor, image and link tags go through segmentWriter and this handler
	/// instead of being written straight to Writer.
	/// </summary>
	private ValueChangedHandler callback = null;
	/// <summary>
	/// Stack of deferred anchor-end decisions. ShouldVisitFragment pushes an entry when the
	/// callback suppresses or replaces the anchor end, and OnFragmentFound pops it when its Level
	/// matches listDepth.
	/// </summary>
	private ListState[] listStates;
	/// <summary>
	/// Number of used slots in listStates; the top entry is at listCount - 1.
	/// </summary>
	private int listCount = 0;
	private bool includePreamble = false;
	/// <summary>
	/// Count of anchors currently open: ShouldVisitFragment increments it and OnFragmentFound
	/// decrements it. While it is non-zero, WriteTextChunk skips link detection, so text inside an
	/// anchor does not start another anchor.
	/// </summary>
	private int listDepth = 0;
	/// <summary>
	/// Optional; its wrapper is opened after the body starts (when HasHost is true) and closed
	/// before the body ends (when HasUserName is true). It is also reset together with the writer.
	/// </summary>
	private StreamChannel attachment = null;
	/// <summary>
	/// True writes a div with class BodyFragment in place of the html, head and body tags, both in
	/// ShouldContinue and in OnNodeExited.
	/// </summary>
	private bool isFragment = false;
	/// <summary>
	/// Created on the first use of the callback and then reused; it is Reset after each callback
	/// call.
	/// </summary>
	private SegmentWriter segmentWriter;
	#endregion

	#region Constructor
	/// <summary>
	/// Only stores its arguments; nothing is written until the walk begins.
	/// </summary>
	internal HtmlWriter(DecoderContext writer, StreamChannel attachment, bool fragment, bool includePreamble, ValueChangedHandler callback)
	{
		Writer = writer;
		this.attachment = attachment;
		isFragment = fragment;
		this.includePreamble = includePreamble;
		this.callback = callback;
	}
	#endregion

	#region Override
	// TreeWalker.IsActive (the walk goes on while it holds): the slot of this override; the output must be able to take more.
	internal override bool IsActive()
	{
		return Writer.CanAcceptMore();
	}

	internal override bool CanAdvance()
	{
		return false;
	}

	internal override void SetEncoding(Encoding encoding)
	{
		// The output encoding cannot be changed here; ShouldContinue takes the charset from
		// Writer.GetEncoding instead.
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Writer.Finish runs only when the base run reports success.
	/// </summary>
	public override bool TryRun()
	{
		if (!base.TryRun())
			return false;
		Writer.Finish();
		return true;
	}

	#region IFlushable Members

	bool IFlushable.CanReset()
	{
		// Returns false once Dispose has cleared Writer.
		return Writer != null && ((IFlushable)Writer).CanReset();
	}

	void IFlushable.Flush()
	{
		if (Writer != null)
			((IFlushable)Writer).Flush();
	}

	/// <summary>
	/// Resets the writer, moves the walk back to the root, resets the attachment and clears the
	/// open-anchor count, so a new document can be written.
	/// </summary>
	void IFlushable.Reset()
	{
		((IFlushable)Writer).Reset();
		ResetToRoot();
		if (attachment != null)
			attachment.Reset();
		listDepth = 0;
	}

	#endregion

	/// <summary>
	/// The writer is disposed before the field is cleared, so later Flush or CanReset calls become
	/// no-ops.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (Writer != null)
			((IDisposable)Writer).Dispose();
		Writer = null;
		base.Dispose(disposing);
	}

	/// <summary>
	/// Writes the node's text by stepping through its chunks, from node.Size() up to node.Offset(),
	/// and returns true so the walk goes on.
	/// </summary>
	protected override bool ShouldEnter(TreeCursor node, int depth)
	{
		uint offset = node.Size();
		while (offset != node.Offset())
		{
			NodeTable.TextChunk chunk = GetDocument().GetChunk(offset);
			int length = chunk.Length;
			NodeTable.TextFlags flags = chunk.Kind;
			// Relies on the order of the TextFlags values: kinds above GapMarker are handled here,
			// while StartMarker and GapMarker are tested below.
			if (flags > NodeTable.TextFlags.GapMarker)
			{
				if (flags == NodeTable.TextFlags.EndMarker)
					Writer.WriteNonBreakingSpaces(length);
				else if (flags == NodeTable.TextFlags.SeparatorMarker)
					Writer.WriteSpaces(length);
				else if (flags == NodeTable.TextFlags.Text)
					WriteTextChunk(ref chunk, length);
			}
			else if (flags == NodeTable.TextFlags.StartMarker)
			{
				// Each unit of length is one line break. For example, length 2 outside
				// preformatted text writes two br tags, each followed by a newline; inside pre
				// only the newlines are written.
				while (length-- != 0)
				{
					if (Writer.PreformattedDepth() == 0)
						Writer.WriteStartTag(ContentType2.Br);
					Writer.NewLine(false);
				}
			}
			else if (flags == NodeTable.TextFlags.GapMarker)
			{
				Writer.WriteTabs(length);
			}
			// Steps by TotalLength, not Length. The loop stops only when offset lands exactly on
			// node.Offset().
			offset += (uint)chunk.TotalLength;
		}
		return true;
	}

	/// <summary>
	/// Closes what ShouldDescend opened, with the same three-way test on keys 12 and 27. With
	/// context 0 the run was opened before the div, so the div is closed first; otherwise the run
	/// sits inside the div and is closed first.
	/// </summary>
	protected override void OnNodeEntered(TreeCursor node, int depth)
	{
		Operand preformatted = node.Lookup(12);
		Operand nesting = node.Lookup(27);
		if (!preformatted.IsEmpty() && preformatted.AsBool())
		{
			Writer.WriteEndTag(ContentType2.Pre);
		}
		else if (!nesting.IsEmpty() && nesting.AsInt() != 0)
		{
			// Writes as many div end tags as ShouldDescend wrote start tags for the same nesting
			// value.
			for (int i = 0; i < nesting.AsInt(); i++)
				Writer.WriteEndTag(ContentType2.Div);
		}
		else if (GetContext() == 0)
		{
			Writer.WriteEndTag(ContentType2.Div);
			CloseRun(node);
		}
		else
		{
			CloseRun(node);
			Writer.WriteEndTag(ContentType2.Div);
		}
		Writer.NewLine(true);
	}

	/// <summary>
	/// Closes the document that ShouldContinue opened: the run, the attachment wrapper, and then
	/// either the BodyFragment div or the body and html tags.
	/// </summary>
	protected override void OnNodeExited(TreeCursor node, int depth)
	{
		CloseRun(node);
		if (attachment != null && attachment.HasUserName())
			attachment.WriteWrapper(false, Writer);
		if (isFragment)
		{
			Writer.NewLine(true);
			Writer.WriteEndTag(ContentType2.Div);
		}
		else
		{
			Writer.NewLine(true);
			Writer.WriteEndTag(ContentType2.Body);
			Writer.NewLine(true);
			Writer.WriteEndTag(ContentType2.Html);
		}
		Writer.NewLine(true);
	}

	protected override void OnTextFound(TreeCursor node, int depth)
	{
	}

	/// <summary>
	/// A section is closed with the same sequence as a paragraph block.
	/// </summary>
	protected override void OnSectionFound(TreeCursor node, int depth)
	{
		OnNodeEntered(node, depth);
	}

	protected override void OnAttributeFound(TreeCursor node, int depth)
	{
		CloseRun(node);
	}

	/// <summary>
	/// Closes the anchor opened by ShouldVisitFragment. listDepth is decremented first, so it
	/// equals the Level stored at push time. For example, an anchor pushed at depth 0 leaves
	/// listDepth at 1, and it is back at 0 here. Only a matching top entry is popped.
	/// </summary>
	protected override void OnFragmentFound(TreeCursor node, int depth)
	{
		bool numbered = false;
		bool continued = false;
		listDepth--;
		if (listCount != 0 && listStates[listCount - 1].Level == listDepth)
		{
			listCount--;
			numbered = listStates[listCount].Numbered;
			continued = listStates[listCount].Continued;
		}
		// Continued holds the replace-end flag: the callback writes the end. Numbered holds the
		// suppress-end flag: no end tag is written. With neither flag set, a plain </a> is
		// written.
		if (continued)
		{
			segmentWriter.WriteEntry(true, ContentType2.A, numbered);
			segmentWriter.FlushPending(false);
			callback(segmentWriter, Writer);
			segmentWriter.Reset();
		}
		else if (!numbered)
		{
			Writer.WriteEndTag(ContentType2.A);
		}
		// The callback may leave a start tag open, so it is closed here before more text is
		// written.
		if (Writer.IsInStartTag())
			Writer.CloseStartTag();
	}

	protected override void OnSkipped(TreeCursor node, int depth)
	{
		CloseRun(node);
	}

	/// <summary>
	/// Uses the same test as ShouldVisitText (style empty or 1 means ul) to close the right list
	/// tag.
	/// </summary>
	protected override void OnPrefixFound(TreeCursor node, int depth)
	{
		CloseRun(node);
		Operand style = node.Lookup(42);
		Writer.NewLine(true);
		if (style.IsEmpty() || style.AsIndex() == 1)
			Writer.WriteEndTag(ContentType2.Ul);
		else
			Writer.WriteEndTag(ContentType2.Ol);
		Writer.NewLine(true);
	}

	/// <summary>
	/// Closes the li written by ShouldVisitChildren.
	/// </summary>
	protected override void OnEntityFound(TreeCursor node, int depth)
	{
		CloseRun(node);
		Writer.WriteEndTag(ContentType2.Li);
		Writer.NewLine(true);
	}

	protected override void OnGroupFound(TreeCursor node, int depth)
	{
	}

	protected override void OnProcessingInstruction(TreeCursor node, int depth)
	{
	}

	protected override void OnDeclarationFound(TreeCursor node, int depth)
	{
	}

	protected override void OnCommentFound(TreeCursor node, int depth)
	{
	}

	/// <summary>
	/// Closes the table written by ShouldVisitEntities.
	/// </summary>
	protected override void OnWhitespaceFound(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Writer.WriteEndTag(ContentType2.Table);
		Writer.NewLine(true);
	}

	/// <summary>
	/// Closes the blockquote written by ShouldVisitNode.
	/// </summary>
	protected override void OnFinished(TreeCursor node, int depth)
	{
		CloseRun(node);
		Writer.NewLine(true);
		Writer.WriteEndTag(ContentType2.Blockquote);
		Writer.NewLine(true);
	}

	/// <summary>
	/// Mirrors ShouldVisitComments: a cell with key 16 set got no td there, so no end tag is
	/// written here.
	/// </summary>
	protected override void OnCdataFound(TreeCursor node, int depth)
	{
		Operand merged = node.Lookup(16);
		if (merged.IsEmpty() || !merged.AsBool())
		{
			CloseRun(node);
			Writer.WriteEndTag(ContentType2.Td);
			Writer.NewLine(true);
		}
		node.Lookup(25);
	}

	/// <summary>
	/// Closes the tr written by ShouldVisitDeclaration.
	/// </summary>
	protected override void OnErrorFound(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Writer.WriteEndTag(ContentType2.Tr);
		Writer.NewLine(true);
	}

	protected override void OnLeafFound(TreeCursor node, int depth)
	{
		Writer.CloseLine();
		CloseRun(node);
	}

	protected override void OnDocumentEnd(TreeCursor node, int depth)
	{
		CloseRun(node);
	}

	/// <summary>
	/// Opens a block: pre when key 12 is true, key 27 nested divs when non-zero, otherwise a styled
	/// div. Returning false skips the node's children.
	/// </summary>
	protected override bool ShouldDescend(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Operand preformatted = node.Lookup(12);
		Operand nesting = node.Lookup(27);
		if (!preformatted.IsEmpty() && preformatted.AsBool())
		{
			Writer.WriteStartTag(ContentType2.Pre);
		}
		else if (!nesting.IsEmpty() && nesting.AsInt() != 0)
		{
			for (int i = 0; i < nesting.AsInt(); i++)
				Writer.WriteStartTag(ContentType2.Div);
		}
		else
		{
			// With context 0 the run is opened before the div and the div gets class PlainText.
			// Otherwise the run is opened at the end, inside the div.
			if (GetContext() == 0)
				OpenRun(node);
			Writer.WriteStartTag(ContentType2.Div);
			if (GetContext() == 0)
				Writer.WriteAttribute(ContentType2.Class, "PlainText");

			Operand marginTop = node.Lookup(30);
			Operand marginBottom = node.Lookup(31);
			Operand marginLeft = node.Lookup(28);
			Operand marginRight = node.Lookup(29);
			Operand paddingLeft = node.Lookup(32);
			Operand paddingRight = node.Lookup(33);
			Operand indent = node.Lookup(24);
			Operand alignment = node.Lookup(23);
			Operand background = node.Lookup(25);
			Operand direction = node.Lookup(11);

			// A true direction value means right-to-left.
			if (!direction.IsEmpty())
				Writer.WriteAttribute(ContentType2.Dir, direction.AsBool() ? "rtl" : "ltr");

			// The style attribute is begun only if at least one of the nine values is set; each
			// value is written as "name: Npt; " or similar.
			if (!marginTop.IsEmpty() || !marginBottom.IsEmpty() || !marginLeft.IsEmpty() || !marginRight.IsEmpty()
				|| !paddingLeft.IsEmpty() || !paddingRight.IsEmpty() || !indent.IsEmpty() || !alignment.IsEmpty() || !background.IsEmpty())
			{
				Writer.BeginAttribute(ContentType2.Style);
				if (!marginTop.IsEmpty())
				{
					Writer.Write("margin-top: ");
					Writer.Write(marginTop.AsPoints().ToString());
					Writer.Write("pt; ");
				}
				if (!marginBottom.IsEmpty())
				{
					Writer.Write("margin-bottom: ");
					Writer.Write(marginBottom.AsPoints().ToString());
					Writer.Write("pt; ");
				}
				if (!marginLeft.IsEmpty())
				{
					Writer.Write("margin-left: ");
					Writer.Write(marginLeft.AsPoints().ToString());
					Writer.Write("pt; ");
				}
				if (!marginRight.IsEmpty())
				{
					Writer.Write("margin-right: ");
					Writer.Write(marginRight.AsPoints().ToString());
					Writer.Write("pt; ");
				}
				if (!paddingLeft.IsEmpty())
				{
					Writer.Write("padding-left: ");
					Writer.Write(paddingLeft.AsPoints().ToString());
					Writer.Write("pt; ");
				}
				if (!paddingRight.IsEmpty())
				{
					Writer.Write("padding-right: ");
					Writer.Write(paddingRight.AsPoints().ToString());
					Writer.Write("pt; ");
				}
				if (!indent.IsEmpty())
				{
					Writer.Write("text-indent: ");
					Writer.Write(indent.AsPoints().ToString());
					Writer.Write("pt; ");
				}
				// An alignment index outside AlignmentTable.Entries writes no text-align, though
				// the style attribute has already been begun.
				if (!alignment.IsEmpty() && alignment.AsIndex() < AlignmentTable.Entries.Length)
				{
					Writer.Write("text-align: ");
					Writer.Write(AlignmentTable.Entries[alignment.AsIndex()].CssName);
					Writer.Write("; ");
				}
				if (!background.IsEmpty())
				{
					Writer.Write("background-color: ");
					// Writes the color as #RRGGBB with two hex digits per channel; for example,
					// red 255, green 128, blue 0 gives #FF8000.
					Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2};", background.AsColor().Red, background.AsColor().Green, background.AsColor().Blue));
					Writer.Write(" ");
				}
			}

			if (GetContext() != 0)
				OpenRun(node);
		}

		// When PreviousSibling() reports the root, a non-breaking space is written as the block's
		// content.
		TreeCursor previous = node.PreviousSibling();
		if (previous.IsRoot())
		{
			Writer.WriteText('\u00A0');
			return true;
		}
		// If the only child is a text node spanning a single chunk position (for example, Size 40
		// and Offset 41) and that chunk is an EndMarker, the block gets a non-breaking space and
		// is closed at once. Returning false keeps that chunk from being walked.
		if (TreeCursor.IsSameAs(node.PreviousSibling(), node.FirstChild()))
		{
			previous = node.PreviousSibling();
			if (previous.CurrentKind() == CalendarType.Text)
			{
				previous = node.PreviousSibling();
				if (previous.Size() + 1u == previous.Offset())
				{
					NodeTable.TextChunk chunk = GetDocument().GetChunk(previous.Size());
					if (chunk.Kind == NodeTable.TextFlags.EndMarker)
					{
						Writer.WriteText('\u00A0');
						OnNodeEntered(node, depth);
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Opens the document. In fragment mode this is only a BodyFragment div. Otherwise it writes
	/// html and head (directly, or through the callback), the meta tags and label, the end of head,
	/// and then body. The attachment wrapper and the root run come last.
	/// </summary>
	protected override bool ShouldContinue(TreeCursor node, int depth)
	{
		if (isFragment)
		{
			Writer.WriteStartTag(ContentType2.Div);
			Writer.WriteAttribute(ContentType2.Class, "BodyFragment");
			Writer.NewLine(true);
		}
		else
		{
			bool replacesEnd = false;
			bool skipsContent = false;
			bool suppressesEnd = false;
			Writer.WriteStartTag(ContentType2.Html);
			if (callback == null)
			{
				Writer.WriteStartTag(ContentType2.Head);
			}
			else
			{
				if (segmentWriter == null)
					segmentWriter = new SegmentWriter(this);
				segmentWriter.WriteEntry(false, ContentType2.Head, false);
				segmentWriter.FlushPending(false);
				callback(segmentWriter, Writer);
				segmentWriter.Reset();
				if (segmentWriter.ReplacesEnd())
					replacesEnd = true;
				if (segmentWriter.SkipsContent())
					skipsContent = true;
				if (segmentWriter.SuppressesEnd())
					suppressesEnd = true;
			}

			// The callback's SkipsContent flag leaves out the meta tags and the label comment.
			if (!skipsContent)
			{
				if (Writer.ShouldWriteCharset())
				{
					Writer.WriteStartTag(ContentType2.Meta);
					Writer.WriteAttribute(ContentType2.HttpEquiv, "Content-Type");
					Writer.BeginAttribute(ContentType2.Content);
					Writer.WriteAttributeText("text/html; charset=");
					// The charset name is looked up from the code page of the writer's encoding.
					Writer.Write(CodePageLookup.GetByCodePage(Writer.GetEncoding().CodePage).Name);
					Writer.NewLine(true);
				}
				Writer.WriteStartTag(ContentType2.Meta);
				Writer.NewLine(true);
				if (GetLabel() != null)
				{
					// The label is emitted as an HTML comment inside head.
					Writer.WriteRaw(string.Concat("<!-- ", GetLabel(), " -->"));
					Writer.NewLine(true);
				}
			}

			// ReplacesEnd calls the callback again with an end entry for head, and SuppressesEnd
			// omits </head>; the replace-end flag takes priority.
			if (replacesEnd)
			{
				segmentWriter.WriteEntry(true, ContentType2.Head, suppressesEnd);
				segmentWriter.FlushPending(false);
				callback(segmentWriter, Writer);
				segmentWriter.Reset();
			}
			else if (!suppressesEnd)
			{
				Writer.WriteEndTag(ContentType2.Head);
				Writer.NewLine(true);
			}
			Writer.WriteStartTag(ContentType2.Body);
			Writer.NewLine(true);
		}
		if (attachment != null && attachment.HasHost())
			attachment.WriteWrapper(true, Writer);
		OpenRun(node);
		return true;
	}

	protected override bool ShouldSkip(TreeCursor node, int depth)
	{
		return false;
	}

	protected override void OnOpenFound(TreeCursor node, int depth)
	{
	}

	protected override void OnLeave(TreeCursor node, int depth)
	{
	}

	/// <summary>
	/// Writes a horizontal rule; the newline after it is written only outside preformatted text.
	/// </summary>
	protected override void OnBeforeEnter(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Writer.WriteStartTag(ContentType2.Hr);
		if (Writer.PreformattedDepth() == 0)
			Writer.NewLine(true);
	}

	/// <summary>
	/// Writes an img tag with src (key 49 text), width (key 36) and height (key 37). With a
	/// callback, the attributes are queued and flushed together before the callback sees them.
	/// </summary>
	protected override void OnAfterLeave(TreeCursor node, int depth)
	{
		if (callback == null)
		{
			Writer.WriteStartTag(ContentType2.Img);
		}
		else
		{
			if (segmentWriter == null)
				segmentWriter = new SegmentWriter(this);
			segmentWriter.WriteEntry(false, ContentType2.Img, false);
		}

		Operand value = node.Lookup(49);
		if (!value.IsEmpty())
		{
			string source = GetDocument().GetPacket(value).GetText();
			if (callback == null)
			{
				Writer.BeginAttribute(ContentType2.Src);
				Writer.Write(source);
			}
			else
			{
				segmentWriter.Enqueue(ContentType2.Src, source);
			}
		}

		value = node.Lookup(36);
		if (!value.IsEmpty())
		{
			if (callback == null)
			{
				Writer.BeginAttribute(ContentType2.Width);
				Writer.Write(value.AsCount().ToString());
			}
			else
			{
				segmentWriter.Enqueue(ContentType2.Width, value.AsCount().ToString());
			}
		}

		value = node.Lookup(37);
		if (!value.IsEmpty())
		{
			if (callback == null)
			{
				Writer.BeginAttribute(ContentType2.Height);
				Writer.Write(value.AsCount().ToString());
			}
			else
			{
				segmentWriter.Enqueue(ContentType2.Height, value.AsCount().ToString());
			}
		}

		if (callback != null)
		{
			segmentWriter.FlushPending(true);
			callback(segmentWriter, Writer);
			segmentWriter.Reset();
		}
		if (Writer.IsInStartTag())
			Writer.CloseStartTag();
	}

	/// <summary>
	/// Writes a col tag with optional width and background color; no end tag is written.
	/// </summary>
	protected override void OnValueSet(TreeCursor node, int depth)
	{
		Writer.WriteStartTag(ContentType2.Col);
		Operand width = node.Lookup(36);
		if (!width.IsEmpty())
			Writer.WriteAttribute(ContentType2.Width, width.AsCount().ToString());
		Operand background = node.Lookup(25);
		if (!background.IsEmpty())
		{
			Writer.BeginAttribute(ContentType2.Style);
			Writer.Write("background-color: ");
			Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}; ", background.AsColor().Red, background.AsColor().Green, background.AsColor().Blue));
		}
		Writer.NewLine(true);
	}

	/// <summary>
	/// Opens the same block markup as a paragraph and returns the same result.
	/// </summary>
	protected override bool ShouldVisitDocType(TreeCursor node, int depth)
	{
		return ShouldDescend(node, depth);
	}

	protected override bool ShouldVisitElement(TreeCursor node, int depth)
	{
		OpenRun(node);
		return true;
	}

	/// <summary>
	/// Opens an anchor with name (key 48) and href (key 46). Returning false when the callback
	/// reports SkipsContent keeps the anchor text from being walked.
	/// </summary>
	protected override bool ShouldVisitFragment(TreeCursor node, int depth)
	{
		bool suppressesEnd = false;
		bool skipsContent = false;
		bool replacesEnd = false;
		if (callback == null)
		{
			Writer.WriteStartTag(ContentType2.A);
		}
		else
		{
			if (segmentWriter == null)
				segmentWriter = new SegmentWriter(this);
			segmentWriter.WriteEntry(false, ContentType2.A, false);
		}

		Operand value = node.Lookup(48);
		if (!value.IsEmpty())
		{
			string name = GetDocument().GetPacket(value).GetText();
			if (callback == null)
			{
				Writer.BeginAttribute(ContentType2.Name);
				Writer.Write(name);
			}
			else
			{
				segmentWriter.Enqueue(ContentType2.Name, name);
			}
		}

		value = node.Lookup(46);
		if (!value.IsEmpty())
		{
			string href = GetDocument().GetPacket(value).GetText();
			if (callback == null)
			{
				Writer.BeginAttribute(ContentType2.Href);
				Writer.Write(href);
			}
			else
			{
				segmentWriter.Enqueue(ContentType2.Href, href);
			}
		}

		if (callback != null)
		{
			segmentWriter.FlushPending(false);
			callback(segmentWriter, Writer);
			segmentWriter.Reset();
			if (segmentWriter.ReplacesEnd())
				replacesEnd = true;
			if (segmentWriter.SkipsContent())
				skipsContent = true;
			if (segmentWriter.SuppressesEnd())
				suppressesEnd = true;

			if (suppressesEnd || replacesEnd)
			{
				// Stack growth: null becomes 4 slots, and a full array doubles with its listCount
				// entries copied. For example, the fifth push grows it from 4 to 8.
				if (listStates == null)
				{
					listStates = new ListState[4];
				}
				else if (listStates.Length == listCount)
				{
					ListState[] grown = new ListState[listStates.Length * 2];
					Array.Copy(listStates, 0, grown, 0, listCount);
					listStates = grown;
				}
				// Level is recorded before listDepth++, so it matches the value OnFragmentFound
				// sees after its decrement.
				listStates[listCount].Level = listDepth;
				listStates[listCount].Numbered = suppressesEnd;
				listStates[listCount].Continued = replacesEnd;
				listCount++;
			}
		}

		if (Writer.IsInStartTag())
			Writer.CloseStartTag();
		listDepth++;
		return !skipsContent;
	}

	protected override bool ShouldVisitAttributes(TreeCursor node, int depth)
	{
		OpenRun(node);
		return true;
	}

	/// <summary>
	/// Opens a list. For example, style 4 with start value 3 writes &lt;ol type="A" start="3"&gt;.
	/// A start value of 1 and style 2 add no attribute, and the vertical margins are always set to
	/// 0pt.
	/// </summary>
	protected override bool ShouldVisitText(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Operand background = node.Lookup(25);
		Operand marginLeft = node.Lookup(28);
		Operand marginRight = node.Lookup(29);
		Operand direction = node.Lookup(11);
		Operand style = node.Lookup(42);
		Operand startAt = node.Lookup(43);
		bool bulleted = true;

		if (style.IsEmpty() || style.AsIndex() == 1)
		{
			Writer.WriteStartTag(ContentType2.Ul);
		}
		else
		{
			Writer.WriteStartTag(ContentType2.Ol);
			bulleted = false;
		}

		if (!direction.IsEmpty())
			Writer.WriteAttribute(ContentType2.Dir, direction.AsBool() ? "rtl" : "ltr");

		if (!bulleted && style.AsIndex() != 2)
			Writer.WriteAttribute(ContentType2.Type, numberingTypes[style.AsIndex()]);

		if (!bulleted && !startAt.IsEmpty() && startAt.AsInt() != 1)
			Writer.WriteAttribute(ContentType2.Start, startAt.AsInt().ToString());

		Writer.BeginAttribute(ContentType2.Style);
		Writer.Write("margin-top: 0pt; ");
		Writer.Write("margin-bottom: 0pt; ");
		if (!background.IsEmpty())
		{
			Writer.Write("background-color: ");
			Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2};", background.AsColor().Red, background.AsColor().Green, background.AsColor().Blue));
		}
		if (!marginLeft.IsEmpty())
		{
			Writer.Write("margin-left: ");
			Writer.Write(marginLeft.AsPoints().ToString());
			Writer.Write("pt; ");
		}
		if (!marginRight.IsEmpty())
		{
			Writer.Write("margin-right: ");
			Writer.Write(marginRight.AsPoints().ToString());
			Writer.Write("pt; ");
		}

		Writer.NewLine(true);
		OpenRun(node);
		return true;
	}

	/// <summary>
	/// Opens a list item and adds a style attribute only when a top or bottom margin is set.
	/// </summary>
	protected override bool ShouldVisitChildren(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Writer.WriteStartTag(ContentType2.Li);
		Operand marginTop = node.Lookup(30);
		Operand marginBottom = node.Lookup(31);
		if (!marginTop.IsEmpty() || !marginBottom.IsEmpty())
		{
			Writer.BeginAttribute(ContentType2.Style);
			if (!marginTop.IsEmpty())
			{
				Writer.Write("margin-top: ");
				Writer.Write(marginTop.AsPoints().ToString());
				Writer.Write("pt; ");
			}
			if (!marginBottom.IsEmpty())
			{
				Writer.Write("margin-bottom: ");
				Writer.Write(marginBottom.AsPoints().ToString());
				Writer.Write("pt; ");
			}
		}
		OpenRun(node);
		return true;
	}

	protected override bool ShouldVisitGroup(TreeCursor node, int depth)
	{
		return true;
	}

	protected override bool ShouldReadName(TreeCursor node, int depth)
	{
		return true;
	}

	protected override bool ShouldReadPrefix(TreeCursor node, int depth)
	{
		return true;
	}

	protected override bool ShouldIgnoreNamespace(TreeCursor node, int depth)
	{
		return true;
	}

	/// <summary>
	/// Opens a table with border 1 and a fixed border style. Width, direction, left margin and
	/// background are added when present.
	/// </summary>
	protected override bool ShouldVisitEntities(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Writer.WriteStartTag(ContentType2.Table);
		Writer.WriteAttribute(ContentType2.Border, "1");
		Operand width = node.Lookup(36);
		if (!width.IsEmpty())
			Writer.WriteAttribute(ContentType2.Width, width.AsCount().ToString());
		Operand direction = node.Lookup(11);
		if (!direction.IsEmpty())
			Writer.WriteAttribute(ContentType2.Dir, direction.AsBool() ? "rtl" : "ltr");

		Writer.BeginAttribute(ContentType2.Style);
		Writer.Write("border:1 solid; border-collapse:collapse; ");
		Operand marginLeft = node.Lookup(28);
		Operand background = node.Lookup(25);
		if (!marginLeft.IsEmpty())
		{
			Writer.Write("margin-left: ");
			Writer.Write(marginLeft.AsPoints().ToString());
			Writer.Write("pt; ");
		}
		if (!background.IsEmpty())
		{
			Writer.Write("background-color: ");
			Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}; ", background.AsColor().Red, background.AsColor().Green, background.AsColor().Blue));
		}
		Writer.NewLine(true);
		return true;
	}

	/// <summary>
	/// Opens a blockquote and the node's run inside it.
	/// </summary>
	protected override bool ShouldVisitNode(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Writer.WriteStartTag(ContentType2.Blockquote);
		Writer.NewLine(true);
		OpenRun(node);
		return true;
	}

	/// <summary>
	/// A cell with key 16 set writes no td but still returns true, so its children are walked.
	/// colspan and rowspan are written only when they differ from 1.
	/// </summary>
	protected override bool ShouldVisitComments(TreeCursor node, int depth)
	{
		Operand merged = node.Lookup(16);
		Operand columnSpan = node.Lookup(44);
		Operand rowSpan = node.Lookup(45);
		if (!merged.IsEmpty() && merged.AsBool())
			return true;

		Writer.NewLine(true);
		Writer.WriteStartTag(ContentType2.Td);
		if (!columnSpan.IsEmpty() && columnSpan.AsInt() != 1)
			Writer.WriteAttribute(ContentType2.Colspan, columnSpan.AsInt().ToString());
		if (!rowSpan.IsEmpty() && rowSpan.AsInt() != 1)
			Writer.WriteAttribute(ContentType2.Rowspan, rowSpan.AsInt().ToString());

		Operand background = node.Lookup(25);
		if (!background.IsEmpty())
		{
			Writer.BeginAttribute(ContentType2.Style);
			Writer.Write("background-color: ");
			Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}; ", background.AsColor().Red, background.AsColor().Green, background.AsColor().Blue));
		}

		OpenRun(node);
		TreeCursor previous = node.PreviousSibling();
		if (previous.IsRoot())
			Writer.WriteRaw("");
		return true;
	}

	/// <summary>
	/// Opens a table row, with optional height and background.
	/// </summary>
	protected override bool ShouldVisitDeclaration(TreeCursor node, int depth)
	{
		Writer.NewLine(true);
		Writer.WriteStartTag(ContentType2.Tr);
		Operand height = node.Lookup(37);
		if (!height.IsEmpty())
			Writer.WriteAttribute(ContentType2.Height, height.AsCount().ToString());
		Operand background = node.Lookup(25);
		if (!background.IsEmpty())
		{
			Writer.BeginAttribute(ContentType2.Style);
			Writer.Write("background-color: ");
			Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}; ", background.AsColor().Red, background.AsColor().Green, background.AsColor().Blue));
		}
		Writer.NewLine(true);
		return true;
	}

	/// <summary>
	/// Opens the run, then writes a break through the writer.
	/// </summary>
	protected override bool ShouldVisitLeaf(TreeCursor node, int depth)
	{
		OpenRun(node);
		Writer.WriteBreak();
		return true;
	}

	/// <summary>
	/// Without key 50 nothing is written and the children are skipped. Otherwise the code of the
	/// first character is written as a numeric reference; for example, 'A' gives "&amp;#65;".
	/// </summary>
	protected override bool ShouldVisitSection(TreeCursor node, int depth)
	{
		Operand symbol = node.Lookup(50);
		if (symbol.IsEmpty())
			return false;
		string text = GetDocument().GetPacket(symbol).GetText();
		OpenRun(node);
		Writer.WriteRaw(string.Format("&#{0};", (int)text[0]));
		return true;
	}
	#endregion

	#region Methods

	/// <summary>
	/// Writes a text chunk, turning a leading URL into an anchor. Detection runs only outside
	/// anchors and when the length is between 11 and 4095; any other chunk is written as plain
	/// text.
	/// </summary>
	private void WriteTextChunk(ref NodeTable.TextChunk chunk, int length)
	{
		int start;
		int position = 0;
		if (listDepth != 0 || length <= 10 || length >= 4096)
		{
			WriteChunks(out start, ref position, ref chunk, length);
			return;
		}

		char[] buffer = GetDocument().GetScratchBuffer();
		chunk.CopyTo(0, buffer, 0, 10);
		start = 0;
		// At most three leading delimiters are skipped. This caps start at 3, so the farthest
		// check, start + 6, reads index 9, inside the 10 characters copied.
		while (start < 3 && (buffer[start] == '<' || buffer[start] == '"' || buffer[start] == '\'' || buffer[start] == '(' || buffer[start] == '['))
			start++;

		bool isLink = false;
		bool addHttp = false;
		bool addFile = false;
		if (buffer[start] == '\\')
		{
			if (buffer[start + 1] == '\\' && char.IsLetterOrDigit(buffer[start + 2]))
			{
				isLink = true;
				addFile = true;
			}
		}
		else
		{
			switch (buffer[start])
			{
				case 'f':
					isLink = (buffer[start + 1] == 't' && buffer[start + 2] == 'p' && buffer[start + 3] == ':')
						|| (buffer[start + 1] == 'i' && buffer[start + 2] == 'l' && buffer[start + 3] == 'e'
							&& buffer[start + 4] == ':' && buffer[start + 5] == '/' && buffer[start + 6] == '/');
					break;
				case 'h':
					isLink = buffer[start + 1] == 't' && buffer[start + 2] == 't' && buffer[start + 3] == 'p'
						&& (buffer[start + 4] == ':' || (buffer[start + 4] == 's' && buffer[start + 5] == ':'));
					break;
				case 'm':
					isLink = buffer[start + 1] == 'a' && buffer[start + 2] == 'i' && buffer[start + 3] == 'l'
						&& buffer[start + 4] == 't' && buffer[start + 5] == 'o' && buffer[start + 6] == ':';
					break;
				case 'w':
					if (buffer[start + 1] == 'w' && buffer[start + 2] == 'w' && buffer[start + 3] == '.')
					{
						isLink = true;
						addHttp = true;
					}
					break;
			}
		}

		if (isLink)
		{
			// end starts as the number of characters now in the buffer: the first 10 plus the rest
			// copied from offset 10.
			int end = 10 + chunk.CopyTo(10, buffer, 10, buffer.Length - 10);
			while (buffer[end - 1] == '>' || buffer[end - 1] == '"' || buffer[end - 1] == '\'' || buffer[end - 1] == ')'
				|| buffer[end - 1] == ']' || buffer[end - 1] == '.' || buffer[end - 1] == ',' || buffer[end - 1] == ';')
				end--;

			if (start != 0)
				Writer.WriteText(buffer, 0, start);

			if (callback == null)
			{
				Writer.WriteStartTag(ContentType2.A);
				Writer.BeginAttribute(ContentType2.Href);
				if (addHttp)
					Writer.Write("http://");
				else if (addFile)
					Writer.Write("file://");
				Writer.WriteAttributeValue(buffer, start, end - start);
				Writer.CloseStartTag();
				Writer.WriteText(buffer, start, end - start);
				Writer.WriteEndTag(ContentType2.A);
			}
			else
			{
				// Uses the same flag protocol as anchors in ShouldVisitFragment, but settles it
				// here because the anchor text is written in this method.
				if (segmentWriter == null)
					segmentWriter = new SegmentWriter(this);
				segmentWriter.WriteEntry(false, ContentType2.A, false);
				string url = new string(buffer, start, end - start);
				if (addHttp)
					url = string.Concat("http://", url);
				else if (addFile)
					url = string.Concat("file://", url);
				segmentWriter.Enqueue(ContentType2.Href, url);
				segmentWriter.FlushPending(false);
				callback(segmentWriter, Writer);
				segmentWriter.Reset();
				if (Writer.IsInStartTag())
					Writer.CloseStartTag();
				if (!segmentWriter.SkipsContent())
					Writer.WriteText(buffer, start, end - start);
				if (segmentWriter.ReplacesEnd())
				{
					segmentWriter.WriteEntry(true, ContentType2.A, segmentWriter.SuppressesEnd());
					segmentWriter.FlushPending(false);
					callback(segmentWriter, Writer);
					segmentWriter.Reset();
				}
				else if (!segmentWriter.SuppressesEnd())
				{
					Writer.WriteEndTag(ContentType2.A);
				}
				if (Writer.IsInStartTag())
					Writer.CloseStartTag();
			}

			// If the link reached the end of the chunk, nothing is left to write; otherwise the
			// text after it follows.
			position += end;
			if (position == length)
				return;
		}

		WriteChunks(out start, ref position, ref chunk, length);
	}

	/// <summary>
	/// Opens inline tags for the entries from node.Siblings(). Keys 2 to 7 open b, i, u, strike,
	/// sub or sup only when true. Keys 8, 9, 11 and 18 always open a span, and the value chooses
	/// its style or direction.
	/// </summary>
	private void OpenRun(TreeCursor node)
	{
		EntryEnumerator entries = node.Siblings();
		if (!entries.MoveNext())
			return;
		ValueEntry entry = entries.GetCurrent();
		while (true)
		{
			switch (entry.GetKey())
			{
				case 2:
					if (entry.GetValue().AsBool())
						Writer.WriteStartTag(ContentType2.B);
					break;
				case 3:
					if (entry.GetValue().AsBool())
						Writer.WriteStartTag(ContentType2.I);
					break;
				case 4:
					if (entry.GetValue().AsBool())
						Writer.WriteStartTag(ContentType2.U);
					break;
				case 5:
					if (entry.GetValue().AsBool())
						Writer.WriteStartTag(ContentType2.Strike);
					break;
				case 6:
					if (entry.GetValue().AsBool())
						Writer.WriteStartTag(ContentType2.Sub);
					break;
				case 7:
					if (entry.GetValue().AsBool())
						Writer.WriteStartTag(ContentType2.Sup);
					break;
				case 8:
					Writer.WriteStartTag(ContentType2.Span);
					Writer.BeginAttribute(ContentType2.Style);
					Writer.Write(entry.GetValue().AsBool() ? "font-variant: small-caps;" : "font-variant: normal;");
					break;
				case 9:
					Writer.WriteStartTag(ContentType2.Span);
					Writer.BeginAttribute(ContentType2.Style);
					Writer.Write(entry.GetValue().AsBool() ? "text-transform: uppercase;" : "text-transform: none;");
					break;
				case 11:
					Writer.WriteStartTag(ContentType2.Span);
					Writer.BeginAttribute(ContentType2.Dir);
					Writer.Write(entry.GetValue().AsBool() ? "rtl" : "ltr");
					break;
				case 18:
					Writer.WriteStartTag(ContentType2.Span);
					Writer.BeginAttribute(ContentType2.Style);
					Writer.Write("background-color:");
					Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}", entry.GetValue().AsColor().Red, entry.GetValue().AsColor().Green, entry.GetValue().AsColor().Blue));
					break;
				case 20:
				case 21:
				case 22:
				{
					// A run of consecutive keys 20 to 22 shares one font tag. When a different key
					// stops the run, continue dispatches that entry again without advancing; if
					// the entries run out, the method returns.
					Writer.WriteStartTag(ContentType2.Font);
					while (true)
					{
						ushort key = entry.GetKey();
						if (key == 22)
						{
							Writer.BeginAttribute(ContentType2.Face);
							if (!entry.GetValue().IsList())
							{
								Writer.Write(GetDocument().GetPacket(entry.GetValue()).GetText());
							}
							else
							{
								// A list value writes every face name, separated by ", ".
								TableRowRef names = GetDocument().GetRow(entry.GetValue());
								for (int i = 0; i < names.Count; i++)
								{
									string name = names.GetEntry(i).GetText();
									if (i != 0)
										Writer.Write(", ");
									Writer.Write(name);
								}
							}
						}
						else if (key == 21)
						{
							if (entry.GetValue().IsAbsolute())
							{
								Writer.BeginAttribute(ContentType2.Size);
								// An absolute size is converted by Operand.ToFontSize. A relative
								// non-zero size keeps its sign, so 2 becomes "+2" and -1 stays
								// "-1".
								Writer.Write(Operand.ToFontSize(entry.GetValue().AsRaw()).ToString());
							}
							else if (entry.GetValue().IsInteger())
							{
								Writer.BeginAttribute(ContentType2.Size);
								Writer.Write(entry.GetValue().AsSigned().ToString());
							}
							else if (entry.GetValue().IsRelative() && entry.GetValue().AsSigned() != 0)
							{
								Writer.BeginAttribute(ContentType2.Size);
								if (entry.GetValue().AsSigned() <= 0)
									Writer.Write(entry.GetValue().AsSigned().ToString());
								else
									Writer.Write(string.Concat("+", entry.GetValue().AsSigned().ToString()));
							}
						}
						else if (key == 20)
						{
							Writer.BeginAttribute(ContentType2.Color);
							Writer.Write(string.Format("#{0:X2}{1:X2}{2:X2}", entry.GetValue().AsColor().Red, entry.GetValue().AsColor().Green, entry.GetValue().AsColor().Blue));
						}
						else
						{
							break;
						}
						if (!entries.MoveNext())
							return;
						entry = entries.GetCurrent();
					}
					continue;
				}
			}
			if (!entries.MoveNext())
				return;
			entry = entries.GetCurrent();
		}
	}

	/// <summary>
	/// Writes the pieces of a chunk from position until position equals end. start reports the
	/// buffer offset of the last piece.
	/// </summary>
	private void WriteChunks(out int start, ref int position, ref NodeTable.TextChunk chunk, int end)
	{
		while (true)
		{
			char[] buffer;
			int count;
			chunk.GetText(position, out buffer, out start, out count);
			Writer.WriteText(buffer, start, count);
			position = position + count;
			if (position == end)
				break;
		}
	}

	/// <summary>
	/// Writes end tags for the entries from node.Children(), using the same keys as OpenRun. Keys
	/// 8, 9, 11 and 18 each close one span, and each run of keys 20 to 22 closes one font.
	/// </summary>
	private void CloseRun(TreeCursor node)
	{
		EntryEnumerator2 entries = node.Children();
		if (!entries.MoveNext())
			return;
		ValueEntry entry = entries.GetCurrent();
		while (true)
		{
			switch (entry.GetKey())
			{
				case 2:
					if (entry.GetValue().AsBool())
						Writer.WriteEndTag(ContentType2.B);
					break;
				case 3:
					if (entry.GetValue().AsBool())
						Writer.WriteEndTag(ContentType2.I);
					break;
				case 4:
					if (entry.GetValue().AsBool())
						Writer.WriteEndTag(ContentType2.U);
					break;
				case 5:
					if (entry.GetValue().AsBool())
						Writer.WriteEndTag(ContentType2.Strike);
					break;
				case 6:
					if (entry.GetValue().AsBool())
						Writer.WriteEndTag(ContentType2.Sub);
					break;
				case 7:
					if (entry.GetValue().AsBool())
						Writer.WriteEndTag(ContentType2.Sup);
					break;
				case 8:
				case 9:
				case 11:
				case 18:
					Writer.WriteEndTag(ContentType2.Span);
					break;
				case 20:
				case 21:
				case 22:
				{
					Writer.WriteEndTag(ContentType2.Font);
					bool pending = false;
					while (true)
					{
						ushort key = entry.GetKey();
						if (key != 22 && key != 21 && key != 20)
						{
							// A non-font key ended the run; pending sends it back through the
							// switch without advancing the enumerator.
							pending = true;
							break;
						}
						if (!entries.MoveNext())
							break;
						entry = entries.GetCurrent();
					}
					if (pending)
						continue;
					break;
				}
			}
			if (!entries.MoveNext())
				return;
			entry = entries.GetCurrent();
		}
	}
	#endregion

	/// <summary>
	/// One deferred anchor end: the open-anchor depth when it was pushed, plus the suppress-end and
	/// replace-end flags the callback reported.
	/// </summary>
	private struct ListState
	{
		public int Level;
		public bool Numbered;
		public bool Continued;
	}
}
