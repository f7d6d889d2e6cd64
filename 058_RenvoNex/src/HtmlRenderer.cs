/*
 * Renders a document tree as HTML through a ContentWriter, with one override per kind of node. The
 * bool-returning hooks write start markup and attributes, using WriteFormatting for inline
 * formatting entries. The matching void hooks write the end markup, using CloseFormatting to
 * mirror those entries. When an ElementCallback is supplied, the head, anchor and image elements
 * are built in the attribute buffer bud and handed to the callback, which can suppress content or
 * end tags. The callback's per-anchor results are kept on the m_tagStates stack, keyed by
 * m_nestingLevel, so that WriteListEntries can honor them. ProcessTextRun writes text runs and
 * turns bare URLs in plain text into anchors.
 */
using System;
using System.Text;
using RenvoNex.Implementation.IO.Common;
using RenvoNex.Implementation.IO.Html;

internal partial class HtmlRenderer : HtmlTokenSource, ByteSource
{
	/// <summary>
	/// Output target for every hook. Disposal sets it to null, and the ByteSource forwarders check
	/// for null before using it.
	/// </summary>
	internal ContentWriter Writer;

	/// <summary>
	/// Indexed by the list-type value of property 42 in WriteParagraphMargins. Indices 0 and 1 are
	/// null because value 1 yields ul and value 2 gets no type attribute. For example, list type 4
	/// writes type="A".
	/// </summary>
	private static string[] s_alphabets = { null, null, "1", "a", "A", "i", "I" };

	/// <summary>
	/// When null, tags and attributes go straight to Writer. Otherwise they are collected in bud
	/// and passed to this callback, whose fyo/fza/fyz results steer what follows.
	/// </summary>
	private ElementCallback m_elementCallback;
	/// <summary>
	/// Stack of callback results for open anchors. WriteTableStructure pushes an entry only when
	/// the callback set pending or closed. WriteListEntries pops it when the top Depth equals the
	/// decremented nesting level.
	/// </summary>
	private TagState[] m_tagStates;
	private int m_tagStateCount;
	private bool m_extraOption;
	/// <summary>
	/// Anchor depth. WriteTableStructure increments it and WriteListEntries decrements it, so it is
	/// nonzero inside an anchor, and ProcessTextRun auto-links only at zero.
	/// </summary>
	private int m_nestingLevel;
	private HeaderFooterWriter m_headerFooterWriter;
	/// <summary>
	/// When true, WriteBody emits a div with class BodyFragment and WriteDivBlock ends it, instead
	/// of a full html/head/body skeleton.
	/// </summary>
	private bool m_enableBodyFragments;

	internal HtmlRenderer(ContentWriter writer, HeaderFooterWriter headerFooterWriter, bool enableBodyFragments, bool extraOption, ElementCallback elementCallback)
	{
		Writer = writer;
		m_headerFooterWriter = headerFooterWriter;
		m_enableBodyFragments = enableBodyFragments;
		m_extraOption = extraOption;
		m_elementCallback = elementCallback;
	}

	internal override bool __n4e07408562bedb8b60ce05c1()
	{
		return Writer.qen();
	}

	internal override bool IsSuppressed()
	{
		return false;
	}

	/// <summary>
	/// Always throws, so an encoding cannot be set through this renderer.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(Encoding encoding)
	{
		throw new InvalidOperationException();
	}

	/// <summary>
	/// Writer.qeh runs only after the base EndDocument succeeds. On failure, false is returned and
	/// Writer is left untouched.
	/// </summary>
	public override bool EndDocument()
	{
		if (!base.EndDocument())
			return false;
		Writer.qeh();
		return true;
	}

	/// <summary>
	/// Forwards to Writer and yields false once Writer has been cleared by disposal.
	/// </summary>
	bool ByteSource.__n5feceb66ffc86f38d952786c()
	{
		if (Writer != null)
			return ((ByteSource)Writer).__n5feceb66ffc86f38d952786c();
		return false;
	}

	void ByteSource.__n6b86b273ff34fce19d6b804e()
	{
		if (Writer != null)
			((ByteSource)Writer).__n6b86b273ff34fce19d6b804e();
	}

	/// <summary>
	/// Resets m_nestingLevel to zero after forwarding, so the auto-link check in ProcessTextRun
	/// starts outside any anchor for the next use.
	/// </summary>
	void ByteSource.__nd4735e3a265e16eee03f5971()
	{
		((ByteSource)Writer).__nd4735e3a265e16eee03f5971();
		btv();
		if (m_headerFooterWriter != null)
			m_headerFooterWriter.__n19581e27de7ced00ff1ce50b();
		m_nestingLevel = 0;
	}

