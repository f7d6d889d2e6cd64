using System;
using System.Collections.Generic;

internal partial class TokenStreamReader : BaseCodec, IFlushable, IDisposable
{
	private ResultSelector selector;
	private ushort selectorCode;
	protected bool skipInit;
	private CssParser cssParser;
	internal bool IsFinished;
	internal bool inScript;
	internal int nestingDepth;
	internal bool suppressOutput;
	internal bool awaitingEnd;
	internal char[] charBuffer = new char[2];
	private TreeWalker walker;
	internal SourceNode source;
	private CharBuffer valueBuffer;
	private Dictionary<NodeKey, int> ruleIndex;
	private int[] ruleSlots;
	private int ruleCount;
	internal int stackOffset;
	internal Codec tokenReader;
	internal bool isFragment;

	internal TokenStreamReader(SourceNode source, TreeWalker walker, bool isFragment)
	{
		this.source = source;
		this.source.SetListener(this);
		this.walker = walker;
		// The walker's source format: SearchScope3 has the value set of IO/Common DataFormat (Text 0, Html 1, Rtf 2, Enriched 3); the named twin HtmlDocumentReader passes DataFormat.Html here, PacketPump (text) passes 0.
		this.walker.Initialize(Engine, SearchScope3.Value1, null);
		this.isFragment = isFragment;
		EndBuild();
	}

	internal TokenStreamReader(SourceNode source, NodeTable table, bool isFragment) : base(table)
	{
		this.source = source;
		this.source.SetListener(this);
		this.isFragment = isFragment;
		skipInit = true;
	}

	private bool CanResume
	{
		get { return walker.IsActive(); }
	}

	internal bool CheckFinished()
	{
		Process();
		return IsFinished;
	}

	private void ApplyRule(NodeKey key)
	{
		int index;
		if (ruleIndex == null || !ruleIndex.TryGetValue(key, out index))
		{
			return;
		}
		if (ruleSlots[index] == 0)
		{
			return;
		}
		Cursor cursor = Top;
		// Higher specificity gives a lower level: an id-and-type rule (rank 5) writes at 4, while
		// a bare type rule (rank 1) writes at 8.
		cursor.WriteCode(9 - key.ComputeRank(), ruleSlots[index]);
	}

	private static void MoveBefore(TreeCursor node, TreeCursor target)
	{
		CalendarType kind = node.CurrentKind();
		// Tables and rows are never relocated.
		// CalendarType is the container type of the named twin MetaContainerType (IO/Common, same byte values): Table 7 =
		// Value7, TableRow 13 = Value13, Block 6 = Value6.
		if (kind == CalendarType.Table || kind == CalendarType.TableRow)
		{
			return;
		}
		// When the target is a table, the anchor is its parent, so the node lands beside the
		// table's container.
		TreeCursor anchor = (target.CurrentKind() == CalendarType.Table) ? target.Parent() : target;
		TreeCursor parent = anchor.Parent();
		TreeCursor next = anchor.Successor();
		node.Remove();
		if (anchor.IsEnabled() || (next.IsRoot() && parent.IsEnabled()))
		{
			parent.AddChild(node);
		}
		else if (!next.IsRoot())
		{
			next.Detach(node);
		}
		else
		{
			parent.AddSibling(node);
		}
		node.Collapse();
	}

	public override bool IsComplete()
	{
		Process();
		if (!IsFinished)
		{
			return false;
		}
		// Input counts as ended only after the end token and once Dirty reports nothing pending.
		return !Dirty;
	}

	private bool TryFinishWalk()
	{
		if (walker.TryRun())
		{
			Dirty = false;
			return true;
		}
		return false;
	}

	private static Grammar.MarkupNode LookupNode(byte kind)
	{
		if (kind == 0)
		{
			return null;
		}
		return Grammar.Nodes[kind];
	}

	private void ResetState()
	{
		IsFinished = false;
		inScript = false;
		suppressOutput = false;
		awaitingEnd = false;
		nestingDepth = 0;
		stackOffset = 0;
		ruleCount = 0;
		if (ruleIndex != null)
		{
			ruleIndex.Clear();
		}
		if (wpp != null)
		{
			wpp.Clear();
			cssParser.Reset();
		}
	}

