/*
 * Turns lexer actions into a balanced token stream. Read pulls actions from the ChunkReader until
 * a ready item heads the queue. The handlers push and pop tags on elementStack and append numbered
 * kinds to the queue, and ProduceToken turns the head item into a token, either through the shared
 * TagBuilder or by passing the input token through. An element with its own ivo mode pushes a
 * ScopeContext that controls spacing and the allowed, blocked and protected sets until it closes.
 * With a BinaryPackageWriter, ParseSnapshot parks the stack tail and queue window while the source
 * is swapped, and HandleChunkEnd restores them.
 */
using System;

internal partial class TemplateParser2 : BaseSource, CharBufferSink, IDisposable
{
	private partial class ParseSnapshot
	{
		/// <summary>
		/// Starts with room for five parked tags; Capture swaps in a larger buffer when more must
		/// be saved.
		/// </summary>
		public ParseSnapshot()
		{
			this.savedElements = new byte[5];
		}

		/// <summary>
		/// Reverses Capture: appends the parked tags back on top of the current stack and
		/// reinstates the queue window, run position, spacing flags and content-tag cache.
		/// queueStart returns to 0, so items queued before the capture, kept below the later
		/// queueStart, are readable again from the saved head.
		/// </summary>
		internal void Restore(TemplateParser2 parser)
		{
			if (this.savedCount != 0)
			{
				Array.Copy(this.savedElements, 0, parser.elementStack, parser.elementStackTop, this.savedCount);
				parser.elementStackTop += this.savedCount;
			}
			parser.queueStart = 0;
			parser.queueHead = this.savedQueueHead;
			parser.queueTail = this.savedQueueTail;
			parser.inputToken = this.savedToken;
			parser.runStart = this.savedRunStart;
			parser.runOffset = this.savedRunOffset;
			parser.runLength = this.savedRunLength;
			parser.context.SpacePending = this.savedSpacePending;
			parser.context.AtLineStart = this.savedAtLineStart;
			parser.cachedTagValid = this.savedCacheValid;
			parser.cachedTag = this.savedCachedTag;
		}

		/// <summary>
		/// Parks every element above length and truncates the stack to it. Example: top 7 and
		/// length 4 copy indexes 4 to 6 into savedElements, set savedCount 3 and leave top 4, which
		/// SavedLength then reports.
		/// </summary>
		internal void Capture(TemplateParser2 parser, int length)
		{
			if (length == parser.elementStackTop)
			{
				this.savedCount = 0;
			}
			else
			{
				if (this.savedElements.Length < parser.elementStackTop - length)
				{
					this.savedElements = new byte[parser.elementStackTop - length];
				}
				Array.Copy(parser.elementStack, length, this.savedElements, 0, parser.elementStackTop - length);
				this.savedCount = parser.elementStackTop - length;
				parser.elementStackTop = length;
			}
			this.savedLength = parser.elementStackTop;
			this.savedQueueHead = parser.queueHead;
			this.savedQueueTail = parser.queueTail;
			this.savedToken = parser.inputToken;
			this.savedRunStart = parser.runStart;
			this.savedRunOffset = parser.runOffset;
			this.savedRunLength = parser.runLength;
			this.savedSpacePending = parser.context.SpacePending;
			this.savedAtLineStart = parser.context.AtLineStart;
			this.savedCacheValid = parser.cachedTagValid;
			this.savedCachedTag = parser.cachedTag;
			// Moves all three queue indexes to the old tail, so later items land after the pending
			// region from savedQueueHead to savedQueueTail; Dequeue, EnqueueFront and GrowQueue
			// never go below queueStart.
			parser.queueStart = parser.queueTail;
			parser.queueTail = parser.queueStart;
			parser.queueHead = parser.queueStart;
		}

		internal int SavedLength
		{
			get
			{
				return this.savedLength;
			}
		}
	}

	private partial class TagBuilder : HtmlToken
	{
		/// <summary>
		/// Used for kind 2: Restart mode, zero length, span reset on the private one-char buffer.
		/// </summary>
		internal void SetEmpty()
		{
			this.Host = ParseMode.Restart;
			this.TotalLength = 0;
			this.Text = this.spaceText;
			this.Pieces = this.spacePieces;
			this.Span.kao();
			this.Position.kas(this.Span);
		}

		/// <summary>
		/// Kind 11 yields TagStartComplete and kind 12 TagEndComplete; TotalLength is 1 only when
		/// the queue item's argument was nonzero.
		/// </summary>
		internal void SetBoundary(bool isStart, bool hasContent)
		{
			this.Host = (isStart ? ParseMode.TagStartComplete : ParseMode.TagEndComplete);
			this.TotalLength = (hasContent ? 1 : 0);
			this.Text = this.spaceText;
			this.Pieces = this.spacePieces;
			this.Span.kao();
			this.Position.kas(this.Span);
		}

		/// <summary>
		/// Used for kinds 5 and 6 around an out-of-order close; count is how many stack entries sat
		/// above the closed one.
		/// </summary>
		internal void SetIndexed(bool isStart, int count)
		{
			this.Host = (isStart ? ParseMode.TagStartDissolve : ParseMode.TagEndDissolve);
			this.TotalLength = count;
			this.Text = this.spaceText;
			this.Pieces = this.spacePieces;
			this.Span.kao();
			this.Position.kas(this.Span);
		}

		/// <summary>
		/// Writes one space into the private buffer with one piece covering it, so the span runs
		/// from 0 to 1.
		/// </summary>
		internal void SetSpaceTag()
		{
			this.Host = ParseMode.PCData;
			this.TotalLength = 1;
			this.Text = this.spaceText;
			this.Pieces = this.spacePieces;
			this.Text[0] = ' ';
			this.Pieces[0].Assign((UnsignedAccessFlags)2147483648u, (TokenFlags)134217728u, 16777216u, 1, 0);
			this.Span.kao();
			this.Span.kal = 1;
			this.Position.kas(this.Span);
		}

		internal void SetNamedTag(byte tag, bool isEnd, bool spaceBefore, bool spaceAfter, bool empty)
		{
			this.Host = ParseMode.Tag;
			this.TotalLength = 1;
			this.Text = this.spaceText;
			this.Pieces = this.spacePieces;
			this.Span.kao();
			this.Position.kas(this.Span);
			this.our = tag;
			this.ouv = tag;
			this.oup = CharacterTable.iud[(int)tag].ivx;
			if (empty)
			{
				this.ous = HtmlToken.TagPartMajor.End;
				this.ouu = HtmlToken.TagPartMinor.Empty;
			}
			else
			{
				this.ous = HtmlToken.TagPartMajor.Complete;
				this.ouu = HtmlToken.TagPartMinor.CompleteName;
			}
			// isEnd maps to 16, spaceBefore to 64 and spaceAfter to 128; queue items hold the two
			// spacing values in bits 1 and 2, and ProduceToken translates them.
			this.oun = (HtmlToken.hl)(byte)((isEnd ? 16 : 0) | (spaceBefore ? 64 : 0) | (spaceAfter ? 128 : 0));
		}