	/// <summary>
	/// Walks the node's text runs from node.Length() until the position reaches node.Offset(),
	/// advancing by the cursor's hxz() after each run and dispatching on the run type. NonSpace
	/// runs may be split into leading delimiters, an anchor around a recognised URL, and trailing
	/// text.
	/// </summary>
	protected override bool ProcessTextRun(MimeNode node, int level)
	{
		uint position = node.Length();
		while (position != node.Offset())
		{
			Book.TextRunCursor cursor = btr().hwl(position);
			int runLength = cursor.hxy();
			Book.TextRunType runType = cursor.hxx();
			switch (runType)
			{
				case Book.TextRunType.Space:
					Writer.__n4e07408562bedb8b60ce05c1(runLength);
					break;
				case Book.TextRunType.NbSp:
					Writer.__n6b86b273ff34fce19d6b804e(runLength);
					break;
				// Handles each newline in the run separately, writing a Br only when Writer.qez()
				// is zero before the call with false.
				case Book.TextRunType.NewLine:
					while (runLength-- != 0)
					{
						if (Writer.qez() == 0)
							Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Br);
						Writer.__n6b86b273ff34fce19d6b804e(false);
					}
					break;
				case Book.TextRunType.Tabulation:
					Writer.__n5feceb66ffc86f38d952786c(runLength);
					break;
				case Book.TextRunType.NonSpace:
				{
					int start;
					int written = 0;
					// Plain output is used inside an anchor, for runs of 10 or fewer characters
					// and for runs of 4096 or more. Only runs of 11 to 4095 characters outside
					// anchors are scanned for URLs.
					if (m_nestingLevel != 0 || runLength <= 10 || runLength >= 4096)
					{
						WriteTextChunks(out start, ref written, ref cursor, runLength);
						break;
					}
					char[] buffer = btr().hwl();
					// Copies exactly the first 10 characters. With start at most 3, the deepest
					// prefix test reads buffer[start + 6], at most index 9, so every check stays
					// inside the copied part.
					cursor.hxz(0, buffer, 0, 10);
					start = 0;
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
								if (buffer[start + 1] == 't' && buffer[start + 2] == 'p' && buffer[start + 3] == ':')
									isLink = true;
								else if (buffer[start + 1] == 'i' && buffer[start + 2] == 'l' && buffer[start + 3] == 'e' &&
									buffer[start + 4] == ':' && buffer[start + 5] == '/' && buffer[start + 6] == '/')
									isLink = true;
								break;
							case 'h':
								if (buffer[start + 1] == 't' && buffer[start + 2] == 't' && buffer[start + 3] == 'p' &&
									(buffer[start + 4] == ':' || (buffer[start + 4] == 's' && buffer[start + 5] == ':')))
									isLink = true;
								break;
							case 'm':
								if (buffer[start + 1] == 'a' && buffer[start + 2] == 'i' && buffer[start + 3] == 'l' &&
									buffer[start + 4] == 't' && buffer[start + 5] == 'o' && buffer[start + 6] == ':')
									isLink = true;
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

					if (!isLink)
					{
						WriteTextChunks(out start, ref written, ref cursor, runLength);
						break;
					}

					// Copies the rest of the run after the first 10 characters, so end is the
					// count of run characters now in buffer.
					int end = 10 + cursor.hxz(10, buffer, 10, buffer.Length - 10);
					while (buffer[end - 1] == '>' || buffer[end - 1] == '"' || buffer[end - 1] == '\'' || buffer[end - 1] == ')' ||
						buffer[end - 1] == ']' || buffer[end - 1] == '.' || buffer[end - 1] == ',' || buffer[end - 1] == ';')
						end--;

					if (start != 0)
						Writer.__n4e07408562bedb8b60ce05c1(buffer, 0, start);

					// Without a callback, the prefix is added only to the href value, while the
					// visible link text stays as typed.
					if (m_elementCallback == null)
					{
						Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.A);
						Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Href);
						if (addHttp)
							Writer.__n7902699be42c8a8e46fbbb45("http://");
						else if (addFile)
							Writer.__n7902699be42c8a8e46fbbb45("file://");
						Writer.__nef2d127de37b942baad06145(buffer, start, end - start);
						Writer.qes();
						Writer.__n4e07408562bedb8b60ce05c1(buffer, start, end - start);
						Writer.qei(HtmlNameIndex.A);
					}
					else
					{
						// bud is created on first use and reused by every callback-driven element.
						if (bud == null)
							bud = new HtmlAttributeBuffer(this);
						bud.WriteAndReset(false, HtmlNameIndex.A, false);
						string url = new string(buffer, start, end - start);
						if (addHttp)
							url = "http://" + url;
						else if (addFile)
							url = "file://" + url;
						bud.AddAttribute(HtmlNameIndex.Href, url);
						bud.WriteBuffered(false);
						// Same callback protocol as for head and anchor elements. fza() suppresses
						// the link text, fyo() asks for a second pass for the end, and otherwise
						// the A end is written unless fyz() says it was already handled.
						m_elementCallback.Invoke(bud, Writer);
						bud.fyw();
						if (Writer.qem())
							Writer.qes();
						if (!bud.fza())
							Writer.__n4e07408562bedb8b60ce05c1(buffer, start, end - start);
						if (bud.fyo())
						{
							bud.WriteAndReset(true, HtmlNameIndex.A, bud.fyz());
							bud.WriteBuffered(false);
							m_elementCallback.Invoke(bud, Writer);
							bud.fyw();
						}
						else if (!bud.fyz())
						{
							Writer.qei(HtmlNameIndex.A);
						}
						if (Writer.qem())
							Writer.qes();
					}

					// end is an index into the run itself, so it counts the leading delimiters
					// too. In the trace above, written becomes 11 and the last two characters ")."
					// go through WriteTextChunks.
					written += end;
					if (written != runLength)
						WriteTextChunks(out start, ref written, ref cursor, runLength);
					break;
				}
			}
			position += (uint)cursor.hxz();
		}
		return true;
	}

	/// <summary>
	/// Disposes Writer and clears it before the base disposal, so later ByteSource forwards see
	/// null and do nothing.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(bool disposing)
	{
		if (Writer != null)
			((IDisposable)Writer).Dispose();
		Writer = null;
		base.__n5feceb66ffc86f38d952786c(disposing);
	}

	/// <summary>
	/// Mirrors WriteParagraphStyle. When that hook writes formatting after the div (bts() nonzero),
	/// formatting is closed first here. When it writes formatting before the div, formatting is
	/// closed after Div, so the tags nest in reverse order.
	/// </summary>
	protected override void WriteTableRows(MimeNode node, int level)
	{
		PropertyValue preformatted = node.Find(12);
		PropertyValue nesting = node.Find(27);
		// Pre when property 12 is true, otherwise one Div per level of property 27, matching what
		// WriteParagraphStyle opened.
		if (!preformatted.kkq() && preformatted.klm())
		{
			Writer.qei(HtmlNameIndex.Pre);
		}
		else if (!nesting.kkq() && nesting.kls() != 0)
		{
			for (int i = 0; i < nesting.kls(); i++)
				Writer.qei(HtmlNameIndex.Div);
		}
		else
		{
			if ((int)bts() != 0)
				CloseFormatting(node);
			Writer.qei(HtmlNameIndex.Div);
			if ((int)bts() == 0)
				CloseFormatting(node);
		}
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	/// <summary>
	/// Counterpart of WriteBody: closes the node's formatting, lets the header/footer writer emit
	/// with false when bsw() holds, then ends either the fragment div or body and html.
	/// </summary>
	protected override void WriteDivBlock(MimeNode node, int level)
	{
		CloseFormatting(node);
		if (m_headerFooterWriter != null && m_headerFooterWriter.bsw())
			m_headerFooterWriter.__n5feceb66ffc86f38d952786c(false, Writer);
		if (m_enableBodyFragments)
		{
			Writer.__n6b86b273ff34fce19d6b804e(true);
			Writer.qei(HtmlNameIndex.Div);
		}
		else
		{
			Writer.__n6b86b273ff34fce19d6b804e(true);
			Writer.qei(HtmlNameIndex.Body);
			Writer.__n6b86b273ff34fce19d6b804e(true);
			Writer.qei(HtmlNameIndex.Html);
		}
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	protected override void OnEmptyElement(MimeNode node, int level)
	{
	}

	/// <summary>
	/// Same end markup as a paragraph block.
	/// </summary>
	protected override void WriteTableCell(MimeNode node, int level)
	{
		WriteTableRows(node, level);
	}

	protected override void WriteEndTag(MimeNode node, int level)
	{
		CloseFormatting(node);
	}

	/// <summary>
	/// Counterpart of WriteTableStructure. The nesting level is decremented before comparing,
	/// because the push recorded the level prior to its increment. With no stored state, pending
	/// stays false and the A end is written directly.
	/// </summary>
	protected override void WriteListEntries(MimeNode node, int level)
	{
		bool pending = false;
		bool closed = false;
		m_nestingLevel--;
		if (m_tagStateCount != 0 && m_tagStates[m_tagStateCount - 1].Depth == m_nestingLevel)
		{
			m_tagStateCount--;
			pending = m_tagStates[m_tagStateCount].Pending;
			closed = m_tagStates[m_tagStateCount].Closed;
		}
		if (closed)
		{
			// closed can be true only when a callback was present at push time, so bud exists
			// here.
			bud.WriteAndReset(true, HtmlNameIndex.A, pending);
			bud.WriteBuffered(false);
			m_elementCallback.Invoke(bud, Writer);
			bud.fyw();
		}
		else if (!pending)
		{
			Writer.qei(HtmlNameIndex.A);
		}
		if (Writer.qem())
			Writer.qes();
	}

	protected override void WriteBlockEnd(MimeNode node, int level)
	{
		CloseFormatting(node);
	}

	/// <summary>
	/// Uses the same test on property 42 as WriteParagraphMargins, so the end tag matches the
	/// opened ul or ol.
	/// </summary>
	protected override void WriteListBlock(MimeNode node, int level)
	{
		CloseFormatting(node);
		PropertyValue listType = node.Find(42);
		Writer.__n6b86b273ff34fce19d6b804e(true);
		if (listType.kkq() || listType.kln() == 1)
			Writer.qei(HtmlNameIndex.Ul);
		else
			Writer.qei(HtmlNameIndex.Ol);
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	/// <summary>
	/// Ends the P started by WriteVerticalMargins.
	/// </summary>
	protected override void WriteLineBreak(MimeNode node, int level)
	{
		CloseFormatting(node);
		Writer.qei(HtmlNameIndex.P);
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	protected override void __n5feceb66ffc86f38d952786c(MimeNode node, int level)
	{
	}

	protected override void WriteDocType(MimeNode node, int level)
	{
	}

	protected override void WriteProcessingInstruction(MimeNode node, int level)
	{
	}

	protected override void WriteEntity(MimeNode node, int level)
	{
	}

	/// <summary>
	/// Ends the Table started by WriteTableBorders.
	/// </summary>
	protected override void WriteHorizontalRule(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.qei(HtmlNameIndex.Table);
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	/// <summary>
	/// Ends the Li started by WriteSection.
	/// </summary>
	protected override void ResetNesting(MimeNode node, int level)
	{
		CloseFormatting(node);
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.qei(HtmlNameIndex.Li);
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	/// <summary>
	/// Merged cells (property 16 true) get no Td end, matching WriteTableCellStyle, which skips
	/// them.
	/// </summary>
	protected override void WriteLink(MimeNode node, int level)
	{
		PropertyValue merged = node.Find(16);
		if (merged.kkq() || !merged.klm())
		{
			CloseFormatting(node);
			Writer.qei(HtmlNameIndex.Td);
			Writer.__n6b86b273ff34fce19d6b804e(true);
		}
		node.Find(25);
	}

	/// <summary>
	/// Ends the Tr started by WriteBackgroundStyle.
	/// </summary>
	protected override void WriteAnchor(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.qei(HtmlNameIndex.Tr);
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	/// <summary>
	/// Reverse order of the hook at the end of the class, which calls WriteFormatting before qej.
	/// </summary>
	protected override void __n6b51d431df5d7f141cbececc(MimeNode node, int level)
	{
		Writer.qeg();
		CloseFormatting(node);
	}

	protected override void WriteEndElement(MimeNode node, int level)
	{
		CloseFormatting(node);
	}

	/// <summary>
	/// Opens a paragraph as Pre, nested Divs or a styled Div, then handles empty content. For a
	/// single-space paragraph it writes a no-break space, emits the closing markup itself through
	/// WriteTableRows, and returns false.
	/// </summary>
	protected override bool WriteParagraphStyle(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		PropertyValue preformatted = node.Find(12);
		PropertyValue nesting = node.Find(27);
		if (!preformatted.kkq() && preformatted.klm())
		{
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Pre);
		}
		else if (!nesting.kkq() && nesting.kls() != 0)
		{
			for (int i = 0; i < nesting.kls(); i++)
				Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Div);
		}
		else
		{
			// The bts() value decides whether formatting wraps the div from outside or is written
			// inside it, and WriteTableRows relies on the same test when closing.
			if ((int)bts() == 0)
				WriteFormatting(node);
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Div);
			if ((int)bts() == 0)
				Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Class, "PlainText");

			PropertyValue marginTop = node.Find(30);
			PropertyValue marginBottom = node.Find(31);
			PropertyValue marginLeft = node.Find(28);
			PropertyValue marginRight = node.Find(29);
			PropertyValue paddingLeft = node.Find(32);
			PropertyValue paddingRight = node.Find(33);
			PropertyValue textIndent = node.Find(24);
			PropertyValue alignment = node.Find(23);
			PropertyValue background = node.Find(25);
			PropertyValue direction = node.Find(11);

			if (!direction.kkq())
				Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Dir, direction.klm() ? "rtl" : "ltr");

			// A style attribute is started only if at least one of the nine style properties is
			// present, so no empty style attribute is written.
			if (!marginTop.kkq() || !marginBottom.kkq() || !marginLeft.kkq() || !marginRight.kkq() ||
				!paddingLeft.kkq() || !paddingRight.kkq() || !textIndent.kkq() || !alignment.kkq() || !background.kkq())
			{
				Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
				if (!marginTop.kkq())
				{
					Writer.__n7902699be42c8a8e46fbbb45("margin-top: ");
					Writer.__n7902699be42c8a8e46fbbb45(marginTop.kma().ToString());
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
				if (!marginBottom.kkq())
				{
					Writer.__n7902699be42c8a8e46fbbb45("margin-bottom: ");
					Writer.__n7902699be42c8a8e46fbbb45(marginBottom.kma().ToString());
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
				if (!marginLeft.kkq())
				{
					Writer.__n7902699be42c8a8e46fbbb45("margin-left: ");
					Writer.__n7902699be42c8a8e46fbbb45(marginLeft.kma().ToString());
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
				if (!marginRight.kkq())
				{
					Writer.__n7902699be42c8a8e46fbbb45("margin-right: ");
					Writer.__n7902699be42c8a8e46fbbb45(marginRight.kma().ToString());
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
				if (!paddingLeft.kkq())
				{
					Writer.__n7902699be42c8a8e46fbbb45("padding-left: ");
					Writer.__n7902699be42c8a8e46fbbb45(paddingLeft.kma().ToString());
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
				if (!paddingRight.kkq())
				{
					Writer.__n7902699be42c8a8e46fbbb45("padding-right: ");
					Writer.__n7902699be42c8a8e46fbbb45(paddingRight.kma().ToString());
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
				if (!textIndent.kkq())
				{
					Writer.__n7902699be42c8a8e46fbbb45("text-indent: ");
					Writer.__n7902699be42c8a8e46fbbb45(textIndent.kma().ToString());
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
				// Alignment is written only when its value indexes inside LengthParser.exw.
				if (!alignment.kkq() && alignment.kln() < LengthParser.exw.Length)
				{
					Writer.__n7902699be42c8a8e46fbbb45("text-align: ");
					Writer.__n7902699be42c8a8e46fbbb45(LengthParser.exw[alignment.kln()].eyg);
					Writer.__n7902699be42c8a8e46fbbb45("; ");
				}
				if (!background.kkq())
				{
					PackedColor color = background.klo();
					Writer.__n7902699be42c8a8e46fbbb45("background-color: ");
					// Each channel is two uppercase hex digits. For example, red 255, green 128
					// and blue 0 give "#FF8000;".
					Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2};", color.GetRed(), color.GetGreen(), color.GetBlue()));
					Writer.__n7902699be42c8a8e46fbbb45("pt; ");
				}
			}

			if ((int)bts() != 0)
				WriteFormatting(node);
		}

		MimeNode firstChild = node.FirstChild();
		// A paragraph with no children gets a no-break space so that it still has content.
		if (firstChild.IsNull())
		{
			Writer.qei('\u00A0');
			return true;
		}
		// Matches a sole text child whose Length() + 1 equals its Offset() and whose run at
		// Length() is a Space run.
		if (MimeNode.IsSameNode(node.FirstChild(), node.LastChild()) &&
			firstChild.MetaType() == MetaContainerType.Text &&
			firstChild.Length() + 1u == firstChild.Offset() &&
			btr().hwl(firstChild.Length()).hxx() == Book.TextRunType.Space)
		{
			Writer.qei('\u00A0');
			WriteTableRows(node, level);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Writes either a BodyFragment div or the html, head and body start, then header output and
	/// the node's formatting.
	/// </summary>
	protected override bool WriteBody(MimeNode node, int level)
	{
		if (m_enableBodyFragments)
		{
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Div);
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Class, "BodyFragment");
			Writer.__n6b86b273ff34fce19d6b804e(true);
		}
		else
		{
			bool closeByCallback = false;
			bool skipHeadContent = false;
			bool headClosed = false;

			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Html);
			if (m_elementCallback == null)
			{
				Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Head);
			}
			else
			{
				if (bud == null)
					bud = new HtmlAttributeBuffer(this);
				// With a callback, the head element is built in bud so the callback can change or
				// replace it.
				bud.WriteAndReset(false, HtmlNameIndex.Head, false);
			}

			if (m_elementCallback != null)
			{
				bud.WriteBuffered(false);
				m_elementCallback.Invoke(bud, Writer);
				bud.fyw();
				// The callback may ask for a second pass at the head end (fyo), suppress the meta
				// and comment content (fza), or report the end as already handled (fyz).
				if (bud.fyo())
					closeByCallback = true;
				if (bud.fza())
					skipHeadContent = true;
				if (bud.fyz())
					headClosed = true;
			}

			if (!skipHeadContent)
			{
				// The charset meta is written only when Writer.qew() holds, naming the charset
				// looked up from the writer's code page.
				if (Writer.qew())
				{
					Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Meta);
					Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.HttpEquiv, "Content-Type");
					Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Content);
					Writer.qem("text/html; charset=");
					Writer.__n7902699be42c8a8e46fbbb45(CodePageInfo.GetByCodePage(Writer.qev().CodePage).Name());
					Writer.__n6b86b273ff34fce19d6b804e(true);
				}
				Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Meta);
				Writer.__n6b86b273ff34fce19d6b804e(true);
				// Any btq() text is written inside an HTML comment in the head.
				if (btq() != null)
				{
					Writer.qen("<!-- " + btq() + " -->");
					Writer.__n6b86b273ff34fce19d6b804e(true);
				}
			}

			// Ends the head by a second callback pass, by writing the Head end unless the callback
			// already handled it, or by nothing at all.
			if (closeByCallback)
			{
				bud.WriteAndReset(true, HtmlNameIndex.Head, headClosed);
				bud.WriteBuffered(false);
				m_elementCallback.Invoke(bud, Writer);
				bud.fyw();
			}
			else if (!headClosed)
			{
				Writer.qei(HtmlNameIndex.Head);
				Writer.__n6b86b273ff34fce19d6b804e(true);
			}

			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Body);
			Writer.__n6b86b273ff34fce19d6b804e(true);
		}

		// Header output (passed true) follows the body start, while WriteDivBlock emits footer
		// output (passed false) before the body ends.
		if (m_headerFooterWriter != null && m_headerFooterWriter.bsv())
			m_headerFooterWriter.__n5feceb66ffc86f38d952786c(true, Writer);

		WriteFormatting(node);
		return true;
	}

	protected override bool CanWriteChild(MimeNode node, int level)
	{
		return false;
	}

	protected override void __nef2d127de37b942baad06145(MimeNode node, int level)
	{
	}

	protected override void WriteComment(MimeNode node, int level)
	{
	}

	/// <summary>
	/// The line break after Hr is written only when Writer.qez() is zero.
	/// </summary>
	protected override void WriteBreak(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Hr);
		if (Writer.qez() == 0)
			Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	/// <summary>
	/// Builds an img element from properties 49 (src), 36 (width) and 37 (height). Each value goes
	/// either straight to Writer or into bud, depending on whether a callback exists.
	/// </summary>
	protected override void WriteCellAttributes(MimeNode node, int level)
	{
		if (m_elementCallback == null)
		{
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Img);
		}
		else
		{
			if (bud == null)
				bud = new HtmlAttributeBuffer(this);
			bud.WriteAndReset(false, HtmlNameIndex.Img, false);
		}

		PropertyValue value = node.Find(49);
		if (!value.kkq())
		{
			// Property values that name text are resolved to strings through btr().hwl before
			// being written.
			TableSlot slot = btr().hwl(value);
			string source = slot.GetText();
			if (m_elementCallback == null)
			{
				Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Src);
				Writer.__n7902699be42c8a8e46fbbb45(source);
			}
			else
			{
				bud.AddAttribute(HtmlNameIndex.Src, source);
			}
		}

		value = node.Find(36);
		if (!value.kkq())
		{
			if (m_elementCallback == null)
			{
				Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Width);
				Writer.__n7902699be42c8a8e46fbbb45(value.kmi().ToString());
			}
			else
			{
				bud.AddAttribute(HtmlNameIndex.Width, value.kmi().ToString());
			}
		}

		value = node.Find(37);
		if (!value.kkq())
		{
			if (m_elementCallback == null)
			{
				Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Height);
				Writer.__n7902699be42c8a8e46fbbb45(value.kmi().ToString());
			}
			else
			{
				bud.AddAttribute(HtmlNameIndex.Height, value.kmi().ToString());
			}
		}

		if (m_elementCallback != null)
		{
			bud.WriteBuffered(true);
			m_elementCallback.Invoke(bud, Writer);
			bud.fyw();
		}
		if (Writer.qem())
			Writer.qes();
	}

	/// <summary>
	/// Writes a col element with optional width and background colour.
	/// </summary>
	protected override void WriteCellStyle(MimeNode node, int level)
	{
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Col);
		PropertyValue width = node.Find(36);
		if (!width.kkq())
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Width, width.kmi().ToString());
		PropertyValue background = node.Find(25);
		if (!background.kkq())
		{
			Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
			PackedColor color = background.klo();
			Writer.__n7902699be42c8a8e46fbbb45("background-color: ");
			Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2}; ", color.GetRed(), color.GetGreen(), color.GetBlue()));
		}
		Writer.__n6b86b273ff34fce19d6b804e(true);
	}

	protected override bool WriteSpan(MimeNode node, int level)
	{
		return bts(node, level);
	}

	protected override bool WriteAndFlush(MimeNode node, int level)
	{
		WriteFormatting(node);
		return true;
	}

	/// <summary>
	/// Opens an anchor from properties 48 (name) and 46 (href). The result is the inverse of the
	/// callback's fza() flag, and is true without a callback.
	/// </summary>
	protected override bool WriteTableStructure(MimeNode node, int level)
	{
		bool pending = false;
		bool suppressContent = false;
		bool closed = false;

		if (m_elementCallback == null)
		{
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.A);
		}
		else
		{
			if (bud == null)
				bud = new HtmlAttributeBuffer(this);
			bud.WriteAndReset(false, HtmlNameIndex.A, false);
		}

		PropertyValue value = node.Find(48);
		if (!value.kkq())
		{
			TableSlot slot = btr().hwl(value);
			string name = slot.GetText();
			if (m_elementCallback == null)
			{
				Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Name);
				Writer.__n7902699be42c8a8e46fbbb45(name);
			}
			else
			{
				bud.AddAttribute(HtmlNameIndex.Name, name);
			}
		}

		value = node.Find(46);
		if (!value.kkq())
		{
			TableSlot slot = btr().hwl(value);
			string href = slot.GetText();
			if (m_elementCallback == null)
			{
				Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Href);
				Writer.__n7902699be42c8a8e46fbbb45(href);
			}
			else
			{
				bud.AddAttribute(HtmlNameIndex.Href, href);
			}
		}

		if (m_elementCallback != null)
		{
			bud.WriteBuffered(false);
			m_elementCallback.Invoke(bud, Writer);
			bud.fyw();
			if (bud.fyo())
				closed = true;
			if (bud.fza())
				suppressContent = true;
			if (bud.fyz())
				pending = true;

			// State is pushed only when the closing side needs it, and WriteListEntries treats a
			// missing entry as "write the A end".
			if (pending || closed)
			{
				// Capacity starts at 4 and doubles when full (4, 8, 16), copying only the
				// m_tagStateCount live entries.
				if (m_tagStates == null)
				{
					m_tagStates = new TagState[4];
				}
				else if (m_tagStates.Length == m_tagStateCount)
				{
					TagState[] grown = new TagState[m_tagStates.Length * 2];
					Array.Copy(m_tagStates, 0, grown, 0, m_tagStateCount);
					m_tagStates = grown;
				}
				// Depth is recorded before the increment below. For example, an anchor opened at
				// level 0 stores Depth 0, the level becomes 1, and on closing it is decremented
				// back to 0 to match.
				m_tagStates[m_tagStateCount].Depth = m_nestingLevel;
				m_tagStates[m_tagStateCount].Pending = pending;
				m_tagStates[m_tagStateCount].Closed = closed;
				m_tagStateCount++;
			}
		}

		if (Writer.qem())
			Writer.qes();
		// Incremented even when nothing was pushed, keeping it balanced with the unconditional
		// decrement in WriteListEntries.
		m_nestingLevel++;
		return !suppressContent;
	}

	protected override bool WriteEndBody(MimeNode node, int level)
	{
		WriteFormatting(node);
		return true;
	}

	/// <summary>
	/// Opens a list: ul when property 42 is absent or 1, otherwise ol with optional type, start,
	/// direction and style.
	/// </summary>
	protected override bool WriteParagraphMargins(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		PropertyValue background = node.Find(25);
		PropertyValue marginLeft = node.Find(28);
		PropertyValue marginRight = node.Find(29);
		PropertyValue direction = node.Find(11);
		PropertyValue listType = node.Find(42);
		PropertyValue listStart = node.Find(43);
		bool unordered = true;

		if (listType.kkq() || listType.kln() == 1)
		{
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Ul);
		}
		else
		{
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Ol);
			unordered = false;
		}

		if (!direction.kkq())
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Dir, direction.klm() ? "rtl" : "ltr");

		// Type 2 gets no type attribute, since s_alphabets[2] would be "1". Other ordered types
		// take their letter from s_alphabets.
		if (!unordered && listType.kln() != 2)
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Type, s_alphabets[listType.kln()]);

		// The start attribute is written only when property 43 is present and differs from 1.
		if (!unordered && !listStart.kkq() && listStart.kls() != 1)
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Start, listStart.kls().ToString());

		// Vertical margins are always written as zero. Background and horizontal margins are added
		// only when present.
		Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
		Writer.__n7902699be42c8a8e46fbbb45("margin-top: 0pt; ");
		Writer.__n7902699be42c8a8e46fbbb45("margin-bottom: 0pt; ");
		if (!background.kkq())
		{
			PackedColor color = background.klo();
			Writer.__n7902699be42c8a8e46fbbb45("background-color: ");
			Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2};", color.GetRed(), color.GetGreen(), color.GetBlue()));
		}
		if (!marginLeft.kkq())
		{
			Writer.__n7902699be42c8a8e46fbbb45("margin-left: ");
			Writer.__n7902699be42c8a8e46fbbb45(marginLeft.kma().ToString());
			Writer.__n7902699be42c8a8e46fbbb45("pt; ");
		}
		if (!marginRight.kkq())
		{
			Writer.__n7902699be42c8a8e46fbbb45("margin-right: ");
			Writer.__n7902699be42c8a8e46fbbb45(marginRight.kma().ToString());
			Writer.__n7902699be42c8a8e46fbbb45("pt; ");
		}

		Writer.__n6b86b273ff34fce19d6b804e(true);
		WriteFormatting(node);
		return true;
	}

	/// <summary>
	/// Opens a P with optional top and bottom margins in points, followed by the node's formatting.
	/// </summary>
	protected override bool WriteVerticalMargins(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.P);
		PropertyValue marginTop = node.Find(30);
		PropertyValue marginBottom = node.Find(31);
		if (!marginTop.kkq() || !marginBottom.kkq())
		{
			Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
			if (!marginTop.kkq())
			{
				Writer.__n7902699be42c8a8e46fbbb45("margin-top: ");
				Writer.__n7902699be42c8a8e46fbbb45(marginTop.kma().ToString());
				Writer.__n7902699be42c8a8e46fbbb45("pt; ");
			}
			if (!marginBottom.kkq())
			{
				Writer.__n7902699be42c8a8e46fbbb45("margin-bottom: ");
				Writer.__n7902699be42c8a8e46fbbb45(marginBottom.kma().ToString());
				Writer.__n7902699be42c8a8e46fbbb45("pt; ");
			}
		}
		WriteFormatting(node);
		return true;
	}

	protected override bool __nd59eced1ded07f84c145592f(MimeNode node, int level)
	{
		return true;
	}

	protected override bool CanWriteText(MimeNode node, int level)
	{
		return true;
	}

	protected override bool CanWriteComment(MimeNode node, int level)
	{
		return true;
	}

	protected override bool CanWriteEntity(MimeNode node, int level)
	{
		return true;
	}

	/// <summary>
	/// Opens a bordered table with collapsed borders, plus optional width, direction, left margin
	/// and background.
	/// </summary>
	protected override bool WriteTableBorders(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Table);
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Border, "1");
		PropertyValue width = node.Find(36);
		if (!width.kkq())
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Width, width.kmi().ToString());
		PropertyValue direction = node.Find(11);
		if (!direction.kkq())
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Dir, direction.klm() ? "rtl" : "ltr");

		Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
		Writer.__n7902699be42c8a8e46fbbb45("border:1 solid; border-collapse:collapse; ");
		PropertyValue marginLeft = node.Find(28);
		PropertyValue background = node.Find(25);
		if (!marginLeft.kkq())
		{
			Writer.__n7902699be42c8a8e46fbbb45("margin-left: ");
			Writer.__n7902699be42c8a8e46fbbb45(marginLeft.kma().ToString());
			Writer.__n7902699be42c8a8e46fbbb45("pt; ");
		}
		if (!background.kkq())
		{
			PackedColor color = background.klo();
			Writer.__n7902699be42c8a8e46fbbb45("background-color: ");
			Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2}; ", color.GetRed(), color.GetGreen(), color.GetBlue()));
		}
		Writer.__n6b86b273ff34fce19d6b804e(true);
		return true;
	}

	protected override bool WriteSection(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Li);
		Writer.__n6b86b273ff34fce19d6b804e(true);
		WriteFormatting(node);
		return true;
	}

	/// <summary>
	/// Cells whose property 16 is true get no markup and return true. Colspan and rowspan are
	/// written only when present and not 1.
	/// </summary>
	protected override bool WriteTableCellStyle(MimeNode node, int level)
	{
		PropertyValue merged = node.Find(16);
		PropertyValue columnSpan = node.Find(44);
		PropertyValue rowSpan = node.Find(45);
		if (!merged.kkq() && merged.klm())
			return true;

		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Td);
		if (!columnSpan.kkq() && columnSpan.kls() != 1)
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Colspan, columnSpan.kls().ToString());
		if (!rowSpan.kkq() && rowSpan.kls() != 1)
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Rowspan, rowSpan.kls().ToString());

		PropertyValue background = node.Find(25);
		if (!background.kkq())
		{
			Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
			PackedColor color = background.klo();
			Writer.__n7902699be42c8a8e46fbbb45("background-color: ");
			Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2}; ", color.GetRed(), color.GetGreen(), color.GetBlue()));
		}

		WriteFormatting(node);
		MimeNode firstChild = node.FirstChild();
		// An empty cell still gets an empty qen("") write after its formatting.
		if (firstChild.IsNull())
			Writer.qen("");
		return true;
	}

	/// <summary>
	/// Opens a Tr with optional height and background colour.
	/// </summary>
	protected override bool WriteBackgroundStyle(MimeNode node, int level)
	{
		Writer.__n6b86b273ff34fce19d6b804e(true);
		Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Tr);
		PropertyValue height = node.Find(37);
		if (!height.kkq())
			Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Height, height.kmi().ToString());
		PropertyValue background = node.Find(25);
		if (!background.kkq())
		{
			Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
			PackedColor color = background.klo();
			Writer.__n7902699be42c8a8e46fbbb45("background-color: ");
			Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2}; ", color.GetRed(), color.GetGreen(), color.GetBlue()));
		}
		Writer.__n6b86b273ff34fce19d6b804e(true);
		return true;
	}

	protected override bool __n4e07408562bedb8b60ce05c1(MimeNode node, int level)
	{
		WriteFormatting(node);
		Writer.qej();
		return true;
	}

	/// <summary>
	/// Returns false when property 50 is absent. Otherwise it writes the first character of the
	/// resolved text as a decimal reference, so 'é' (233) becomes "&amp;#233;".
	/// </summary>
	protected override bool WriteCharacterReference(MimeNode node, int level)
	{
		string text;
		PropertyValue value = node.Find(50);
		if (value.kkq())
			return false;
		text = btr().hwl(value).GetText();
		WriteFormatting(node);
		Writer.qen(string.Format("&#{0};", (int)text[0]));
		return true;
	}

	/// <summary>
	/// Walks the node's child entries by id. Ids 2-7 write B, I, U, Strike, Sub or Sup only when
	/// their value is true. Ids 8, 9, 11 and 18 always write a Span whose style or dir depends on
	/// the value. Consecutive ids 20-22 share one Font element.
	/// </summary>
	private void WriteFormatting(MimeNode node)
	{
		TagEntryEnumerator entries = node.GetChildren();
		if (!entries.MoveNext())
			return;
		TagEntry entry = entries.__n5feceb66ffc86f38d952786c();
		while (true)
		{
			switch (entry.Id())
			{
				case 2:
					if (entry.Value().klm())
						Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.B);
					break;
				case 3:
					if (entry.Value().klm())
						Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.I);
					break;
				case 4:
					if (entry.Value().klm())
						Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.U);
					break;
				case 5:
					if (entry.Value().klm())
						Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Strike);
					break;
				case 6:
					if (entry.Value().klm())
						Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Sub);
					break;
				case 7:
					if (entry.Value().klm())
						Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Sup);
					break;
				case 8:
					Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Span);
					Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
					Writer.__n7902699be42c8a8e46fbbb45(entry.Value().klm() ? "font-variant: small-caps;" : "font-variant: normal;");
					break;
				case 9:
					Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Span);
					Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
					Writer.__n7902699be42c8a8e46fbbb45(entry.Value().klm() ? "text-transform: uppercase;" : "text-transform: none;");
					break;
				case 11:
					Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Span);
					Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Dir);
					Writer.__n7902699be42c8a8e46fbbb45(entry.Value().klm() ? "rtl" : "ltr");
					break;
				case 18:
				{
					Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Span);
					Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Style);
					Writer.__n7902699be42c8a8e46fbbb45("background-color:");
					PackedColor color = entry.Value().klo();
					Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2}", color.GetRed(), color.GetGreen(), color.GetBlue()));
					break;
				}
				case 20:
				case 21:
				case 22:
				{
					Writer.__n5feceb66ffc86f38d952786c(HtmlNameIndex.Font);
					// Consumes a run of font ids into one Font. For example, entries 22, 20, 2
					// give a Font with face and color, then B.
					while (true)
					{
						ushort id = entry.Id();
						if (id == 22)
						{
							Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Face);
							PropertyValue face = entry.Value();
							// The face is either a single text slot or a font list joined with ",
							// ".
							if (!face.kkw())
							{
								TableSlot slot = btr().hwl(entry.Value());
								Writer.__n7902699be42c8a8e46fbbb45(slot.GetText());
							}
							else
							{
								FontBuilderResult fonts = btr().hwi(entry.Value());
								for (int i = 0; i < fonts.sic(); i++)
								{
									string name = fonts.sid(i).GetText();
									if (i != 0)
										Writer.__n7902699be42c8a8e46fbbb45(", ");
									Writer.__n7902699be42c8a8e46fbbb45(name);
								}
							}
						}
						else if (id == 21)
						{
							PropertyValue size = entry.Value();
							// Size is written as a value converted through kkk, as an absolute
							// kml() value, or as a signed relative value such as "+2" or "-1". A
							// relative size of zero writes nothing.
							if (size.klb())
							{
								Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Size);
								Writer.__n7902699be42c8a8e46fbbb45(PropertyValue.kkk(size.kly()).ToString());
							}
							else if (size.kli())
							{
								Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Size);
								Writer.__n7902699be42c8a8e46fbbb45(size.kml().ToString());
							}
							else if (size.klj() && size.kml() != 0)
							{
								Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Size);
								if (size.kml() > 0)
									Writer.__n7902699be42c8a8e46fbbb45("+" + size.kml().ToString());
								else
									Writer.__n7902699be42c8a8e46fbbb45(size.kml().ToString());
							}
						}
						else if (id == 20)
						{
							Writer.__n4e07408562bedb8b60ce05c1(HtmlNameIndex.Color);
							PackedColor color = entry.Value().klo();
							Writer.__n7902699be42c8a8e46fbbb45(string.Format("#{0:X2}{1:X2}{2:X2}", color.GetRed(), color.GetGreen(), color.GetBlue()));
						}
						else
						{
							// On a non-font id the inner loop exits, and the continue below sends
							// that same entry back through the outer switch without advancing.
							break;
						}
						if (!entries.MoveNext())
							return;
						entry = entries.__n5feceb66ffc86f38d952786c();
					}
					continue;
				}
			}
			if (!entries.MoveNext())
				return;
			entry = entries.__n5feceb66ffc86f38d952786c();
		}
	}

	/// <summary>
	/// Writes the run's characters from offset in the chunks the cursor hands back until offset
	/// reaches length. The body runs at least once, so callers invoke it only while characters
	/// remain.
	/// </summary>
	private void WriteTextChunks(out int start, ref int offset, ref Book.TextRunCursor cursor, int length)
	{
		do
		{
			char[] chars;
			int count;
			cursor.hxz(offset, out chars, out start, out count);
			Writer.__n4e07408562bedb8b60ce05c1(chars, start, count);
			offset += count;
		}
		while (offset != length);
	}

	/// <summary>
	/// Mirror of WriteFormatting over node.GetSiblings(), in the same entry order. Boolean ids
	/// close their tag when true, ids 8, 9, 11 and 18 close a Span, and a run of ids 20-22 closes
	/// one Font.
	/// </summary>
	private void CloseFormatting(MimeNode node)
	{
		CellEnumerator entries = node.GetSiblings();
		if (!entries.MoveNext())
			return;
		TagEntry entry = entries.__n5feceb66ffc86f38d952786c();
		while (true)
		{
			switch (entry.Id())
			{
				case 2:
					if (entry.Value().klm())
						Writer.qei(HtmlNameIndex.B);
					break;
				case 3:
					if (entry.Value().klm())
						Writer.qei(HtmlNameIndex.I);
					break;
				case 4:
					if (entry.Value().klm())
						Writer.qei(HtmlNameIndex.U);
					break;
				case 5:
					if (entry.Value().klm())
						Writer.qei(HtmlNameIndex.Strike);
					break;
				case 6:
					if (entry.Value().klm())
						Writer.qei(HtmlNameIndex.Sub);
					break;
				case 7:
					if (entry.Value().klm())
						Writer.qei(HtmlNameIndex.Sup);
					break;
				case 8:
				case 9:
				case 11:
				case 18:
					Writer.qei(HtmlNameIndex.Span);
					break;
				case 20:
				case 21:
				case 22:
				{
					Writer.qei(HtmlNameIndex.Font);
					bool otherFound = false;
					// Skips the rest of the font-id run. The first other entry is reprocessed by
					// the outer switch through continue.
					while (entries.MoveNext())
					{
						entry = entries.__n5feceb66ffc86f38d952786c();
						ushort id = entry.Id();
						if (id != 22 && id != 21 && id != 20)
						{
							otherFound = true;
							break;
						}
					}
					if (otherFound)
						continue;
					break;
				}
			}
			if (!entries.MoveNext())
				return;
			entry = entries.__n5feceb66ffc86f38d952786c();
		}
	}

	/// <summary>
	/// Callback results for one open anchor: the nesting depth at which it was opened, the fyz()
	/// result (Pending) and the fyo() result (Closed).
	/// </summary>
	private struct TagState
	{
		public int Depth;
		public bool Pending;
		public bool Closed;
	}
}