	internal TreeCursor ParseNamed(string text)
	{
		((Tokenizer)(object)source).WriteText(text, false);
		TreeCursor result = BuildPair();
		// The state is reset after parsing, so the next named parse does not inherit open-element
		// flags or sheet rules.
		ResetState();
		return result;
	}

	bool IFlushable.CanReset()
	{
		if (walker != null)
		{
			return ((IFlushable)walker).CanReset();
		}
		return false;
	}

	void IFlushable.Flush()
	{
		if (walker != null)
		{
			((IFlushable)walker).Flush();
		}
	}

	/// <summary>
	/// Rewinds the walker, reinitialises the output and clears all parse state, so the reader can
	/// be reused.
	/// </summary>
	void IFlushable.Reset()
	{
		((IFlushable)walker).Reset();
		Backend.Reset();
		EndBuild();
		ResetState();
	}

	private void WriteCursor(TextCursor run)
	{
		// At end of input, the run is decoded into the two-char buffer. This covers a value that
		// may need a surrogate pair.
		if (run.IsEndOfInput())
		{
			run.Read(charBuffer, 0, charBuffer.Length);
			WriteSpan(charBuffer, 0, TextNodeReader.GetCharCount(run.RawValue()));
			return;
		}
		WriteSpan(run.Buffer(), run.Offset(), run.Length());
	}

	internal static Operand CreateDefault(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gah(segment, false, false);
	}

	internal static Operand CreateLenient(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gah(segment, false, true);
	}

	internal static Operand CreateSimple(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gai(segment);
	}

	internal static Operand CreateWithContext(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gaj(segment, codec);
	}

	internal static Operand CreateFiltered(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gah(segment, AlignmentTable.NameOptions.Filtered);
	}

	internal static Operand CreateTrimmed(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gah(segment, AlignmentTable.NameOptions.Trimmed);
	}

	internal static Operand CreateStrict(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gak(segment);
	}

	internal static Operand CreateCompact(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gah(segment, AlignmentTable.NameOptions.Compact);
	}

	internal static Operand CreateBuffered(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gal(segment);
	}

	internal static Operand CreateSingle(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gaj(segment);
	}

	internal static Operand CreateWithOptions(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gah(segment, codec);
	}

	internal static Operand CreateBasic(CharSegment segment, BaseCodec codec)
	{
		return AlignmentTable.gah(segment);
	}

	private void CloseElementsTo(int index)
	{
		byte kind = Slots[index].Flags;
		switch (kind)
		{
		case 31:
		case 91:
		case 116:
			inScript = false;
			break;
		case 37:
		case 78:
		case 112:
			// nestingDepth counts these elements so that the fixed spacing in OpenElement is
			// written only for the outermost one.
			nestingDepth--;
			break;
		case 67:
		case 83:
		case 84:
		case 115:
			suppressOutput = false;
			break;
		case 97:
			// The collected sheet is parsed only when the style element closes. Its rules then
			// apply to elements opened after it.
			if (awaitingEnd)
			{
				ApplyStyleSheet();
				awaitingEnd = false;
			}
			break;
		}
		if (index == Depth - 1)
		{
			TrimStack();
			return;
		}
		EmitRange(Depth - 1 - index);
	}