		/// <summary>
		/// Points at the input's own Text and Pieces arrays instead of the private buffers, so the
		/// run is read in place; the span ends at its start element plus length.
		/// </summary>
		internal void SetFromSpan(PieceTable source, int start, int offset, int length)
		{
			this.Host = ParseMode.PCData;
			this.TotalLength = 0;
			this.Text = source.Text;
			this.Pieces = source.Pieces;
			this.Span.kan(start, offset);
			this.Span.kal = this.Span.kak + length;
			this.Position.kas(this.Span);
		}

		public TagBuilder()
		{
			this.spaceText = new char[1];
			this.spacePieces = new PieceTable.Piece[1];
		}
	}

	/// <summary>
	/// Seeds elementStack with base tag 1 at index 0, which CloseAllElements never removes, and
	/// sizes the queue at a quarter of the 32 stack slots. A snapshot exists only with a writer,
	/// and every package path checks packageWriter first.
	/// </summary>
	internal TemplateParser2(ChunkReader reader, BinaryPackageWriter writer, bool insertImplicit, int maxStackSize)
	{
		this.insertImplicitElements = true;
		this.source = reader;
		this.source.__n5feceb66ffc86f38d952786c(this);
		this.packageWriter = writer;
		if (writer != null)
		{
			this.snapshot = new TemplateParser2.ParseSnapshot();
		}
		this.insertImplicitElements = insertImplicit;
		int num = 32;
		this.maxElementStackSize = maxStackSize;
		this.tagChain = new byte[8];
		this.indexBuffer = new int[8];
		this.elementStack = new byte[num];
		this.contextStack = new TemplateParser2.ScopeContext[4];
		this.elementStack[this.elementStackTop++] = 1;
		this.context.Mode = CharacterTable.cj.Flow;
		this.context.SpaceMode = CharacterTable.ci.Rendered;
		this.context.BlockedTags = CharacterTable.cn.Root;
		this.queue = new TemplateParser2.QueueItem[num / 4];
		this.tagBuilder = new TemplateParser2.TagBuilder();
	}

	/// <summary>
	/// Queues a text run as kind 9. A pending space is queued first as kind 8, unless a break was
	/// deferred and CharClassifier finds a break between the previous run's last char and this
	/// run's first. The run's last char is kept for the next such check.
	/// </summary>
	private void BeginText(char first, char last)
	{
		if (this.context.SpacePending)
		{
			this.context.SpacePending = false;
			if (this.context.LastChar == '\0' || !this.context.BreakDeferred || !CharClassifier.IsBreakBetween(this.context.LastChar, first))
			{
				this.Enqueue(8);
			}
		}
		this.Enqueue(9);
		this.context.AtLineStart = false;
		this.context.LastChar = last;
		this.context.BreakDeferred = false;
	}

	/// <summary>
	/// Records whitespace before the next run; at line start no space becomes pending. A deferable
	/// space keeps LastChar and sets BreakDeferred so BeginText can test the boundary. A second
	/// space, or one that can't defer, clears LastChar and forces the space token. Example: after
	/// 'a', one deferable space keeps 'a', and a second one clears it.
	/// </summary>
	private void MarkSpace(bool deferBreak)
	{
		if (!this.context.AtLineStart)
		{
			this.context.SpacePending = true;
		}
		if (this.context.LastChar != '\0')
		{
			if (deferBreak && !this.context.BreakDeferred)
			{
				this.context.BreakDeferred = true;
				return;
			}
			this.context.LastChar = '\0';
		}
	}

	/// <summary>
	/// Stops above index 0, so base tag 1 stays on the stack.
	/// </summary>
	private void CloseAllElements()
	{
		for (int i = this.elementStackTop - 1; i > 0; i--)
		{
			this.CloseElement(i, false);
		}
	}

	/// <summary>
	/// Closes from the top down to index inclusive; every call then removes the top entry, so no
	/// kind 5 or 6 items are queued.
	/// </summary>
	private void CloseElementsFrom(int index)
	{
		for (int i = this.elementStackTop - 1; i >= index; i--)
		{
			this.CloseElement(i, false);
		}
	}

	/// <summary>
	/// Closes the nearest member of info.ivy found from the top. Nothing happens when ivy is None
	/// or an ivl element comes first.
	/// </summary>
	private void CloseImplied(CharacterTable.CharacterInfo info)
	{
		CharacterTable.cn closeSet = info.ivy;
		if (closeSet != CharacterTable.cn.None)
		{
			int index = this.FindInScope(closeSet, info.ivl);
			if (index >= 0)
			{
				this.CloseElement(index, false);
			}
		}
	}

	/// <summary>
	/// Closes index, first taking along elements above it. Collected are the target, each later
	/// Phrase element once a Phrase element is collected, and each later element where iue holds
	/// between a collected tag and that element's ivq. They are removed top-down, so lower indexes
	/// stay valid, then the target is removed with explicitClose.
	/// </summary>
	private void CloseElement(int index, bool explicitClose)
	{
		if (index != this.elementStackTop - 1)
		{
			bool keepFormatting = false;
			int count = 0;
			this.indexBuffer[count++] = index;
			if (TemplateParser2.GetInfo(this.elementStack[index]).iwc == CharacterTable.cr.Phrase)
			{
				keepFormatting = true;
			}
			for (int i = index + 1; i < this.elementStackTop; i++)
			{
				CharacterTable.CharacterInfo info = TemplateParser2.GetInfo(this.elementStack[i]);
				// Grows before each possible append, so indexBuffer always has room for one more
				// index.
				if (count == this.indexBuffer.Length)
				{
					int[] grown = new int[this.indexBuffer.Length * 2];
					Array.Copy(this.indexBuffer, 0, grown, 0, count);
					this.indexBuffer = grown;
				}
				if (keepFormatting && info.iwc == CharacterTable.cr.Phrase)
				{
					this.indexBuffer[count++] = i;
					continue;
				}
				for (int j = 0; j < count; j++)
				{
					if (CharacterTable.iue(this.elementStack[this.indexBuffer[j]], info.ivq))
					{
						this.indexBuffer[count++] = i;
						keepFormatting = keepFormatting || info.iwc == CharacterTable.cr.Phrase;
						break;
					}
				}
			}
			// Stops above k 0 because indexBuffer[0] is the target, which is removed last.
			for (int k = count - 1; k > 0; k--)
			{
				this.RemoveElement(this.indexBuffer[k], false);
			}
		}
		this.RemoveElement(index, explicitClose);
	}

