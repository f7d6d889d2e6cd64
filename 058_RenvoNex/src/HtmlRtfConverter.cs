/*
 * Turns the parse actions of a document reader into nodes and property items through the
 * CodeEmitter base. RunConversion takes one action per call from documentReader, and HandleEvent
 * dispatches it. Text becomes spans and words, tags open or close elements on the base slot stack,
 * and attribute and inline style values are resolved by handler delegates into items on the top
 * table cursor. Text gathered while isSkippingContent is set is parsed as a stylesheet when its
 * element closes. Its simple selectors are stored in ruleIndex and ruleSlots, so ApplyRule can
 * later attach matching rules to elements by tag, class or id. Flags set on open and cleared on
 * close carry state between events, and ResetState clears them for reuse.
 */
using System;
using System.Collections.Generic;

	internal partial class HtmlRtfConverter : CodeEmitter, CharBufferSink, IDisposable
	{
		/// <summary>
		/// Handler chosen when an attribute's first part is seen. It is kept across calls so a
		/// value that arrives in pieces is resolved by the same handler once complete; null means
		/// later parts are ignored.
		/// </summary>
		private ResolveHandler resolveHandler;

		/// <summary>
		/// Item key that the resolved attribute value is written under.
		/// </summary>
		private ushort resolveKey;

		protected bool isSubtreeRoot;

		/// <summary>
		/// Created lazily together with chunkStore, in ApplyInlineStyle or when OpenElement meets
		/// tag 97.
		/// </summary>
		private CssParser cssParser;

		internal bool isFinished;

		/// <summary>
		/// While true, text events are dropped. It is a flag, not a counter, so closing any element
		/// of its group clears it, even when another one is still open.
		/// </summary>
		internal bool isHidden;

		/// <summary>
		/// Counts open elements of the 37/78/112 group, so only the outermost one writes its
		/// spacing items.
		/// </summary>
		internal int openElementDepth;

		/// <summary>
		/// While true, text goes through WritePendingText, which keeps line breaks and tabs instead
		/// of collapsing them.
		/// </summary>
		internal bool isPendingBreak;

		/// <summary>
		/// While true, text and tag-2 tokens are appended to chunkStore instead of being emitted.
		/// Closing the element parses them as a stylesheet.
		/// </summary>
		internal bool isSkippingContent;

		/// <summary>
		/// Two chars hold one code point, including a surrogate pair, for the mixed-text path of
		/// WriteText.
		/// </summary>
		internal char[] charBuffer;

		/// <summary>
		/// Assigned only by the walker constructor and left null by the backend constructor.
		/// </summary>
		private NodeWalker nodeWalker;

		internal BaseSource documentReader;

		/// <summary>
		/// Gathers attribute or declaration values, up to 4096, that arrive in pieces or are not
		/// contiguous.
		/// </summary>
		private Buffer2 valueBuffer;

		/// <summary>
		/// Maps each selector key to a rule number. All selectors of one stylesheet rule share the
		/// same number.
		/// </summary>
		private Dictionary<HtmlRtfConverter.ElementKey, int> ruleIndex;

		/// <summary>
		/// Emitter slot for each rule number; 0 means the rule produced no slot and ApplyRule skips
		/// it.
		/// </summary>
		private int[] ruleSlots;

		/// <summary>
		/// Number of stylesheet rules recorded so far, capped at 128 by LoadStylesheet.
		/// </summary>
		private int ruleCount;

		/// <summary>
		/// Subtracted from the top stack index when closing, so an end tag can close an element
		/// below the top.
		/// </summary>
		internal int nestingOffset;

		internal HtmlToken currentToken;

		/// <summary>
		/// Chooses WriteWord rather than WriteInt for whitespace runs.
		/// </summary>
		internal bool isTrimmingEnabled;

		internal HtmlRtfConverter(BaseSource source, NodeWalker walker, bool trimWhitespace)
		{
			this.charBuffer = new char[2];
			this.documentReader = source;
			// The converter registers as listener before the walker is initialized, and the build
			// is ended once setup is done.
			this.documentReader.SetListener(this);
			this.nodeWalker = walker;
			this.nodeWalker.Initialize(base.Engine, RoundingMode.Nearest, null);
			this.isTrimmingEnabled = trimWhitespace;
			base.EndBuild();
		}

		internal HtmlRtfConverter(BaseSource source, CodeBackend backend, bool trimWhitespace) : base(backend)
		{
			this.charBuffer = new char[2];
			this.documentReader = source;
			this.documentReader.SetListener(this);
			this.isTrimmingEnabled = trimWhitespace;
			// This path has no node walker and marks the converter as a subtree root.
			this.isSubtreeRoot = true;
		}

		internal bool CompleteAndReport()
		{
			// Returns whether the end-of-document action has been reached after processing.
			this.Process();
			return this.isFinished;
		}

		/// <summary>
		/// Writes the rule's slot with weight 9 minus specificity, so more specific keys get a
		/// lower first value. For example, a tag-plus-id key (5) writes 4 and a bare tag key (1)
		/// writes 8. Nothing is written before any stylesheet has loaded.
		/// </summary>
		private void ApplyRule(HtmlRtfConverter.ElementKey key)
		{
			if (this.ruleIndex != null)
			{
				int slot;
				if (this.ruleIndex.TryGetValue(key, out slot) && this.ruleSlots[slot] != 0)
				{
					TableCursor cursor = base.Top;
					cursor.WritePair(9 - key.MatchSpecificity(), this.ruleSlots[slot]);
				}
			}
		}

		/// <summary>
		/// Moves a node out of a paragraph or list-item parent; paragraph and heading nodes stay
		/// where they are. When the parent is a paragraph, the anchor is the grandparent instead.
		/// The node is appended to the anchor's container when the anchor is read-only, or when the
		/// anchor is last and the container is read-only. Otherwise it is added as a sibling when
		/// the anchor has no next node, or ReplaceWith is called on that next node. The node is
		/// then deactivated.
		/// </summary>
		private static void RelocateNode(TreeCursor node, TreeCursor parent)
		{
			ByteCategory kind = node.GetKindValue();
			if (kind == ByteCategory.Paragraph || kind == ByteCategory.Heading)
			{
				return;
			}
			TreeCursor anchor = (parent.GetKindValue() == ByteCategory.Paragraph) ? parent.GetParent() : parent;
			TreeCursor container = anchor.GetParent();
			TreeCursor next = anchor.GetNextNode();
			node.Remove();
			if (anchor.IsReadOnly() || (next.IsRoot() && container.IsReadOnly()))
			{
				container.AddChild(node);
			}
			else if (next.IsRoot())
			{
				container.AddSibling(node);
			}
			else
			{
				next.ReplaceWith(node);
			}
			node.Deactivate();
		}

		/// <summary>
		/// True only when the document has ended and the base has no dirty output left.
		/// </summary>
		public override bool IsComplete()
		{
			this.Process();
			if (this.isFinished)
			{
				return !base.Dirty;
			}
			return false;
		}

		private bool AdvanceWalker()
		{
			// A successful walker step clears the dirty flag, so the next RunConversion reads
			// input again.
			if (this.nodeWalker.Advance())
			{
				base.Dirty(false);
				return true;
			}
			return false;
		}

		private static CharacterTable.CharacterInfo LookupCharacter(byte tagId)
		{
			// Tag id 0 has no table entry and yields null.
			if (tagId != 0)
			{
				return CharacterTable.Entries[(int)tagId];
			}
			return null;
		}

		private void ResetState()
		{
			this.isFinished = false;
			this.isHidden = false;
			this.isPendingBreak = false;
			this.isSkippingContent = false;
			this.openElementDepth = 0;
			this.nestingOffset = 0;
			// The rule index is cleared and ruleCount restarts at zero. The ruleSlots storage is
			// kept and reused.
			if (this.ruleIndex != null)
			{
				this.ruleIndex.Clear();
			}
			this.ruleCount = 0;
			// The stylesheet buffers exist only after the first style was seen, and both are reset
			// together.
			if (this.chunkStore != null)
			{
				this.chunkStore.Clear();
				this.cssParser.Reset();
			}
		}

		internal TreeCursor ParseFragment(string html)
		{
			((TemplateParser2)this.documentReader).BeginDocument(html, false);
			TreeCursor result = base.BuildPair();
			this.ResetState();
			return result;
		}

		/// <summary>
		/// Both sink members below report nothing and do nothing when there is no walker.
		/// </summary>
		bool CharBufferSink.HasPendingOutput()
		{
			if (this.nodeWalker != null)
			{
				return ((CharBufferSink)this.nodeWalker).HasPendingOutput();
			}
			return false;
		}

		void CharBufferSink.Flush()
		{
			if (this.nodeWalker != null)
			{
				((CharBufferSink)this.nodeWalker).Flush();
			}
		}

		void CharBufferSink.Reset()
		{
			((CharBufferSink)this.nodeWalker).Reset();
			base.Backend.Commit();
			base.EndBuild();
			this.ResetState();
		}

		private void WriteText(TextBufferCursor text)
		{
			// Mixed text is read into the two-char buffer, and only as many units as the current
			// code point needs (1 or 2) are written. Plain text is written straight from the
			// cursor's buffer.
			if (text.IsTagMixed())
			{
				text.Read(this.charBuffer, 0, this.charBuffer.Length);
				base.WriteSpan(this.charBuffer, 0, PieceTable.CodePointUnitCount(text.CurrentCode()));
				return;
			}
			base.WriteSpan(text.Buffer(), text.Offset(), text.Length());
		}

		/// <summary>
		/// The factories below share the resolve-handler signature (span, emitter) → value so
		/// element tables can refer to them. Those that ignore the emitter take it only to fit that
		/// signature.
		/// </summary>
		internal static OperandValue CreateDefaultElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.Convert(span, false, false);
		}

		internal static OperandValue CreateElementWithFlag(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.Convert(span, false, true);
		}

		internal static OperandValue CreateBlockElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.ConvertBlock(span);
		}

		internal static OperandValue CreateLinkElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.ConvertLink(span, emitter);
		}

		internal static OperandValue CreateListElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.Convert(span, AlignNames.ConvertMode.List);
		}

		internal static OperandValue CreateBoldElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.Convert(span, AlignNames.ConvertMode.Bold);
		}

		internal static OperandValue CreateTableElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.ConvertTable(span);
		}

		internal static OperandValue CreateItalicElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.Convert(span, AlignNames.ConvertMode.Italic);
		}

		internal static OperandValue CreateImageElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.ConvertImage(span);
		}

		internal static OperandValue CreateRootElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.ConvertLink(span);
		}

		internal static OperandValue CreateWrappedElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.Convert(span, emitter);
		}

		internal static OperandValue CreateBasicElement(CharSpan span, CodeEmitter emitter)
		{
			return AlignNames.Convert(span);
		}

		private void CloseElement(int index)
		{
			byte tagId = base.Slots[index].TagId;
			// Undoes the state that OpenElement set for this tag group.
			switch (tagId)
			{
			case 31:
			case 91:
			case 116:
				this.isHidden = false;
				break;
			case 37:
			case 78:
			case 112:
				this.openElementDepth--;
				break;
			case 67:
			case 83:
			case 84:
			case 115:
				this.isPendingBreak = false;
				break;
			case 97:
				if (this.isSkippingContent)
				{
					// The gathered stylesheet text is parsed only once, when this element closes.
					this.LoadStylesheet();
					this.isSkippingContent = false;
				}
				break;
			}
			// Closing the top element just trims the stack. Otherwise EmitRange gets the count
			// above the index; for example, depth 5 and index 2 give 2.
			if (index == base.Depth - 1)
			{
				base.TrimStack();
				return;
			}
			base.EmitRange(base.Depth - 1 - index);
		}

		internal void HandleEvent(ParseAction action)
		{
			// The token is refreshed on every event so the helpers below read the current one.
			this.currentToken = this.documentReader.ActiveReader();
			switch (action)
			{
			case ParseAction.EndOfDocument:
				// Marking dirty makes the next RunConversion advance the walker before isFinished
				// stops further reads.
				base.MarkDirty();
				this.isFinished = true;
				return;
			case ParseAction.Text:
				// Stylesheet capture takes precedence over hidden content, so captured text is
				// never dropped.
				if (this.isSkippingContent)
				{
					this.currentToken.WriterView().WriteTo((ITextSink)this.chunkStore);
					return;
				}
				if (this.isHidden)
				{
					return;
				}
				if (this.isPendingBreak)
				{
					this.WritePendingText();
				}
				else
				{
					this.WriteTextRun();
				}
				return;
			case ParseAction.CodePage:
				// The code page number is carried in the token's length and applied only while the
				// walker is terminal.
				if (this.nodeWalker.IsTerminal())
				{
					int codePage = this.currentToken.Length();
					this.nodeWalker.SetEncoding(CodePageLookup.GetEncodingByCodePage(codePage));
				}
				return;
			case ParseAction.Tag:
				// Tag ids up to 7 are not elements. While skipping content, tag 2 is kept in the
				// stylesheet text and the others are ignored.
				if (this.currentToken.TagId() <= 7)
				{
					if (this.isSkippingContent && this.currentToken.TagId() == 2)
					{
						this.currentToken.WriterView().WriteTo((ITextSink)this.chunkStore);
					}
					return;
				}
				CharacterTable.CharacterInfo info = HtmlRtfConverter.LookupCharacter(this.currentToken.TagId());
				if (this.currentToken.IsEndTag())
				{
					// The close index counts down from the top by nestingOffset; for example,
					// depth 6 with offset 2 closes index 3.
					if (this.currentToken.IsTagBegin())
					{
						this.CloseElement(base.Depth - 1 - this.nestingOffset);
					}
					return;
				}
				if (this.currentToken.IsTagBegin())
				{
					this.OpenElement(info, this.currentToken.IsEmptyElement());
				}
				// Rules run for every part of a start tag, since attributes may arrive across
				// several parts.
				this.ApplyElementRules(info);
				return;
			case ParseAction.NestingStart:
				this.nestingOffset = this.currentToken.Length();
				return;
			case ParseAction.NestingReset:
				this.nestingOffset = 0;
				return;
			}
		}

		private void ApplyAttribute(AttributeNode attribute)
		{
			// On an attribute's first part, its code is matched against the element's attribute
			// definitions. A complete, contiguous value is resolved directly from the key's span,
			// without copying into valueBuffer. With no matching definition, the handler stays
			// null and later parts are ignored.
			if (attribute.IsNewAttribute())
			{
				this.resolveHandler = null;
				var definitions = ElementTable.Elements[this.currentToken.TagId()].Attributes();
				if (definitions != null)
				{
					for (int i = 0; i < definitions.Length; i++)
					{
						if (attribute.Code() != definitions[i].Code())
						{
							continue;
						}
						this.resolveHandler = definitions[i].Handler();
						this.resolveKey = definitions[i].Key();
						if (attribute.IsValueComplete() && attribute.Key().IsContiguous())
						{
							OperandValue direct = this.resolveHandler(attribute.Key().AsSpan(), this);
							if (!direct.IsEmpty())
							{
								TableCursor cursor = base.Top;
								cursor.WriteItems(PriorityLevel.Inline, this.resolveKey, direct);
							}
							return;
						}
						// The value is partial or split, so the handler is kept and the buffering
						// path below is used.
						break;
					}
				}
			}
			if (this.resolveHandler == null)
			{
				return;
			}
			// Each part is appended, and the value is resolved only once complete; the buffer is
			// then cleared for the next attribute.
			this.valueBuffer.Load(attribute, 4096);
			if (!attribute.IsValueComplete())
			{
				return;
			}
			OperandValue value = this.resolveHandler(this.valueBuffer.Span(), this);
			if (!value.IsEmpty())
			{
				TableCursor cursor = base.Top;
				cursor.WriteItems(PriorityLevel.Inline, this.resolveKey, value);
			}
			this.valueBuffer.Clear();
		}

		/// <summary>
		/// Used while isPendingBreak is set. A line break ends the line with Finish(1), a tab is
		/// written with WriteByte, and other small kinds go to WriteWord, each with its computed
		/// length.
		/// </summary>
		private void WritePendingText()
		{
			PieceTable.Walker walker = this.currentToken.WalkerView().AsWalker();
			while (walker.HasMoreText())
			{
				TextBufferCursor text = walker.Chars();
				if (text.IsCurrentSmallKind())
				{
					TokenFlags kind = text.CurrentKind();
					if (kind == TokenFlags.LineBreak)
					{
						base.Finish(1);
					}
					else if (kind == TokenFlags.Tab)
					{
						base.WriteByte(text.ComputeLength());
					}
					else
					{
						base.WriteWord(text.ComputeLength());
					}
				}
				else if (text.CurrentKind() != TokenFlags.Whitespace)
				{
					this.WriteText(text);
				}
				else if (this.isTrimmingEnabled)
				{
					base.WriteWord(text.ComputeLength());
				}
				else
				{
					base.WriteInt(text.ComputeLength());
				}
			}
		}

		private void ApplyElementRules(CharacterTable.CharacterInfo info)
		{
			// Elements of category 0 skip all attribute handling.
			if (ElementTable.Elements[this.currentToken.TagId()].Category() != 0)
			{
				this.currentToken.Attributes().Rewind();
				HtmlToken.ScanItem attributes = this.currentToken.Attributes().Snapshot();
				while (attributes.MoveNext())
				{
					AttributeNode attribute = attributes.Current();
					if (attribute.Code() == TagCode.Style)
					{
						this.ApplyInlineStyle(info, attribute);
					}
					else if (attribute.Code() == TagCode.Id)
					{
						// Ids and class names are read up to 60 chars. Each is matched both with
						// the element's tag and with Any, so rules like "p.x" and ".x" both apply.
						string id = attribute.Key().ReadString(60);
						this.ApplyRule(new HtmlRtfConverter.ElementKey(this.currentToken.ElementTag(), null, id));
						this.ApplyRule(new HtmlRtfConverter.ElementKey(TagCode.Any, null, id));
					}
					else if (attribute.Code() == TagCode.Class)
					{
						string className = attribute.Key().ReadString(60);
						this.ApplyRule(new HtmlRtfConverter.ElementKey(this.currentToken.ElementTag(), className, null));
						this.ApplyRule(new HtmlRtfConverter.ElementKey(TagCode.Any, className, null));
					}
					else if (attribute.Code() != TagCode.Any)
					{
						this.ApplyAttribute(attribute);
					}
				}
			}
			// A closed tag 23 ends the current line.
			if (this.currentToken.IsClosed() && this.currentToken.TagId() == 23)
			{
				base.Finish(1);
			}
		}

		private void ApplyInlineStyle(CharacterTable.CharacterInfo info, AttributeNode attribute)
		{
			// On the first part, the stylesheet store is created at 32768 if needed and the parser
			// is switched to declaration mode. Every part is appended, but parsing waits for the
			// complete value.
			if (attribute.IsNewAttribute())
			{
				if (this.chunkStore == null)
				{
					this.chunkStore = new ChunkStore(32768);
					this.cssParser = new CssParser(this.chunkStore, 1024, false);
				}
				this.cssParser.SetState(ClientMode.Declarations);
			}
			attribute.Key().Rewind();
			attribute.Key().WriteTo((ITextSink)this.chunkStore);
			if (!attribute.IsValueComplete())
			{
				return;
			}
			while (true)
			{
				byte result = this.cssParser.ParseNext();
				// Result 5 gives a set of declarations, and result 1 ends parsing and clears the
				// buffers. Other results just loop.
				if (result == 5)
				{
					StreamParser.EntryCollection entries = this.cssParser.Matcher().Entries2();
					if (entries.CountActive() == 0)
					{
						continue;
					}
					this.cssParser.Matcher().Entries2().ResetPosition();
					StreamParser.EntryCollection declarations = this.cssParser.Matcher().Entries2().AsEnumerable();
					while (declarations.MoveNext())
					{
						StyleRef style = declarations.GetEnumerator();
						// Declarations with kind 0 or no resolver are skipped.
						if (style.Kind() == 0 || ElementTable.Styles[style.Kind()].Resolver() == null)
						{
							continue;
						}
						OperandValue value;
						StreamParser.ValueAccessor accessor = style.Value();
						if (accessor.HasValueContent())
						{
							Channel resolver = ElementTable.Styles[style.Kind()].Resolver();
							value = resolver(style.Value().ValueSpan(), this);
						}
						else
						{
							this.valueBuffer.Load(style, 4096);
							value = ElementTable.Styles[style.Kind()].Resolver()(this.valueBuffer.Span(), this);
							this.valueBuffer.Clear();
						}
						if (value.IsEmpty())
						{
							continue;
						}
						ushort key = ElementTable.Styles[style.Kind()].Key();
						// Key 25 is written as 18 for elements whose table entry does not allow
						// list styles.
						if (key == 25 && !info.AllowsListStyle)
						{
							key = 18;
						}
						TableCursor cursor = base.Top;
						// Inline style values use Default priority, while attribute values use
						// Inline.
						cursor.WriteItems(PriorityLevel.Default, key, value);
					}
				}
				else if (result == 1)
				{
					this.chunkStore.Clear();
					this.cssParser.Reset();
					return;
				}
			}
		}

		/// <summary>
		/// Parses the gathered stylesheet one rule at a time; result 6 yields a rule, and result 1
		/// ends parsing and clears the buffers.
		/// </summary>
		private void LoadStylesheet()
		{
			this.cssParser.SetState(ClientMode.Stylesheet);
			while (true)
			{
				byte result = this.cssParser.ParseNext();
				if (result == 6)
				{
					// Rules with no selectors or no declarations are skipped.
					if (this.cssParser.Matcher().Records2().CountFiltered() == 0 || this.cssParser.Matcher().Entries2().CountActive() == 0)
					{
						continue;
					}
					bool hasSelector = false;
					bool isMsoNormal = false;
					this.cssParser.Matcher().Records2().ResetRecords();
					StreamParser.RecordCollection selectors = this.cssParser.Matcher().Records2().AsRecordEnumerable();
					while (selectors.MoveNextRecord())
					{
						AttributeCollection selector = selectors.GetEnumerator();
						if (!selector.IsSimpleSelector())
						{
							continue;
						}
						HtmlRtfConverter.ElementKey key = default(HtmlRtfConverter.ElementKey);
						bool hasKey = false;
						// A selector without a qualifier makes a bare-tag key, unless its tag is
						// Any. Qualifier kind 0 makes a class key and kind 2 an id key; other
						// kinds are skipped.
						if (!selector.HasQualifier())
						{
							if (selector.Tag() != TagCode.Any)
							{
								key = new HtmlRtfConverter.ElementKey(selector.Tag(), null, null);
								hasKey = true;
							}
						}
						else if (selector.QualifierKind() == 0 || selector.QualifierKind() == 2)
						{
							string name = selector.QualifierValue().ReadAltValueChars(60);
							if (selector.QualifierKind() != 0)
							{
								key = new HtmlRtfConverter.ElementKey(selector.Tag(), null, name);
							}
							else
							{
								key = new HtmlRtfConverter.ElementKey(selector.Tag(), name, null);
								// Set when any class selector of this rule is "MsoNormal",
								// case-insensitively.
								isMsoNormal = isMsoNormal || name.Equals("MsoNormal", StringComparison.OrdinalIgnoreCase);
							}
							hasKey = true;
						}
						if (!hasKey)
						{
							continue;
						}
						// The first usable selector of a rule takes a new rule number. Once 128
						// rules exist, every selector is skipped and the whole rule is dropped.
						// Slots start at 32 and double when full, 32 → 64 → 128.
						if (!hasSelector)
						{
							if (this.ruleCount >= 128)
							{
								continue;
							}
							if (this.ruleSlots == null)
							{
								this.ruleSlots = new int[32];
							}
							else if (this.ruleCount == this.ruleSlots.Length)
							{
								int[] grown = new int[this.ruleCount * 2];
								Array.Copy(this.ruleSlots, 0, grown, 0, this.ruleCount);
								this.ruleSlots = grown;
							}
							this.ruleCount++;
							hasSelector = true;
						}
						if (this.ruleIndex == null)
						{
							this.ruleIndex = new Dictionary<HtmlRtfConverter.ElementKey, int>(new HtmlRtfConverter.ElementKeyComparer());
						}
						// A duplicate key is pointed at the newer rule number, so a later rule
						// replaces an earlier one.
						if (this.ruleIndex.ContainsKey(key))
						{
							this.ruleIndex[key] = this.ruleCount - 1;
						}
						else
						{
							this.ruleIndex.Add(key, this.ruleCount - 1);
						}
					}
					if (!hasSelector)
					{
						continue;
					}
					FieldWriter writer;
					SlotRef slot = base.ResolveString(false, out writer);
					this.cssParser.Matcher().Entries2().ResetPosition();
					StreamParser.EntryCollection declarations = this.cssParser.Matcher().Entries2().AsEnumerable();
					while (declarations.MoveNext())
					{
						StyleRef style = declarations.GetEnumerator();
						if (style.Kind() == 0 || ElementTable.Styles[style.Kind()].Resolver() == null)
						{
							continue;
						}
						// For MsoNormal rules, declaration kind 10 writes None values for keys 30
						// and 31 instead of its own resolved value.
						if (style.Kind() == 10 && isMsoNormal)
						{
							writer.Write(30, new OperandValue(ValueKind.None, 0));
							writer.Write(31, new OperandValue(ValueKind.None, 0));
							continue;
						}
						OperandValue value;
						StreamParser.ValueAccessor accessor = style.Value();
						if (accessor.HasValueContent())
						{
							Channel resolver = ElementTable.Styles[style.Kind()].Resolver();
							value = resolver(style.Value().ValueSpan(), this);
						}
						else
						{
							this.valueBuffer.Load(style, 4096);
							value = ElementTable.Styles[style.Kind()].Resolver()(this.valueBuffer.Span(), this);
							this.valueBuffer.Clear();
						}
						if (!value.IsEmpty())
						{
							writer.Write(ElementTable.Styles[style.Kind()].Key(), value);
						}
					}
					writer.Commit();
					// The slot is kept when IsComplete returns false. Otherwise it is released and
					// 0 is stored, so ApplyRule ignores the rule.
					if (!slot.IsComplete())
					{
						this.ruleSlots[this.ruleCount - 1] = slot.GetSlot();
					}
					else
					{
						slot.Release();
						this.ruleSlots[this.ruleCount - 1] = 0;
					}
				}
				else if (result == 1)
				{
					this.chunkStore.Clear();
					this.cssParser.Reset();
					return;
				}
			}
		}

		/// <summary>
		/// Used for normal text: every small-kind run, including line breaks and tabs, becomes
		/// WriteWord(1).
		/// </summary>
		private void WriteTextRun()
		{
			PieceTable.Walker walker = this.currentToken.WalkerView().AsWalker();
			while (walker.HasMoreText())
			{
				TextBufferCursor text = walker.Chars();
				if (text.IsCurrentSmallKind())
				{
					base.WriteWord(1);
				}
				else if (text.CurrentKind() != TokenFlags.Whitespace)
				{
					this.WriteText(text);
				}
				else if (this.isTrimmingEnabled)
				{
					base.WriteWord(text.ComputeLength());
				}
				else
				{
					base.WriteInt(text.ComputeLength());
				}
			}
		}

		/// <summary>
		/// Elements of nonzero category are emitted with their table category and location. Other
		/// non-empty elements are emitted as Inline, and empty ones of category 0 emit nothing.
		/// Either emit is followed by the bare-tag rule. Returns the depth before the emit.
		/// </summary>
		private int OpenElement(CharacterTable.CharacterInfo info, bool isEmpty)
		{
			int depth = base.Depth;
			if (ElementTable.Elements[info.TagId].Category() != 0)
			{
				base.EmitWithByte(ElementTable.Elements[info.TagId].Category(), isEmpty, null, base.GetLocation(ElementTable.Elements[info.TagId].Location()), info.TagId);
				this.ApplyRule(new HtmlRtfConverter.ElementKey(info.Tag, null, null));
			}
			else if (!isEmpty)
			{
				base.EmitWithByte(ByteCategory.Inline, false, null, SlotRef.Empty, info.TagId);
				this.ApplyRule(new HtmlRtfConverter.ElementKey(info.Tag, null, null));
			}
			switch (info.TagId)
			{
			case 31:
			case 91:
			case 116:
				this.isHidden = true;
				break;
			case 37:
			case 78:
			case 112:
				// Only the outermost element of this group writes 14 points for keys 30 and 31.
				if (this.openElementDepth == 0)
				{
					TableCursor first = base.Top;
					first.WriteItems(PriorityLevel.Default, 30, new OperandValue(ValueKind.Points, 14));
					TableCursor second = base.Top;
					second.WriteItems(PriorityLevel.Default, 31, new OperandValue(ValueKind.Points, 14));
				}
				this.openElementDepth++;
				break;
			case 67:
			case 83:
			case 84:
			case 115:
				this.isPendingBreak = true;
				break;
			case 97:
				// A store already created by an inline style at 32768 is reused; otherwise a
				// 524288 store is made for stylesheet text.
				if (this.chunkStore == null)
				{
					this.chunkStore = new ChunkStore(524288);
					this.cssParser = new CssParser(this.chunkStore, 1024, false);
				}
				this.isSkippingContent = true;
				break;
			}
			TableCursor top = base.Top;
			TreeCursor node = top.Reference();
			TreeCursor parent = node.GetParent();
			// Nodes at or directly under the root are left in place. Under a list item or
			// paragraph the node is relocated, and elsewhere a Break node is removed.
			if (node.IsRoot() || parent.IsRoot())
			{
				return depth;
			}
			if (parent.GetKindValue() == ByteCategory.ListItem || parent.GetKindValue() == ByteCategory.Paragraph)
			{
				HtmlRtfConverter.RelocateNode(node, parent);
				return depth;
			}
			if (node.GetKindValue() == ByteCategory.Break)
			{
				node.Remove();
			}
			return depth;
		}

		public override void RunConversion()
		{
			// Each call does one step. While dirty, it only advances the walker when there is more
			// work; it reads the next action only when clean and not finished.
			if (base.Dirty)
			{
				if (this.CanContinue)
				{
					this.AdvanceWalker();
				}
				return;
			}
			if (this.isFinished)
			{
				return;
			}
			ParseAction action = this.documentReader.NextAction();
			if (action != ParseAction.None)
			{
				this.HandleEvent(action);
			}
		}

		/// <summary>
		/// Releases the reader and a disposable current token, then drops the references.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (this.documentReader != null)
			{
				((IDisposable)this.documentReader).Dispose();
			}
			if (this.currentToken is IDisposable)
			{
				((IDisposable)this.currentToken).Dispose();
			}
			this.documentReader = null;
			this.currentToken = null;
			this.charBuffer = null;
			GC.SuppressFinalize(this);
		}

		private bool CanContinue
		{
			get
			{
				return this.nodeWalker.HasMoreWork();
			}
		}

		/// <summary>
		/// Key for matching stylesheet rules. An empty or "*" class or id is stored as null, so
		/// universal parts count as absent.
		/// </summary>
		private struct ElementKey
		{
			internal ElementKey(TagCode tag, string className, string elementId)
			{
				this.Tag = tag;
				this.ClassName = ((className == null || className.Length == 0 || className.Equals("*")) ? null : className);
				this.ElementId = ((string.IsNullOrEmpty(elementId) || elementId.Equals("*")) ? null : elementId);
			}

			/// <summary>
			/// Id adds 4, class 2 and a non-Any tag 1; for example, "p.x" scores 3 and "#a" scores
			/// 4.
			/// </summary>
			internal int MatchSpecificity()
			{
				int specificity = (this.ElementId != null) ? 4 : 0;
				return specificity + ((this.ClassName == null) ? 0 : 2) + ((this.Tag == TagCode.Any) ? 0 : 1);
			}

			internal TagCode Tag;

			internal string ClassName;

			internal string ElementId;
		}

		/// <summary>
		/// Keys first differ by specificity, then only the fields present for that specificity are
		/// compared, ignoring case for strings.
		/// </summary>
		private class ElementKeyComparer : IEqualityComparer<HtmlRtfConverter.ElementKey>, IComparer<HtmlRtfConverter.ElementKey>
		{
			public int Compare(HtmlRtfConverter.ElementKey x, HtmlRtfConverter.ElementKey y)
			{
				int specificity = x.MatchSpecificity();
				if (specificity != y.MatchSpecificity())
				{
					return specificity - y.MatchSpecificity();
				}
				int result;
				switch (specificity)
				{
				case 1:
					// The byte-truncated difference is zero exactly when the tag bytes match,
					// which is what Equals relies on.
					return (byte)((byte)x.Tag - (byte)y.Tag);
				case 2:
					return string.Compare(x.ClassName, y.ClassName, StringComparison.OrdinalIgnoreCase);
				case 3:
					result = string.Compare(x.ClassName, y.ClassName, StringComparison.OrdinalIgnoreCase);
					if (result != 0)
					{
						return result;
					}
					return (byte)((byte)x.Tag - (byte)y.Tag);
				case 4:
					return string.Compare(x.ElementId, y.ElementId, StringComparison.OrdinalIgnoreCase);
				case 5:
					result = string.Compare(x.ElementId, y.ElementId, StringComparison.OrdinalIgnoreCase);
					if (result != 0)
					{
						return result;
					}
					return (byte)((byte)x.Tag - (byte)y.Tag);
				case 6:
					result = string.Compare(x.ElementId, y.ElementId, StringComparison.OrdinalIgnoreCase);
					if (result == 0)
					{
						return string.Compare(x.ClassName, y.ClassName, StringComparison.OrdinalIgnoreCase);
					}
					return result;
				case 7:
					result = string.Compare(x.ElementId, y.ElementId, StringComparison.OrdinalIgnoreCase);
					if (result == 0)
					{
						result = string.Compare(x.ClassName, y.ClassName, StringComparison.OrdinalIgnoreCase);
						if (result == 0)
						{
							return (byte)((byte)x.Tag - (byte)y.Tag);
						}
					}
					return result;
				default:
					return 0;
				}
			}

			/// <summary>
			/// Equality means Compare returns 0, so class and id match ignoring case.
			/// </summary>
			public bool Equals(HtmlRtfConverter.ElementKey x, HtmlRtfConverter.ElementKey y)
			{
				return this.Compare(x, y) == 0;
			}

			/// <summary>
			/// Combines the tag byte with case-insensitive hashes of only the id and class that are
			/// present. This keeps the hash consistent with Equals.
			/// </summary>
			public int GetHashCode(HtmlRtfConverter.ElementKey key)
			{
				int specificity = key.MatchSpecificity();
				return (byte)key.Tag ^ (((specificity & 4) == 0) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(key.ElementId)) ^ (((specificity & 2) == 0) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(key.ClassName));
			}
		}
	}