	internal void HandleToken(SyncState state)
	{
		tokenReader = source.Flush();
		switch (state)
		{
		case SyncState.End:
			MarkDirty();
			IsFinished = true;
			return;
		case SyncState.Text:
			// Text inside a style element is buffered for sheet parsing instead of being written
			// as content.
			if (awaitingEnd)
			{
				tokenReader.Reader.WriteTo(wpp);
				return;
			}
			if (inScript)
			{
				return;
			}
			if (suppressOutput)
			{
				WritePreformatted();
			}
			else
			{
				WriteNormal();
			}
			return;
		case SyncState.Charset:
			if (walker.CanAdvance())
			{
				int depth = tokenReader.Depth;
				walker.SetEncoding(CharsetResolver.GetEncoding(depth));
			}
			return;
		case SyncState.Tag:
			// Token kinds 7 and below are not elements. Inside a style element, kind 2 content is
			// still collected into the style-sheet buffer.
			if (tokenReader.GetTagId() <= 7)
			{
				if (awaitingEnd && tokenReader.GetTagId() == 2)
				{
					tokenReader.Reader.WriteTo(wpp);
				}
				return;
			}
			Grammar.MarkupNode node = LookupNode(tokenReader.GetTagId());
			if (tokenReader.IsEndTag())
			{
				if (tokenReader.IsRecognized())
				{
					// stackOffset is set while a nested context is open, so the close reaches past
					// that many open elements.
					CloseElementsTo(Depth - 1 - stackOffset);
				}
				return;
			}
			if (tokenReader.IsRecognized())
			{
				OpenElement(node, tokenReader.IsEmptyElement());
			}
			ProcessAttributes(node);
			return;
		case SyncState.EnterNested:
			stackOffset = tokenReader.Depth;
			return;
		case SyncState.LeaveNested:
			stackOffset = 0;
			return;
		}
	}

	private void ApplyAttribute(AttrCursor attr)
	{
		if (attr.IsReadOnly())
		{
			// On the first part of an attribute, the selector is looked up again. When no entry
			// matches, selector stays null and the remaining parts are ignored.
			selector = null;
			var entries = LexerTables.RuleEntries[tokenReader.GetTagId()].Parts();
			if (entries != null)
			{
				for (int i = 0; i < entries.Length; i++)
				{
					if (attr.Payload() != entries[i].kcc())
					{
						continue;
					}
					selector = entries[i].kce();
					selectorCode = entries[i].kcd();
					// A value that arrives whole in the first part is converted directly, which
					// skips the buffer.
					if (attr.IsSystem() && attr.Parts().IsContiguous())
					{
						Operand direct = selector.Invoke(attr.Parts().Segment(), this);
						if (!direct.ncn())
						{
							// Precedence of the written value: attribute values 9 (PropertyPrecedence.NonStyle; the named twin HtmlDocumentReader writes PropertyPrecedence.Attribute here), style declarations and tag defaults 0 (InlineStyle; the twin: Inline).
							Top.WriteStream(ScanMode.Value9, selectorCode, direct);
						}
						return;
					}
					break;
				}
			}
		}
		if (selector == null)
		{
			return;
		}
		// Attribute value parts build up across calls until IsSystem marks the last part. The
		// value is then converted once and the buffer is cleared.
		valueBuffer.AppendFrom(attr, 4096);
		if (!attr.IsSystem())
		{
			return;
		}
		Operand value = selector.Invoke(valueBuffer.Segment, this);
		if (!value.ncn())
		{
			Top.WriteStream(ScanMode.Value9, selectorCode, value);
		}
		valueBuffer.Clear();
	}

	private void WritePreformatted()
	{
		TextNodeReader.CharEnumerator chars = tokenReader.Characters.GetEnumerator();
		while (chars.MoveNext())
		{
			TextCursor run = chars.View;
			if (run.IsSmall())
			{
				FlagMask mask = run.Payload();
				// Categories by the named twin RunTextType (IO/RunTextType.cs): new line 0x10000000 = NewLine, tab 0x18000000 =
				// Tabulation; a run above the whitespace bound (not IsSmall) that is not text is a no-break space 0x28000000 = Nbsp.
				if (mask == FlagMask.NewLine)
				{
					Finish(1);
				}
				else if (mask == FlagMask.Tabulation)
				{
					WriteByte(run.ComputeLength());
				}
				else
				{
					WriteWord(run.ComputeLength());
				}
			}
			else if (run.Payload() == FlagMask.Nbsp)
			{
				// Fragments keep whitespace runs as literal text, while full documents collapse
				// them through WriteInt.
				if (!isFragment)
				{
					WriteInt(run.ComputeLength());
				}
				else
				{
					WriteWord(run.ComputeLength());
				}
			}
			else
			{
				WriteCursor(run);
			}
		}
	}