	/// <summary>
	/// Once emptied, both indexes fall back to queueStart, not 0, so a region parked by Capture
	/// below queueStart survives.
	/// </summary>
	private TemplateParser2.QueueItem Dequeue()
	{
		int index = this.queueHead++;
		if (this.queueHead == this.queueTail)
		{
			this.queueTail = this.queueStart;
			this.queueHead = this.queueStart;
		}
		return this.queue[index];
	}

	private void EnqueueFront(byte kind)
	{
		this.EnqueueFront(kind, 0);
	}

	/// <summary>
	/// Uses the slot below the head when there is one; at queueStart the tail grows by one and the
	/// item is written at the head slot instead.
	/// </summary>
	private void EnqueueFront(byte kind, int argument)
	{
		if (this.queueHead != this.queueStart)
		{
			this.queueHead--;
		}
		else
		{
			this.queueTail++;
		}
		this.queue[this.queueHead].Kind = kind;
		this.queue[this.queueHead].Tag = 0;
		this.queue[this.queueHead].Flags = 0;
		this.queue[this.queueHead].Argument = argument;
	}

	/// <summary>
	/// Appends at the tail, doubling the array first when the tail reaches its end.
	/// </summary>
	private void Enqueue(byte kind)
	{
		if (this.queueTail == this.queue.Length)
		{
			this.GrowQueue();
		}
		this.queue[this.queueTail].Kind = kind;
		this.queue[this.queueTail].Tag = 0;
		this.queue[this.queueTail].Flags = 0;
		this.queue[this.queueTail].Argument = 0;
		this.queueTail++;
	}

	private void Enqueue(byte kind, int argument)
	{
		if (this.queueTail == this.queue.Length)
		{
			this.GrowQueue();
		}
		this.queue[this.queueTail].Kind = kind;
		this.queue[this.queueTail].Tag = 0;
		this.queue[this.queueTail].Flags = 0;
		this.queue[this.queueTail].Argument = argument;
		this.queueTail++;
	}

	private void Enqueue(byte kind, byte tag, bool spaceBefore, bool spaceAfter)
	{
		if (this.queueTail == this.queue.Length)
		{
			this.GrowQueue();
		}
		this.queue[this.queueTail].Kind = kind;
		this.queue[this.queueTail].Tag = tag;
		// Bit 1 holds spaceBefore and bit 2 spaceAfter.
		this.queue[this.queueTail].Flags = (byte)((spaceBefore ? 1 : 0) | (spaceAfter ? 2 : 0));
		this.queue[this.queueTail].Argument = 0;
		this.queueTail++;
	}

	private void EnsureContextCapacity()
	{
		if (this.contextStackTop + 1 > this.contextStack.Length)
		{
			TemplateParser2.ScopeContext[] destinationArray = new TemplateParser2.ScopeContext[this.contextStack.Length * 2];
			Array.Copy(this.contextStack, 0, destinationArray, 0, this.contextStackTop);
			this.contextStack = destinationArray;
		}
	}

	/// <summary>
	/// Doubles the stack while half of maxElementStackSize is still larger, then jumps to the
	/// maximum, and returns false once the maximum is reached. Example with max 100: 32 becomes 64,
	/// 64 becomes 100, then false, which PushElement turns into a CodecException.
	/// </summary>
	private bool EnsureElementCapacity()
	{
		if (this.elementStackTop == this.elementStack.Length)
		{
			if (this.elementStack.Length >= this.maxElementStackSize)
			{
				return false;
			}
			int num;
			if (this.maxElementStackSize / 2 > this.elementStack.Length)
			{
				num = this.elementStack.Length * 2;
			}
			else
			{
				num = this.maxElementStackSize;
			}
			byte[] destinationArray = new byte[num];
			Array.Copy(this.elementStack, 0, destinationArray, 0, this.elementStackTop);
			this.elementStack = destinationArray;
		}
		return true;
	}

	/// <summary>
	/// Copies the live span at the same offsets plus the parked prefix below queueStart, so no
	/// index shifts.
	/// </summary>
	private void GrowQueue()
	{
		TemplateParser2.QueueItem[] destinationArray = new TemplateParser2.QueueItem[this.queue.Length * 2];
		Array.Copy(this.queue, this.queueHead, destinationArray, this.queueHead, this.queueTail - this.queueHead);
		if (this.queueStart != 0)
		{
			Array.Copy(this.queue, 0, destinationArray, 0, this.queueStart);
		}
		this.queue = destinationArray;
	}

	/// <summary>
	/// Preformatted mode replaces the spacing of every element whose iwd is not 80 with iwn, and
	/// Select mode replaces all of it with iwl; otherwise the element's own ivr applies.
	/// </summary>
	private CharacterTable.cp GetSpacing(CharacterTable.CharacterInfo info)
	{
		if (this.context.Mode == CharacterTable.cj.Preformatted && info.iwd != 80)
		{
			return CharacterTable.cp.iwn;
		}
		if (this.context.Mode == CharacterTable.cj.Select)
		{
			return CharacterTable.cp.iwl;
		}
		return info.ivr;
	}

	/// <summary>
	/// Returns the highest index whose tag passes iue against set, or -1 once a stopSet element is
	/// met. The set test runs first, so an element in both sets is still found.
	/// </summary>
	private int FindInScope(CharacterTable.cn set, CharacterTable.cn stopSet)
	{
		for (int i = this.elementStackTop - 1; i >= 0; i--)
		{
			if (CharacterTable.iue(this.elementStack[i], set))
			{
				return i;
			}
			if (CharacterTable.iue(this.elementStack[i], stopSet))
			{
				break;
			}
		}
		return -1;
	}

	/// <summary>
	/// Same walk as FindInScope, but matches one exact tag.
	/// </summary>
	private int FindElement(byte tag, CharacterTable.cn stopSet)
	{
		for (int i = this.elementStackTop - 1; i >= 0; i--)
		{
			if (this.elementStack[i] == tag)
			{
				return i;
			}
			if (CharacterTable.iue(this.elementStack[i], stopSet))
			{
				break;
			}
		}
		return -1;
	}

	private static CharacterTable.CharacterInfo GetInfo(byte tag)
	{
		return CharacterTable.iud[(int)tag];
	}

	private bool CanStartPackagePart()
	{
		return this.packageWriter != null && this.packageWriter.HasDescription() && !this.packageWriter.IsOpen();
	}

	/// <summary>
	/// Swaps input to the writer's reader and parks the elements above tag 22. When 22 is not in
	/// scope the whole stack is parked, since -1 plus 1 is 0. A kind 11 boundary with argument 1
	/// follows, and tags 110 and 84 open with their parents when CurrentContext is 0.
	/// </summary>
	private void StartPackagePart()
	{
		int bodyIndex = this.FindElement(22, CharacterTable.cn.Root);
		this.source = (ChunkReader)this.packageWriter.__n5feceb66ffc86f38d952786c(true, this.source);
		this.snapshot.Capture(this, bodyIndex + 1);
		this.Enqueue(11, 1);
		if ((int)this.packageWriter.CurrentContext() == 0)
		{
			this.OpenWithParents(110);
			this.OpenWithParents(84);
		}
	}