	private void ProcessAttributes(Grammar.MarkupNode node)
	{
		if (LexerTables.RuleEntries[tokenReader.GetTagId()].Header() != 0)
		{
			Codec.NodeHandle attributes = tokenReader.Attributes().Children();
			while (attributes.MoveNext())
			{
				AttrCursor attr = attributes.Current();
				if (attr.Payload() == ContentType2.Style)
				{
					ApplyInlineStyle(node, attr);
				}
#if RENVONEX_UNKNOWN_TAGS
				// ContentType2.Id (the id attribute's name index) has no number in any copy (the named twin's TagCode.Id
				// neither), so an id attribute comes in as NameTable.Unknown and id rules are not applied.
				else if (attr.Payload() == ContentType2.Id)
				{
					string id = attr.Parts().ReadString(60);
					// Id rules are applied twice, first for this element type and then for any
					// type. The type-qualified key gets the lower level from its higher rank.
					ApplyRule(new NodeKey(tokenReader.GetNameIndex(), null, id));
					ApplyRule(new NodeKey(NameTable.Unknown, null, id));
				}
#endif
				else if (attr.Payload() == ContentType2.Class)
				{
					string className = attr.Parts().ReadString(60);
					ApplyRule(new NodeKey(tokenReader.GetNameIndex(), className, null));
					// The "any type" key: the unknown name index (ContentType2)6, which is what a style-sheet selector without
					// a type name keeps (DocumentWriter2 starts every selector at it and LookupTypeCode returns it for no name).
					ApplyRule(new NodeKey(NameTable.Unknown, className, null));
				}
				else if (attr.Payload() != NameTable.Unknown)
				{
					ApplyAttribute(attr);
				}
			}
		}
		// Kind 23 additionally emits one line break.
		if (tokenReader.IsFirstPart() && tokenReader.GetTagId() == 23)
		{
			Finish(1);
		}
	}

	private void ApplyInlineStyle(Grammar.MarkupNode node, AttrCursor attr)
	{
		if (attr.IsReadOnly())
		{
			if (wpp == null)
			{
				// The buffers are created lazily and shared with style sheets. A style element
				// allocates a larger builder (524288) if it comes first.
				wpp = new CharBuilder(32768);
				cssParser = new CssParser(wpp, 1024, false);
			}
			cssParser.SetMode(Anchor.StyleAttribute);
		}
		attr.Parts().Rewind();
		attr.Parts().WriteTo(wpp);
		if (!attr.IsSystem())
		{
			return;
		}
		byte token;
		// The tokens are read until token 1. Only token 5 with flagged entries yields declarations
		// to write.
		do
		{
			token = cssParser.ReadToken();
			if (token == 5 && cssParser.Scanner.GetEntryEnumerator().CountHighBit() != 0)
			{
				cssParser.Scanner.GetEntryEnumerator().Reset();
				PageTable.EntryEnumerator entries = cssParser.Scanner.GetEntryEnumerator().GetEnumerator();
				while (entries.MoveNext())
				{
					ItemView entry = entries.Cursor();
					if (entry.Uid() == 0 || LexerTables.TokenInfos[entry.Uid()].nbn() == null)
					{
						continue;
					}
					Operand value;
					if (entry.Headers().IsValueNull())
					{
						value = LexerTables.TokenInfos[entry.Uid()].nbn().Invoke(entry.Headers().ValueReader(), this);
					}
					else
					{
						valueBuffer.AppendFrom(entry, 4096);
						value = LexerTables.TokenInfos[entry.Uid()].nbn().Invoke(valueBuffer.Segment, this);
						valueBuffer.Clear();
					}
					if (value.ncn())
					{
						continue;
					}
					ushort code = LexerTables.TokenInfos[entry.Uid()].nbm();
					// Code 25 (list style) is redirected to 18 for elements that do not take list styles (the named twin
					// HtmlRtfConverter: `key == 25 && !info.AllowsListStyle`).
					if (code == 25 && !node.AllowsListStyle)
					{
						code = 18;
					}
					Top.WriteStream(ScanMode.Value0, code, value);
				}
			}
		}
		while (token != 1);
		// The shared builder and parser are cleared so the next style attribute or sheet starts
		// empty.
		wpp.Clear();
		cssParser.Reset();
	}

	private void ApplyStyleSheet()
	{
		cssParser.SetMode(Anchor.StyleTag);
		byte token;
		do
		{
			token = cssParser.ReadToken();
			if (token == 6 && cssParser.Scanner.GetTagEnumerator().CountLinked() != 0 && cssParser.Scanner.GetEntryEnumerator().CountHighBit() != 0)
			{
				bool slotAllocated = false;
				bool isNormalStyle = false;
				cssParser.Scanner.GetTagEnumerator().Reset();
				PageTable.TagEnumerator tags = cssParser.Scanner.GetTagEnumerator().GetEnumerator();
				while (tags.MoveNext())
				{
					ItemCursor item = tags.GetCursor();
					if (!item.HasNext())
					{
						continue;
					}
					NodeKey key = default(NodeKey);
					bool hasKey = false;
					if (item.HasDetails())
					{
						if (item.Kind() == 0 || item.Kind() == 2)
						{
							string name = item.Lists().GetTagString(60);
							if (item.Kind() == 0)
							{
								key = new NodeKey(item.Value(), name, null);
								hasKey = true;
								isNormalStyle = isNormalStyle || name.Equals("MsoNormal", StringComparison.OrdinalIgnoreCase);
							}
							else
							{
								key = new NodeKey(item.Value(), null, name);
								hasKey = true;
							}
						}
					}
					else if (item.Value() != NameTable.Unknown)
					{
						key = new NodeKey(item.Value(), null, null);
						hasKey = true;
					}
					if (!hasKey)
					{
						continue;
					}
					// A rule block gets one slot, however many selectors share it. Every key built
					// from the block points at that same slot index.
					if (!slotAllocated)
					{
						// Past 128 blocks, selectors are skipped. slotAllocated then stays false,
						// so the block's declarations are never written.
						if (ruleCount >= 128)
						{
							continue;
						}
						if (ruleSlots == null)
						{
							ruleSlots = new int[32];
						}
						else if (ruleCount == ruleSlots.Length)
						{
							// The slot array starts at 32 and doubles when it is full. With the
							// 128 cap, it reaches at most 128 entries.
							int[] grown = new int[ruleCount * 2];
							Array.Copy(ruleSlots, 0, grown, 0, ruleCount);
							ruleSlots = grown;
						}
						ruleCount++;
						slotAllocated = true;
					}
					if (ruleIndex == null)
					{
						ruleIndex = new Dictionary<NodeKey, int>(new NodeKeyComparer());
					}
					// If a later block repeats a selector, it overrides the earlier mapping. Only
					// the last matching block is applied.
					if (ruleIndex.ContainsKey(key))
					{
						ruleIndex[key] = ruleCount - 1;
					}
					else
					{
						ruleIndex.Add(key, ruleCount - 1);
					}
				}
				if (slotAllocated)
				{
					ChannelWriter writer;
					SlotRef slot = ResolveString(false, out writer);
					cssParser.Scanner.GetEntryEnumerator().Reset();
					PageTable.EntryEnumerator entries = cssParser.Scanner.GetEntryEnumerator().GetEnumerator();
					while (entries.MoveNext())
					{
						ItemView entry = entries.Cursor();
						if (entry.Uid() == 0 || LexerTables.TokenInfos[entry.Uid()].nbn() == null)
						{
							continue;
						}
						// When any selector in the block names the MsoNormal class, entry 10 is
						// replaced by a zero Operand written to codes 30 and 31.
						if (entry.Uid() == 10 && isNormalStyle)
						{
							writer.Write(30, new Operand(ImportanceScore.BaseUnits, 0));
							writer.Write(31, new Operand(ImportanceScore.BaseUnits, 0));
							continue;
						}
						Operand value;
						if (entry.Headers().IsValueNull())
						{
							value = LexerTables.TokenInfos[entry.Uid()].nbn().Invoke(entry.Headers().ValueReader(), this);
						}
						else
						{
							valueBuffer.AppendFrom(entry, 4096);
							value = LexerTables.TokenInfos[entry.Uid()].nbn().Invoke(valueBuffer.Segment, this);
							valueBuffer.Clear();
						}
						if (!value.ncn())
						{
							writer.Write(LexerTables.TokenInfos[entry.Uid()].nbm(), value);
						}
					}
					writer.Flush();
					// An empty result slot is released and recorded as 0. ApplyRule skips slot 0,
					// so such selectors apply nothing.
					if (slot.IsNameEmpty())
					{
						slot.Release();
						ruleSlots[ruleCount - 1] = 0;
					}
					else
					{
						ruleSlots[ruleCount - 1] = slot.Index2();
					}
				}
			}
		}
		while (token != 1);
		wpp.Clear();
		cssParser.Reset();
	}