	/// <summary>
	/// Converts the head item into the token Read returns, mostly through the shared tagBuilder, so
	/// a result is only valid until the next call. Kind 2 is peeked but never dequeued, so every
	/// later call reports it again. Unlisted kinds fall to default and report currentToken
	/// unchanged.
	/// </summary>
	private ParseAction ProduceToken()
	{
		TemplateParser2.QueueItem item;
		switch (this.PeekKind())
		{
		case 1:
			this.Dequeue();
			this.currentToken = null;
			return ParseAction.EndOfFile;
		case 2:
			this.tagBuilder.SetEmpty();
			this.currentToken = this.tagBuilder;
			return this.currentToken.ovb();
		case 3:
		case 4:
			item = this.Dequeue();
			this.tagBuilder.SetNamedTag(item.Tag, item.Kind == 4, (item.Flags & 1) == 1, (item.Flags & 2) == 2, false);
			this.currentToken = this.tagBuilder;
			// Only synthesized starts of kind 3 are checked here; passed-through starts are
			// checked under kind 7.
			if (item.Kind == 3 && this.currentToken.ovr() == HtmlToken.TagPartMajor.Start && this.CanStartPackagePart())
			{
				this.StartPackagePart();
			}
			return this.currentToken.ovb();
		case 5:
		case 6:
			item = this.Dequeue();
			this.tagBuilder.SetIndexed(item.Kind == 5, item.Argument);
			this.currentToken = this.tagBuilder;
			return this.currentToken.ovb();
		case 7:
			item = this.Dequeue();
			this.currentToken = this.inputToken;
			if (this.currentToken.ovb() == ParseAction.Tag)
			{
				// Merges the queued spacing bits into the lexer token's flags as 64 and 128.
				this.currentToken.ovb((HtmlToken.hl)(byte)((byte)this.currentToken.ova() | (((item.Flags & 1) == 1 ? 64 : 0) | ((item.Flags & 2) == 2 ? 128 : 0))));
				if (this.currentToken.ovr() == HtmlToken.TagPartMajor.Start && this.currentToken.ovk() && this.CanStartPackagePart())
				{
					this.StartPackagePart();
				}
			}
			return this.currentToken.ovb();
		case 8:
			this.Dequeue();
			this.tagBuilder.SetSpaceTag();
			this.currentToken = this.tagBuilder;
			return this.currentToken.ovb();
		case 9:
		{
			// Whatever item follows the kind 9 is taken now, and its argument is re-queued as a
			// kind 12 boundary after the scan below. Any space or text items that scan queues
			// therefore come before that boundary.
			bool hasBoundary = false;
			int boundaryArgument = 0;
			this.Dequeue();
			if (this.queueHead != this.queueTail)
			{
				hasBoundary = true;
				boundaryArgument = this.queue[this.queueHead].Argument;
				this.Dequeue();
			}
			this.tagBuilder.SetFromSpan(this.inputToken, this.runStart, this.runOffset, this.runLength);
			this.currentToken = this.tagBuilder;
			PieceTable.Reader reader = this.inputToken.ReaderView();
			if (reader.InRange())
			{
				int spaceCount = 0;
				do
				{
					// A char of kind 268435456 adds 1 and other kinds up to 536870912 add 2.
					// spaceCount is 1 only for a single char of the first kind, the one case where
					// MarkSpace may defer.
					spaceCount += ((uint)reader.Chars().CurrentKind() == 268435456u) ? 1 : 2;
				}
				while (reader.AdvanceWith(true) && (uint)reader.Chars().CurrentKind() <= 536870912u);
				this.MarkSpace(spaceCount == 1);
				this.runStart = reader.ElementIndex();
				this.runOffset = reader.CharPositionValue();
				if (reader.InRange())
				{
					// Collects the next run of kinds above 536870912, keeping its first char and
					// the last char reported before the scan stops.
					char first = reader.Chars().CurrentChar();
					char last;
					do
					{
						last = reader.Chars().LastChar();
					}
					while (reader.AdvanceWith(true) && (uint)reader.Chars().CurrentKind() > 536870912u);
					this.BeginText(first, last);
				}
				// runLength counts elements, not chars, from runStart to where the scan stopped.
				this.runLength = reader.ElementIndex() - this.runStart;
			}
			else
			{
				this.runStart = reader.ElementIndex();
				this.runOffset = reader.CharPositionValue();
				this.runLength = 0;
			}
			if (hasBoundary)
			{
				this.Enqueue(12, boundaryArgument);
			}
			return this.currentToken.ovb();
		}
		case 11:
		case 12:
			item = this.Dequeue();
			this.tagBuilder.SetBoundary(item.Kind == 11, item.Argument != 0);
			this.currentToken = this.tagBuilder;
			return this.currentToken.ovb();
		case 13:
			item = this.Dequeue();
			this.tagBuilder.SetNamedTag(item.Tag, false, (item.Flags & 1) == 1, (item.Flags & 2) == 2, true);
			this.currentToken = this.tagBuilder;
			return this.currentToken.ovb();
		default:
			return this.currentToken.ovb();
		}
	}

	/// <summary>
	/// A waiting kind 10 becomes a kind 13 empty tag. With a writer, a finished buffer or tag 22
	/// drives closing and source switching; otherwise every element closes and kind 2 is queued.
	/// Early returns after closing leave those closes queued, and the next chunk end reaches the
	/// same branch again.
	/// </summary>
	private void HandleChunkEnd()
	{
		if (this.queueHead != this.queueTail && this.queue[this.queueHead].Kind == 10)
		{
			TemplateParser2.QueueItem item = this.Dequeue();
			// The tag never got its remainder, so it is emitted as an empty named tag at the
			// front.
			this.EnqueueFront(13, item.Tag, (item.Flags & 1) != 0, (item.Flags & 2) != 0);
			return;
		}
		if (this.packageWriter != null && this.packageWriter.HasBuffer())
		{
			// Closes everything opened since Capture before the parked elements come back.
			this.CloseElementsFrom(this.snapshot.SavedLength);
			if (this.queueHead != this.queueTail)
			{
				return;
			}
			// Restores the parked stack and queue, puts a kind 12 end boundary before them, and
			// makes the writer's buffer the source again.
			this.snapshot.Restore(this);
			this.EnqueueFront(12, this.packageWriter.__n5feceb66ffc86f38d952786c() ? 1 : 0);
			this.source = (ChunkReader)this.packageWriter.TakeBuffer();
			return;
		}
		if (this.packageWriter != null)
		{
			int bodyIndex = this.FindElement(22, CharacterTable.cn.Root);
			// With no tag 22 in scope, it is opened with its parents and this chunk end ends; the
			// next one finds it.
			if (bodyIndex == -1)
			{
				this.CloseImplied(TemplateParser2.GetInfo(22));
				this.OpenWithParents(22);
				return;
			}
			this.CloseElementsFrom(bodyIndex + 1);
			if (this.queueHead != this.queueTail)
			{
				return;
			}
			if (this.packageWriter.HasMessage() && !this.packageWriter.IsLocked())
			{
				this.source = (ChunkReader)this.packageWriter.__n5feceb66ffc86f38d952786c(false, this.source);
				// Length equals top, so nothing is parked; only queue and spacing state are saved
				// before the kind 11 boundary with argument 0.
				this.snapshot.Capture(this, this.elementStackTop);
				this.Enqueue(11, 0);
				if ((int)this.packageWriter.CurrentContext() == 0)
				{
					this.OpenWithParents(110);
					this.OpenWithParents(84);
				}
				return;
			}
		}
		this.CloseAllElements();
		this.Enqueue(2);
	}