	private void WriteNormal()
	{
		TextNodeReader.CharEnumerator chars = tokenReader.Characters.GetEnumerator();
		while (chars.MoveNext())
		{
			TextCursor run = chars.View;
			// Outside preformatted text, every small control run (line break or tab) becomes a
			// single space-like unit.
			if (run.IsSmall())
			{
				WriteWord(1);
			}
			else if (run.Payload() == FlagMask.Nbsp)
			{
				if (!isFragment)
				{
					WriteInt(run.ComputeLength());
				}
				else
				{
					WriteWord(run.ComputeLength());
				}
			}
			else
			{
				WriteCursor(run);
			}
		}
	}

	private int OpenElement(Grammar.MarkupNode node, bool selfClosing)
	{
		int depth = Depth;
		if (LexerTables.RuleEntries[node.TagId].Header() != 0)
		{
			base.EmitWithByte(LexerTables.RuleEntries[node.TagId].Header(), selfClosing, null, GetLocation(LexerTables.RuleEntries[node.TagId].Length()), node.TagId);
			ApplyRule(new NodeKey(node.NameId, null, null));
		}
		else if (!selfClosing)
		{
			base.EmitWithByte(CalendarType.Inline, false, null, SlotRef.Empty, node.TagId);
			ApplyRule(new NodeKey(node.NameId, null, null));
		}
		switch (node.TagId)
		{
		case 31:
		case 91:
		case 116:
			inScript = true;
			break;
		case 37:
		case 78:
		case 112:
			// The spacing values (14 points on codes 30 and 31) are written only when entering the
			// outermost element of this group.
			if (nestingDepth == 0)
			{
				Top.WriteStream(ScanMode.Value0, 30, new Operand(ImportanceScore.Points, 14));
				Top.WriteStream(ScanMode.Value0, 31, new Operand(ImportanceScore.Points, 14));
			}
			// This must be balanced by the decrement in CloseElementsTo, or spacing for later
			// outermost elements is lost.
			nestingDepth++;
			break;
		case 67:
		case 83:
		case 84:
		case 115:
			suppressOutput = true;
			break;
		case 97:
			if (wpp == null)
			{
				wpp = new CharBuilder(524288);
				cssParser = new CssParser(wpp, 1024, false);
			}
			awaitingEnd = true;
			break;
		}
		TreeCursor current = Top.GetSpan();
		TreeCursor parent = current.Parent();
		// An element at the root, or directly under it, needs no relocation.
		if (current.IsRoot() || parent.IsRoot())
		{
			return depth;
		}
		// An element opened directly inside a block or table is moved out next to that container.
		if (parent.CurrentKind() == CalendarType.Block || parent.CurrentKind() == CalendarType.Table)
		{
			MoveBefore(current, parent);
			return depth;
		}
		// A document title element is dropped from the tree (named twin HtmlDocumentReader removes MetaContainerType.DocumentTitle at this step).
		if (current.CurrentKind() == CalendarType.DocumentTitle)
		{
			current.Remove();
		}
		return depth;
	}