	/// <summary>
	/// Handles tags whose ovq() is below 6, setting bit 32 on the token first. A token with ovi()
	/// true is queued as kind 7, followed by a waiting kind 10 if ovk() is false. Later tokens are
	/// ignored while skippedTag is set; otherwise they go to the front as kind 7.
	/// </summary>
	private void HandleSpecialTag(HtmlToken token)
	{
		token.ovb((HtmlToken.hl)(byte)((byte)token.ova() | 32));
		byte tag = EntityTable.oxu[(int)token.ovq()].oza;
		if (token.ovi())
		{
			this.QueueTagToken(tag, token);
			return;
		}
		if (this.skippedTag)
		{
			if (token.ovk())
			{
				this.skippedTag = false;
			}
			return;
		}
		if (token.ovk())
		{
			// Drops the head item, the waiting kind 10 for this tag, before this token goes to the
			// front.
			this.Dequeue();
		}
		this.EnqueueFront(7);
	}

	/// <summary>
	/// Maps ovq() through EntityTable.oxu to a tag. Tokens with ovi() true go to DispatchTag. Later
	/// tokens are ignored while skippedTag is set, until one with ovk() true clears it; otherwise
	/// they take over the head as kind 7.
	/// </summary>
	private void HandleTag(HtmlToken token)
	{
		byte tag = EntityTable.oxu[(int)token.ovq()].oza;
		if (token.ovi())
		{
			this.DispatchTag(tag, token);
			return;
		}
		if (this.skippedTag)
		{
			if (token.ovk())
			{
				this.skippedTag = false;
			}
			return;
		}
		if (token.ovk())
		{
			this.Dequeue();
		}
		if (this.inputToken.ovs() != HtmlToken.TagPartMajor.Tag)
		{
			bool isVoid = TemplateParser2.GetInfo(tag).iwc == CharacterTable.cr.Void;
			// 32 is set for Void elements and cleared otherwise; 223 keeps every other bit.
			byte flags = isVoid ? (byte)((byte)this.inputToken.ova() | 32) : (byte)((byte)this.inputToken.ova() & 223);
			this.inputToken.ovb((HtmlToken.hl)flags);
		}
		this.EnqueueFront(7);
	}

	/// <summary>
	/// Opens any content element due, records the leading spaces as a pending space, and queues the
	/// following non-space run through BeginText. The rest of the token is scanned when
	/// ProduceToken handles that kind 9.
	/// </summary>
	private void HandleText(HtmlToken token)
	{
		byte tag = this.cachedTagValid ? this.cachedTag : this.ComputeContentTag();
		int spaceCount = 0;
		PieceTable.Reader reader = this.inputToken.ReaderView();
		// When a content tag is due, leading chars of kinds up to 536870912 are skipped. Text made
		// only of them opens nothing and is dropped; otherwise the content element opens first.
		if (tag != 0)
		{
			while (reader.AdvanceWith(true) && (uint)reader.Chars().CurrentKind() <= 536870912u)
			{
			}
			if (!reader.InRange())
			{
				return;
			}
			this.CloseImplied(TemplateParser2.GetInfo(tag));
			this.OpenWithParents(tag);
		}
		else if (this.context.SpaceMode != CharacterTable.ci.Suppressed)
		{
			while (reader.AdvanceWith(true) && (uint)reader.Chars().CurrentKind() <= 536870912u)
			{
				spaceCount += ((uint)reader.Chars().CurrentKind() == 268435456u) ? 1 : 2;
			}
		}
		// Suppressed scopes pass the token through whole, and modes other than Rendered drop the
		// text without queuing anything.
		if (this.context.SpaceMode == CharacterTable.ci.Suppressed)
		{
			this.Enqueue(7);
			return;
		}
		if (this.context.SpaceMode != CharacterTable.ci.Rendered)
		{
			return;
		}
		if (spaceCount != 0)
		{
			this.MarkSpace(spaceCount == 1);
		}
		this.runStart = reader.ElementIndex();
		this.runOffset = reader.CharPositionValue();
		if (reader.InRange())
		{
			char first = reader.Chars().CurrentChar();
			char last;
			do
			{
				last = reader.Chars().LastChar();
			}
			while (reader.AdvanceWith(true) && (uint)reader.Chars().CurrentKind() > 536870912u);
			this.BeginText(first, last);
		}
		this.runLength = reader.ElementIndex() - this.runStart;
	}

	/// <summary>
	/// Returns to the start state: only base tag 1 on the stack, no saved scopes, an empty queue
	/// from 0, no cached content tag and no current token.
	/// </summary>
	internal void Reset()
	{
		this.elementStackTop = 0;
		this.contextStackTop = 0;
		this.skippedTag = false;
		this.elementStack[this.elementStackTop++] = 1;
		this.context.StackIndex = 0;
		this.context.Mode = CharacterTable.cj.Flow;
		this.context.SpaceMode = CharacterTable.ci.Rendered;
		this.context.AllowedTags = CharacterTable.cn.None;
		this.context.BlockedTags = CharacterTable.cn.Root;
		this.context.ProtectedTags = CharacterTable.cn.None;
		this.context.SpacePending = false;
		this.context.AtLineStart = false;
		this.context.BreakDeferred = false;
		this.context.LastChar = '\0';
		this.queueHead = 0;
		this.queueTail = 0;
		this.queueStart = 0;
		this.cachedTagValid = false;
		this.cachedTag = 0;
		this.currentToken = null;
		if (this.packageWriter != null)
		{
			// A leftover writer buffer is taken back as the source before the writer resets.
			if (this.packageWriter.HasBuffer())
			{
				this.source = (ChunkReader)this.packageWriter.TakeBuffer();
			}
			this.packageWriter.Reset();
		}
	}

	/// <summary>
	/// Loads the content into the reader first, then resets parser state.
	/// </summary>
	internal void BeginDocument(string content, bool complete)
	{
		this.source.oop(content, complete);
		this.Reset();
	}

	/// <summary>
	/// Sets spaceBefore and spaceAfter for the tag about to be queued and resolves any pending
	/// space. Example: a pending space with before Break queues kind 8 ahead of the tag, sets
	/// AtLineStart and clears the pending flag. With before Inline the space stays pending across
	/// the tag.
	/// </summary>
	private void ApplyBoundary(CharacterTable.CharKind before, CharacterTable.CharKind after)
	{
		this.spaceBefore = this.context.SpacePending || before == CharacterTable.CharKind.Block;
		this.context.LastChar = '\0';
		if (this.context.SpacePending)
		{
			if (before == CharacterTable.CharKind.Break)
			{
				this.Enqueue(8);
				this.context.AtLineStart = true;
			}
			this.context.SpacePending = before == CharacterTable.CharKind.Inline;
		}
		this.spaceAfter = this.context.SpacePending || after == CharacterTable.CharKind.Block;
	}

	/// <summary>
	/// Opening reads iwu before the tag and iwv after; closing reads iww and iwx.
	/// </summary>
	private void ApplyOpenSpacing(CharacterTable.CharacterInfo info)
	{
		if (this.context.SpaceMode == CharacterTable.ci.Rendered)
		{
			CharacterTable.cp spacing = this.GetSpacing(info);
			CharacterTable.CharKind before = spacing.iwu();
			CharacterTable.cp spacingAfter = this.GetSpacing(info);
			this.ApplyBoundary(before, spacingAfter.iwv());
		}
	}

	private void ApplyCloseSpacing(CharacterTable.CharacterInfo info)
	{
		if (this.context.SpaceMode == CharacterTable.ci.Rendered)
		{
			CharacterTable.cp spacing = this.GetSpacing(info);
			CharacterTable.CharKind before = spacing.iww();
			CharacterTable.cp spacingAfter = this.GetSpacing(info);
			this.ApplyBoundary(before, spacingAfter.iwx());
		}
	}

	bool CharBufferSink.HasPendingOutput()
	{
		return this.listener != null && this.listener.HasPendingOutput();
	}

	void CharBufferSink.Flush()
	{
		if (this.listener != null)
		{
			this.listener.Flush();
		}
	}

	/// <summary>
	/// Resets the listener before this parser.
	/// </summary>
	void CharBufferSink.Reset()
	{
		if (this.listener != null)
		{
			this.listener.Reset();
		}
		this.Reset();
	}

	/// <summary>
	/// Opens tag after the ancestors it needs, following ivp until a tag whose iwb is None or
	/// already in scope before ivl. Example: X needs Y and Y's container is in scope, so Y is
	/// pushed, then X, and X's index is returned. A chain reaching tag 0 pushes nothing and returns
	/// -1. All pushes are implicit.
	/// </summary>
	private int OpenWithParents(byte tag)
	{
		int count = 0;
		while (tag != 0)
		{
			this.tagChain[count++] = tag;
			CharacterTable.CharacterInfo info = TemplateParser2.GetInfo(tag);
			if (info.iwb == CharacterTable.cn.None || this.FindInScope(info.iwb, info.ivl) >= 0)
			{
				break;
			}
			tag = info.ivp;
		}
		if (tag == 0)
		{
			return -1;
		}
		int result = -1;
		for (int i = count - 1; i >= 0; i--)
		{
			tag = this.tagChain[i];
			result = this.PushElement(tag, false, TemplateParser2.GetInfo(tag));
		}
		return result;
	}

	/// <summary>
	/// Feeds source actions through ProcessAction until a producible item heads the queue, then
	/// emits one token.
	/// </summary>
	internal override ParseAction Read()
	{
		while (this.NeedsMoreInput())
		{
			this.ProcessAction(this.source.__n5feceb66ffc86f38d952786c());
		}
		return this.ProduceToken();
	}

	/// <summary>
	/// Pops index, moving the scope, the spacing and the content cache with it, and queues its
	/// close. It is kind 7 when explicit and kind 4 when synthesized.
	/// </summary>
	private void RemoveElement(int index, bool explicitClose)
	{
		byte tag = this.elementStack[index];
		CharacterTable.CharacterInfo info = TemplateParser2.GetInfo(tag);
		if (info.iwe != CharacterTable.cs.None)
		{
			this.cachedTagValid = false;
		}
		// Closing the element that opened the scope pops its ScopeContext. Close spacing runs
		// inside the scope and again under the restored one.
		if (index == this.context.StackIndex)
		{
			if (this.context.SpaceMode == CharacterTable.ci.Rendered)
			{
				this.ApplyCloseSpacing(info);
			}
			this.context = this.contextStack[--this.contextStackTop];
		}
		this.ApplyCloseSpacing(info);
		// An out-of-order close is wrapped in kinds 5 and 6 that carry the count above it.
		// Example: top 5 and index 2 give 2, and entries 3 and 4 shift down to 2 and 3.
		if (index != this.elementStackTop - 1)
		{
			this.Enqueue(5, this.elementStackTop - index - 1);
		}
		this.Enqueue(explicitClose ? (byte)7 : (byte)4, tag, this.spaceBefore, this.spaceAfter);
		// A passed-through close with ovk() false gets a waiting kind 10, making Read fetch more
		// input first.
		if (explicitClose && !this.inputToken.ovk())
		{
			this.Enqueue(10, tag, this.spaceBefore, this.spaceAfter);
		}
		this.ApplyCloseAfter(info);
		if (index != this.elementStackTop - 1)
		{
			this.Enqueue(6, this.elementStackTop - index - 1);
			Array.Copy(this.elementStack, index + 1, this.elementStack, index, this.elementStackTop - index - 1);
			// Scopes opened above the removed entry shift down with it; the loop stops at i 0 or
			// at the first saved context below index.
			if (this.context.StackIndex > index)
			{
				this.context.StackIndex--;
				for (int i = this.contextStackTop - 1; i > 0 && this.contextStack[i].StackIndex >= index; i--)
				{
					this.contextStack[i].StackIndex--;
				}
			}
		}
		this.elementStackTop--;
	}