	public override void Process()
	{
		// While Dirty reports pending work, no new tokens are read. The walker is resumed only when
		// it can advance.
		if (Dirty)
		{
			if (CanResume)
			{
				TryFinishWalk();
			}
			return;
		}
		if (IsFinished)
		{
			return;
		}
		SyncState state = source.ReadResult();
		if (state != 0)
		{
			HandleToken(state);
		}
	}

	void IDisposable.Dispose()
	{
		if (source != null)
		{
			((IDisposable)source).Dispose();
		}
		IDisposable disposableReader = tokenReader as IDisposable;
		if (disposableReader != null)
		{
			disposableReader.Dispose();
		}
		source = null;
		tokenReader = null;
		charBuffer = null;
		GC.SuppressFinalize(this);
	}

	private struct NodeKey
	{
		internal ContentType2 Type;
		internal string Name;
		internal string Namespace;
		internal NodeKey(ContentType2 type, string name, string ns)
		{
			Type = type;
			// An empty name or "*" is stored as null. A wildcard selector therefore adds nothing
			// to the rank and matches the same way as an absent part.
			Name = ((name == null || name.Length == 0 || name.Equals("*")) ? null : name);
			Namespace = ((string.IsNullOrEmpty(ns) || ns.Equals("*")) ? null : ns);
		}
		/// <summary>
		/// Specificity rank is a 3-bit sum: namespace (id) 4, name (class) 2, concrete type 1.
		/// Example: type+class gives 3, id alone gives 4, type+class+id gives 7.
		/// </summary>
		internal int ComputeRank()
		{
			int num = (Namespace == null) ? 0 : 4;
			return num + ((Name == null) ? 0 : 2) + ((Type == NameTable.Unknown) ? 0 : 1);
		}
	}

	private class NodeKeyComparer : IEqualityComparer<NodeKey>, IComparer<NodeKey>
	{
		/// <summary>
		/// Keys of different rank are never equal. Within one rank, only the parts present for that
		/// rank are compared, and names are compared ignoring case.
		/// </summary>
		public int Compare(NodeKey x, NodeKey y)
		{
			int num = x.ComputeRank();
			if (num == y.ComputeRank())
			{
				switch (num)
				{
				case 1:
					return x.Type - y.Type;
				case 2:
					return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
				case 3:
					{
						int num2 = string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
						if (num2 == 0)
						{
							return x.Type - y.Type;
						}
						return num2;
					}
				case 4:
					return string.Compare(x.Namespace, y.Namespace, StringComparison.OrdinalIgnoreCase);
				case 5:
					{
						int num2 = string.Compare(x.Namespace, y.Namespace, StringComparison.OrdinalIgnoreCase);
						if (num2 == 0)
						{
							return x.Type - y.Type;
						}
						return num2;
					}
				case 6:
					{
						int num2 = string.Compare(x.Namespace, y.Namespace, StringComparison.OrdinalIgnoreCase);
						if (num2 == 0)
						{
							return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
						}
						return num2;
					}
				case 7:
					{
						int num2 = string.Compare(x.Namespace, y.Namespace, StringComparison.OrdinalIgnoreCase);
						if (num2 == 0)
						{
							num2 = string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
							if (num2 == 0)
							{
								return x.Type - y.Type;
							}
						}
						return num2;
					}
				// Rank 0 (wildcard type, no name, no namespace): all such keys compare equal.
				default:
					return 0;
				}
			}
			return num - y.ComputeRank();
		}
		public bool Equals(NodeKey x, NodeKey y)
		{
			return Compare(x, y) == 0;
		}
		public int GetHashCode(NodeKey key)
		{
			int num = key.ComputeRank();
			// Only the parts that the rank says are present are hashed, with the same ignore-case
			// comparer that Compare uses, so keys that Compare treats as equal get equal hashes.
			return (byte)key.Type ^ (((num & 4) == 0) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(key.Namespace)) ^ (((num & 2) == 0) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(key.Name));
		}
	}
}