	/// <summary>
	/// Readies the stack for tag and returns false to refuse it. Tag 7 needs nothing, and a tag is
	/// refused when an ivv member is in scope. Otherwise implied closes run, a content element
	/// opens when iwg is Always, or Conditional and IsAllowedInContext agrees. A missing iwb
	/// container is supplied by opening ivp with its parents; false if that chain fails.
	/// </summary>
	private bool PrepareStart(byte tag, CharacterTable.CharacterInfo info)
	{
		if (tag == 7)
		{
			return true;
		}
		if (info.ivv != CharacterTable.cn.None && this.FindInScope(info.ivv, info.ivl) >= 0)
		{
			return false;
		}
		this.CloseImplied(info);
		byte contentTag = 0;
		if (info.iwg == CharacterTable.ct.Always || (info.iwg == CharacterTable.ct.Conditional && this.IsAllowedInContext(tag)))
		{
			contentTag = this.cachedTagValid ? this.cachedTag : this.ComputeContentTag();
			if (contentTag != 0)
			{
				this.CloseImplied(TemplateParser2.GetInfo(contentTag));
				if (this.OpenWithParents(contentTag) == -1)
				{
					return false;
				}
			}
		}
		if (contentTag != 0 || info.iwb == CharacterTable.cn.None || this.FindInScope(info.iwb, info.ivl) >= 0)
		{
			return true;
		}
		this.CloseImplied(TemplateParser2.GetInfo(info.ivp));
		return this.OpenWithParents(info.ivp) != -1;
	}

	private void ProcessAction(ParseAction action)
	{
		if (action == ParseAction.EndOfFile)
		{
			// Goes to the front, ahead of anything already queued, and leaves inputToken
			// unchanged.
			this.EnqueueFront(1);
			return;
		}
		this.inputToken = this.source.ActiveReader();
		switch (action)
		{
		case ParseAction.EndOfChunk:
			this.HandleChunkEnd();
			return;
		case ParseAction.Text:
			this.HandleText(this.source.ActiveReader());
			return;
		case ParseAction.Comment:
			this.Enqueue(7);
			return;
		case ParseAction.Tag:
			// Tags with ovq() below 6 take the special path; comments and processing instructions
			// pass through as kind 7.
			if ((byte)this.source.ActiveReader().ovq() < 6)
			{
				this.HandleSpecialTag(this.source.ActiveReader());
				return;
			}
			this.HandleTag(this.source.ActiveReader());
			return;
		case ParseAction.Processing:
			this.Enqueue(7);
			return;
		}
	}

	/// <summary>
	/// Returns true only for an explicit close; false sends the tag to SkipTag. Tag 7 is pushed
	/// instead. Without ivw the exact tag is searched for; otherwise any ivw member is, and a
	/// member other than the tag closes implicitly. ivq stops both searches.
	/// </summary>
	private bool HandleEndTag(byte tag, CharacterTable.CharacterInfo info)
	{
		if (tag == 7)
		{
			this.PushElement(tag, true, info);
			return true;
		}
		bool explicitClose = true;
		bool closed = false;
		int index;
		if (info.ivw == CharacterTable.cn.None)
		{
			index = this.FindElement(tag, info.ivq);
		}
		else
		{
			index = this.FindInScope(info.ivw, info.ivq);
			if (index >= 0 && this.elementStack[index] != tag)
			{
				explicitClose = false;
			}
		}
		if (index < 0)
		{
			// When nothing is found, iwh names a substitute: 0 refuses, 120 opens then closes the
			// tag, and any other tag closes that element implicitly.
			byte substitute = info.iwh;
			if (substitute == 0)
			{
				return false;
			}
			if (substitute == 120)
			{
				if (!this.PrepareStart(tag, info))
				{
					return false;
				}
				// Clears bit 16, the bit SetNamedTag uses for isEnd, so the token is pushed as a
				// start.
				this.inputToken.ovb((HtmlToken.hl)(byte)((byte)this.inputToken.ova() & 239));
				index = this.PushElement(tag, explicitClose, info);
				closed |= explicitClose;
				if (index >= 0 && index < this.elementStackTop)
				{
					this.CloseElement(index, false);
				}
				return closed;
			}
			index = this.FindElement(substitute, TemplateParser2.GetInfo(substitute).ivq);
			if (index < 0)
			{
				return false;
			}
			explicitClose = false;
		}
		// A void element popped by PushElement leaves index equal to top, so nothing remains to
		// close.
		if (index >= this.elementStackTop)
		{
			return closed;
		}
		// The close stays explicit only when ovh() holds for the input token.
		explicitClose &= this.inputToken.ovh();
		closed |= explicitClose;
		this.CloseElement(index, explicitClose);
		return closed;
	}

	/// <summary>
	/// Nothing is queued for a refused tag. When ovk() is false, following tokens with ovi() false
	/// are ignored until one with ovk() true.
	/// </summary>
	private void SkipTag(byte tag, HtmlToken token)
	{
		if (!token.ovk())
		{
			this.skippedTag = true;
		}
	}

	private bool StartElement(byte tag, CharacterTable.CharacterInfo info)
	{
		if (!this.PrepareStart(tag, info))
		{
			return false;
		}
		this.PushElement(tag, true, info);
		return true;
	}

	/// <summary>
	/// Pushes tag, queues its start (kind 7 passes the input through, kind 3 is synthesized) and
	/// may open a scope. Returns the new index even for void elements, which are popped at once.
	/// </summary>
	private int PushElement(byte tag, bool explicitOpen, CharacterTable.CharacterInfo info)
	{
		if (this.insertImplicitElements)
		{
			// While insertImplicitElements holds, pushing 22 first emits 52 opened and closed.
			// Pushing 52, including that nested call, clears the flag, so this runs once.
			if (tag == 22)
			{
				int headIndex = this.PushElement(52, false, CharacterTable.iud[52]);
				this.RemoveElement(headIndex, false);
			}
			else if (tag == 52)
			{
				this.insertImplicitElements = false;
			}
		}
		if (info.iwe != CharacterTable.cs.None)
		{
			this.cachedTagValid = false;
		}
		if (this.elementStackTop == this.elementStack.Length && !this.EnsureElementCapacity())
		{
			throw new CodecException(string.Empty);
		}
		bool isVoid = info.iwc == CharacterTable.cr.Void;
		if (explicitOpen)
		{
			// For a passed-through start, ovs() reporting Tag forces void handling; otherwise bit
			// 32 is set for Void elements and cleared for the rest.
			if (this.inputToken.ovs() == HtmlToken.TagPartMajor.Tag)
			{
				isVoid = true;
			}
			else
			{
				byte flags = isVoid ? (byte)((byte)this.inputToken.ova() | 32) : (byte)((byte)this.inputToken.ova() & 223);
				this.inputToken.ovb((HtmlToken.hl)flags);
			}
		}
		int index = this.elementStackTop++;
		this.elementStack[index] = tag;
		this.ApplyOpenSpacing(info);
		this.Enqueue(explicitOpen ? (byte)7 : (byte)3, tag, this.spaceBefore, this.spaceAfter);
		if (explicitOpen && !this.inputToken.ovk())
		{
			this.Enqueue(10, tag, this.spaceBefore, this.spaceAfter);
		}
		this.ApplyOpenAfter(info);
		// Popped right after queuing, so a void element holds no slot and opens no scope; the
		// returned index equals the new top.
		if (isVoid)
		{
			this.elementStackTop--;
			return index;
		}
		if (info.ivo == CharacterTable.cj.None)
		{
			return index;
		}
		if (this.contextStackTop == this.contextStack.Length)
		{
			this.EnsureContextCapacity();
		}
		// Saves the outer context and starts fresh with this element's mode, spacing mode and tag
		// sets. Outside Rendered both spacing flags are cleared.
		this.contextStack[this.contextStackTop++] = this.context;
		this.context.StackIndex = index;
		this.context.Mode = info.ivo;
		this.context.SpaceMode = info.ivn;
		this.context.AllowedTags = info.ivk;
		this.context.BlockedTags = info.iwa;
		this.context.ProtectedTags = info.ivt;
		this.context.SpacePending = false;
		this.context.AtLineStart = false;
		this.context.BreakDeferred = false;
		this.context.LastChar = '\0';
		if (this.context.SpaceMode != CharacterTable.ci.Rendered)
		{
			this.spaceBefore = false;
			this.spaceAfter = false;
		}
		this.ApplyOpenAfter(info);
		return index;
	}

	/// <summary>
	/// Checks the current mode, then saved modes outward. A Head mode allows only 8, 12, 36, 59, 77
	/// and 94, and a Table mode rejects 77. If the loop ends, only 77 and 12 pass.
	/// </summary>
	private bool IsAllowedInContext(byte tag)
	{
		CharacterTable.cj mode = this.context.Mode;
		int depth = this.contextStackTop;
		while (depth != 0)
		{
			if (mode == CharacterTable.cj.Head)
			{
				return tag == 8 || tag == 12 || tag == 36 || tag == 59 || tag == 77 || tag == 94;
			}
			if (mode == CharacterTable.cj.Table && tag == 77)
			{
				return false;
			}
			mode = this.contextStack[--depth].Mode;
		}
		return tag == 77 || tag == 12;
	}

	/// <summary>
	/// True when the queue is empty or its head is a waiting kind 10 that needs more input.
	/// </summary>
	private bool NeedsMoreInput()
	{
		if (this.queueHead != this.queueTail)
		{
			return this.queue[this.queueHead].Kind == 10;
		}
		return true;
	}

	private byte PeekKind()
	{
		if (this.queueHead == this.queueTail)
		{
			return 0;
		}
		return this.queue[this.queueHead].Kind;
	}

	/// <summary>
	/// Finds the nearest element whose iwe is Sets, returning its iwf, or stops at Clears with 0,
	/// and caches the answer. Pushes and removals of elements whose iwe is not None invalidate it.
	/// </summary>
	private byte ComputeContentTag()
	{
		this.cachedTagValid = true;
		for (int i = this.elementStackTop - 1; i >= 0; i--)
		{
			CharacterTable.CharacterInfo info = TemplateParser2.GetInfo(this.elementStack[i]);
			if (info.iwe == CharacterTable.cs.Clears)
			{
				break;
			}
			if (info.iwe == CharacterTable.cs.Sets)
			{
				this.cachedTag = info.iwf;
				return this.cachedTag;
			}
		}
		this.cachedTag = 0;
		return this.cachedTag;
	}

	/// <summary>
	/// Block cancels a pending space and starts a line, Break only clears AtLineStart, and other
	/// kinds change nothing.
	/// </summary>
	private void ApplyAfter(CharacterTable.CharKind kind)
	{
		if (kind == CharacterTable.CharKind.Block)
		{
			this.context.SpacePending = false;
			this.context.AtLineStart = true;
			return;
		}
		if (kind == CharacterTable.CharKind.Break)
		{
			this.context.AtLineStart = false;
		}
	}

	private void ApplyOpenAfter(CharacterTable.CharacterInfo info)
	{
		if (this.context.SpaceMode == CharacterTable.ci.Rendered)
		{
			CharacterTable.cp spacing = this.GetSpacing(info);
			this.ApplyAfter(spacing.iwv());
		}
	}

	private void ApplyCloseAfter(CharacterTable.CharacterInfo info)
	{
		if (this.context.SpaceMode == CharacterTable.ci.Rendered)
		{
			CharacterTable.cp spacing = this.GetSpacing(info);
			this.ApplyAfter(spacing.iwx());
		}
	}

	public override void SetListener(CharBufferSink sink)
	{
		this.listener = sink;
	}

	/// <summary>
	/// Queues the token as kind 7, with a waiting kind 10 when ovk() is false.
	/// </summary>
	private void QueueTagToken(byte tag, HtmlToken token)
	{
		this.Enqueue(7);
		if (!token.ovk())
		{
			this.Enqueue(10, tag, this.spaceBefore, this.spaceAfter);
		}
	}

	private void DispatchTag(byte tag, HtmlToken token)
	{
		// Allowed when a nonempty BlockedTags lacks tag or a nonempty AllowedTags holds it; the
		// initial context blocks only Root. With ovh() false, tags go to StartElement; otherwise
		// to HandleEndTag unless ProtectedTags holds them.
		bool allowed = (this.context.BlockedTags != CharacterTable.cn.None && !CharacterTable.iue(tag, this.context.BlockedTags))
			|| (this.context.AllowedTags != CharacterTable.cn.None && CharacterTable.iue(tag, this.context.AllowedTags));
		if (allowed)
		{
			if (!token.ovh())
			{
				if (!this.StartElement(tag, TemplateParser2.GetInfo(tag)))
				{
					this.SkipTag(tag, token);
				}
				return;
			}
			if (this.context.ProtectedTags != CharacterTable.cn.None && CharacterTable.iue(tag, this.context.ProtectedTags))
			{
				this.SkipTag(tag, token);
				return;
			}
			if (!this.HandleEndTag(tag, TemplateParser2.GetInfo(tag)))
			{
				this.SkipTag(tag, token);
			}
			return;
		}
		// In Preformatted mode, tag 92 may still close though the scope rejects it.
		if (this.context.Mode == CharacterTable.cj.Preformatted && tag == 92)
		{
			if (!this.HandleEndTag(tag, TemplateParser2.GetInfo(tag)))
			{
				this.SkipTag(tag, token);
			}
			return;
		}
		this.SkipTag(tag, token);
	}

	/// <summary>
	/// Disposes the source reader and drops references to the listener, buffers and tokens.
	/// </summary>
	void IDisposable.Dispose()
	{
		if (this.source != null)
		{
			((IDisposable)this.source).Dispose();
		}
		this.source = null;
		this.listener = null;
		this.contextStack = null;
		this.queue = null;
		this.indexBuffer = null;
		this.tagChain = null;
		this.currentToken = null;
		this.inputToken = null;
		this.tagBuilder = null;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The last Read's token, which is the shared tagBuilder or the input token and is replaced by
	/// later reads; null after end of file.
	/// </summary>
	internal override HtmlToken TagOutput
	{
		get
		{
			return this.currentToken;
		}
	}
}
