/*
 * Turns the states a BufferedReader reports into a stream of markup outputs with a consistent
 * element structure. Each reader state goes through Process, which updates a stack of open element
 * tags and a stack of parse frames and appends entries to a token queue. BuildOutput then takes
 * the head entry and presents it as a Codec: either the reader's own current token or a
 * synthesized one from a shared TokenEmitter. ReadResult drives this by reading until the queue
 * has a ready entry, and Flush returns the last output. When a StreamChannel is given, a second
 * reader can be swapped in and out, with StateSnapshot setting aside and restoring the stack and
 * queue around it.
 */
using System;
using CharKind = Grammar.CharKind;
using CountKind = Grammar.CountKind;
using MarkupNode = Grammar.MarkupNode;
using ModeKind = Grammar.ModeKind;
using TagSet = Grammar.Priority;
using Resolution = Grammar.Resolution;
using NodeShape = Grammar.ShapeKind;
using StateKind = Grammar.StateKind;
using NodeContentKind = Grammar.ValueKind;
using TagFlags = Codec.TagFlags;
using NodeEnumerator = TextNodeReader.NodeEnumerator;

internal partial class Tokenizer : SourceNode, IFlushable, IDisposable
{
	/// <summary>
	/// Kinds of token queue entries; BuildOutput turns each into one output, and PeekKind uses 0
	/// for an empty queue.
	/// </summary>
	private const byte TokenEndOfInput = 1;
	private const byte TokenEndOfStream = 2;
	private const byte TokenStartTag = 3;
	private const byte TokenEndTag = 4;
	private const byte TokenCloseNested = 5;
	private const byte TokenRemoveNested = 6;
	private const byte TokenPassThrough = 7;
	private const byte TokenSpace = 8;
	private const byte TokenText = 9;
	private const byte TokenTagTail = 10;
	private const byte TokenMarkerStart = 11;
	private const byte TokenMarkerEnd = 12;
	private const byte TokenTagTailEnd = 13;

	private BufferedReader reader;
	private readonly StreamChannel channel;
	private readonly StateSnapshot snapshot;
	private bool insertRoot;
	private readonly int maxDepth;
	/// <summary>
	/// Scratch list for OpenImplied: the tag and its chain of default containers, innermost first,
	/// opened in reverse order.
	/// </summary>
	private byte[] pendingParents;
	/// <summary>
	/// Scratch list for CloseAt holding the stack indexes to close together; doubled when full.
	/// </summary>
	private int[] closeIndexes;
	/// <summary>
	/// Open element tags, innermost at stackCount - 1. Slot 0 holds tag 1 from the constructor and
	/// Reset, and CloseAll stops above it.
	/// </summary>
	private byte[] stack;
	private int stackCount;
	/// <summary>
	/// Saved outer frames; frame is the live one. Opening an element whose node has a State pushes
	/// the live frame here, and popping the element at frame.Depth brings it back.
	/// </summary>
	private ParseFrame[] frames;
	private int frameCount;
	private ParseFrame frame;
	/// <summary>
	/// Queue of pending outputs from tokenHead up to tokenTail. Entries below tokenFloor belong to
	/// a queue set aside by StateSnapshot.Capture and are kept until Restore.
	/// </summary>
	private Token[] tokens;
	private int tokenHead;
	private int tokenTail;
	private int tokenFloor;
	/// <summary>
	/// Start node, start offset and node count of the latest text run within current's nodes,
	/// passed to EmitRange.
	/// </summary>
	private int textNode;
	private int textOffset;
	private int textNodeCount;
	private Codec current;
	private Codec output;
	private TokenEmitter emitter;
	private IFlushable listener;
	/// <summary>
	/// Set when the first part of a multi-part tag is skipped, so the following parts are dropped
	/// up to and including the last one.
	/// </summary>
	private bool skipTagRest;
	/// <summary>
	/// Spacing result of the latest ApplySpacing, stored as bits 1 and 2 of each tag entry's Flags.
	/// </summary>
	private bool spaceBefore;
	private bool spaceAfter;
	/// <summary>
	/// Cache for ResolveContainer, cleared whenever an element whose node has a Shape is opened or
	/// popped.
	/// </summary>
	private bool containerResolved;
	private byte containerTag;

	internal Tokenizer(BufferedReader reader, StreamChannel channel, bool insertRoot, int maxDepth)
	{
		this.reader = reader;
		// Registers this instance with the reader, so the reader's flush and reset calls arrive
		// through the IFlushable members below.
		this.reader.AttachListener(this);
		this.channel = channel;
		if (channel != null)
		{
			// Only nesting needs saved state, so the snapshot exists only with a channel; the code
			// that touches snapshot checks channel first.
			snapshot = new StateSnapshot();
		}
		this.insertRoot = insertRoot;
		int capacity = 32;
		this.maxDepth = maxDepth;
		pendingParents = new byte[8];
		closeIndexes = new int[8];
		stack = new byte[capacity];
		frames = new ParseFrame[4];
		stack[stackCount++] = 1;
		frame.State = StateKind.Normal;
		frame.Mode = ModeKind.Flow;
		frame.RawSet = TagSet.Scope;
		// Room for 8 entries; Enqueue doubles it when needed.
		tokens = new Token[capacity / 4];
		emitter = new TokenEmitter();
	}

	internal override Codec Flush()
	{
		return output;
	}

	/// <summary>
	/// One call yields one output even when a state queued several entries; later calls drain the
	/// rest of the queue before reading again.
	/// </summary>
	internal override SyncState ReadResult()
	{
		while (NeedsInput())
		{
			SyncState state = reader.ReadNext();
			// Nothing ready from the reader yet (its source waits for more input): report the same,
			// as the readers without a tokenizer do, instead of asking again at once.
			if (state == SyncState.None)
			{
				return SyncState.None;
			}
			Process(state);
		}
		return BuildOutput();
	}

	public override void SetListener(IFlushable listener)
	{
		this.listener = listener;
	}

	/// <summary>
	/// Replaces or extends the reader's text, then clears all parsing state, including a nested
	/// reader if one is attached.
	/// </summary>
	internal void WriteText(string text, bool append)
	{
		reader.Load(text, append);
		Reset();
	}

	/// <summary>
	/// Keeps the arrays but empties the stack down to the tag-1 sentinel, drops every saved frame
	/// and queued entry, and gets the outer reader back if the channel had swapped one in.
	/// </summary>
	internal void Reset()
	{
		stackCount = 0;
		frameCount = 0;
		skipTagRest = false;
		stack[stackCount++] = 1;
		frame.Depth = 0;
		frame.State = StateKind.Normal;
		frame.Mode = ModeKind.Flow;
		frame.EscapeSet = TagSet.None;
		frame.RawSet = TagSet.Scope;
		frame.IgnoredEndSet = TagSet.None;
		frame.SpacePending = false;
		frame.SpaceWritten = false;
		frame.SpaceDeferred = false;
		frame.LastChar = '\0';
		tokenHead = 0;
		tokenTail = 0;
		tokenFloor = 0;
		containerResolved = false;
		containerTag = 0;
		output = null;
		if (channel != null)
		{
			if (channel.IsAttached())
			{
				reader = (BufferedReader)channel.Detach();
			}
			channel.Reset();
		}
	}

	bool IFlushable.CanReset()
	{
		return listener != null && listener.CanReset();
	}

	void IFlushable.Flush()
	{
		if (listener != null)
		{
			listener.Flush();
		}
	}

	/// <summary>
	/// The listener is reset before this instance clears its own state.
	/// </summary>
	void IFlushable.Reset()
	{
		if (listener != null)
		{
			listener.Reset();
		}
		Reset();
	}

	void IDisposable.Dispose()
	{
		// The reader held now may be a nested one swapped in by the channel.
		if (reader != null)
		{
			((IDisposable)reader).Dispose();
		}
		reader = null;
		listener = null;
		frames = null;
		tokens = null;
		closeIndexes = null;
		pendingParents = null;
		output = null;
		current = null;
		emitter = null;
		GC.SuppressFinalize(this);
	}

	private static MarkupNode GetNode(byte tag)
	{
		return Grammar.Table[tag];
	}

	/// <summary>
	/// Input is needed when the queue is empty or its head is TokenTagTail, which waits for the
	/// rest of a tag that arrives as later reader states.
	/// </summary>
	private bool NeedsInput()
	{
		if (tokenHead != tokenTail)
		{
			return tokens[tokenHead].Kind == TokenTagTail;
		}
		return true;
	}

	private byte PeekKind()
	{
		if (tokenHead == tokenTail)
		{
			return 0;
		}
		return tokens[tokenHead].Kind;
	}

	private void Process(SyncState state)
	{
		// The end-of-input entry goes in at the head of the queue.
		if (state == SyncState.EndOfStream)
		{
			PushFront(TokenEndOfInput);
			return;
		}
		// Pass-through entries output whatever current holds when they are dequeued.
		current = reader.CurrentToken();
		switch (state)
		{
			case SyncState.Control:
				HandleControl();
				return;
			case SyncState.Text:
				HandleText(reader.CurrentToken());
				return;
			case SyncState.Comment:
				Enqueue(TokenPassThrough);
				return;
			case SyncState.Tag:
				// Name indexes below 6 take the leaf path, which marks the tag Empty and skips the
				// grammar checks; the others go through ProcessTag for their first part.
				if ((byte)reader.CurrentToken().GetNameIndex() < 6)
				{
					HandleTagPart(reader.CurrentToken());
				}
				else
				{
					HandleTag(reader.CurrentToken());
				}
				return;
			case SyncState.Directive:
				Enqueue(TokenPassThrough);
				return;
		}
	}

	/// <summary>
	/// Takes the head entry; the text case also takes the entry after it. TokenEndOfStream is not
	/// dequeued, so once it is reached every later call outputs it again until Reset.
	/// </summary>
	private SyncState BuildOutput()
	{
		Token token;
		switch (PeekKind())
		{
			case TokenEndOfInput:
				Dequeue();
				output = null;
				return SyncState.EndOfStream;

			case TokenEndOfStream:
				emitter.ResetEmit();
				output = emitter;
				return output.GetState();

			case TokenStartTag:
			case TokenEndTag:
				token = Dequeue();
				// Flags bits 1 and 2 carry spaceBefore and spaceAfter as they were when the entry
				// was queued.
				emitter.EmitByteFlags(token.Tag, token.Kind == TokenEndTag, (token.Flags & 1) == 1, (token.Flags & 2) == 2, false);
				output = emitter;
				// Opening tag 22 may switch to a nested reader; the check runs after output is
				// set, so this call still returns the start tag.
				if (token.Kind == TokenStartTag && output.GetTagId() == 22 && CanNest())
				{
					BeginNested();
				}
				return output.GetState();

			case TokenCloseNested:
			case TokenRemoveNested:
				token = Dequeue();
				emitter.EmitCount(token.Kind == TokenCloseNested, token.Value);
				output = emitter;
				return output.GetState();

			case TokenPassThrough:
				token = Dequeue();
				// The reader's token is output unchanged, except for the spacing flags added below
				// when it is a tag.
				output = current;
				if (output.GetState() == SyncState.Tag)
				{
					TagFlags flags = output.GetFlags();
					if ((token.Flags & 1) == 1)
					{
						flags |= TagFlags.SpaceBefore;
					}
					if ((token.Flags & 2) == 2)
					{
						flags |= TagFlags.SpaceAfter;
					}
					output.SetFlags(flags);
					// For a tag split into parts, nesting starts only on its last part.
					if (output.GetTagId() == 22 && output.IsLastPart() && CanNest())
					{
						BeginNested();
					}
				}
				return output.GetState();

			case TokenSpace:
				Dequeue();
				emitter.EmitSpace();
				output = emitter;
				return output.GetState();

			case TokenText:
			{
				// A text entry outputs one run, then scans on in the same nodes and queues a space
				// and the next run if there is one. A text state holding several words therefore
				// yields several outputs across calls.
				bool hasMarker = false;
				int markerValue = 0;
				Dequeue();
				// Whatever entry follows the text is taken out now, its Value kept, and queued
				// again as TokenMarkerEnd after the runs queued below, so the rest of this text
				// comes out before it.
				if (tokenHead != tokenTail)
				{
					hasMarker = true;
					markerValue = tokens[tokenHead].Value;
					Dequeue();
				}
				emitter.EmitRange(current, textNode, textOffset, textNodeCount);
				output = emitter;
				NodeEnumerator nodes = current.Nodes;
				if (nodes.HasCurrent)
				{
					int spaces = 0;
					do
					{
						// A newline node counts 1 and any other whitespace 2, so a sum of exactly 1
						// means a single newline. For example, newline plus space gives 3 and
						// is treated as not single.
						spaces += nodes.View.Payload() == FlagMask.NewLine ? 1 : 2;
					}
					while (nodes.MoveNextChecked(true) && (uint)nodes.View.Payload() <= (uint)FlagMask.LastWhitespace);
					if (spaces != 0)
					{
						AddWhitespace(spaces == 1);
					}
					// Start of the next run; if only whitespace remained, the count below comes
					// out 0.
					textNode = nodes.CurrentNode;
					textOffset = nodes.CurrentOffset;
					if (nodes.HasCurrent)
					{
						char first = nodes.View.Current();
						char last;
						do
						{
							last = nodes.View.Last();
						}
						while (nodes.MoveNextChecked(true) && (uint)nodes.View.Payload() > (uint)FlagMask.LastWhitespace);
						AddText(first, last);
					}
					textNodeCount = nodes.CurrentNode - textNode;
				}
				else
				{
					// Nothing follows the run, so the range becomes empty at the enumerator's
					// position.
					textNode = nodes.CurrentNode;
					textOffset = nodes.CurrentOffset;
					textNodeCount = 0;
				}
				if (hasMarker)
				{
					Enqueue(TokenMarkerEnd, markerValue);
				}
				return output.GetState();
			}

			case TokenMarkerStart:
			case TokenMarkerEnd:
				token = Dequeue();
				emitter.EmitFlagged(token.Kind == TokenMarkerStart, token.Value != 0);
				output = emitter;
				return output.GetState();

			case TokenTagTailEnd:
				token = Dequeue();
				emitter.EmitByteFlags(token.Tag, false, (token.Flags & 1) == 1, (token.Flags & 2) == 2, true);
				output = emitter;
				return output.GetState();

			// With an empty queue, the previous output's state is reported again.
			default:
				return output.GetState();
		}
	}

	private bool CanNest()
	{
		// Nesting is possible only when the channel has a host and has not opened a nested reader
		// yet.
		return channel != null && channel.HasHost() && !channel.IsOpen();
	}

	/// <summary>
	/// Sets aside the elements opened inside the innermost element 22 (from index + 1 up), swaps in
	/// the channel's reader and queues a start marker with value 1; with Options 0 it then opens
	/// 110 and 84 implied.
	/// </summary>
	private void BeginNested()
	{
		int index = FindInScope(22, TagSet.Scope);
		reader = (BufferedReader)channel.Attach(true, reader);
		snapshot.Capture(this, index + 1);
		Enqueue(TokenMarkerStart, 1);
		if (channel.Options() == 0)
		{
			OpenImplied(110);
			OpenImplied(84);
		}
	}

	private void HandleControl()
	{
		// A tag still waiting for its tail gets a generated end part instead, placed at the head.
		if (tokenHead != tokenTail && tokens[tokenHead].Kind == TokenTagTail)
		{
			Token token = Dequeue();
			PushFront(TokenTagTailEnd, token.Tag, (token.Flags & 1) != 0, (token.Flags & 2) != 0);
			return;
		}
		if (channel != null && channel.IsAttached())
		{
			// Closing down to the saved length ends every element opened by the nested input.
			// While those end entries are queued the method returns, so the restore below happens
			// only when this runs with an empty queue.
			CloseDownTo(snapshot.SavedLength);
			if (tokenHead != tokenTail)
			{
				return;
			}
			// Restore puts back the set-aside elements and queue; the end marker then goes in
			// front, with value 1 when the channel has more input.
			snapshot.Restore(this);
			PushFront(TokenMarkerEnd, channel.HasMore() ? 1 : 0);
			reader = (BufferedReader)channel.Detach();
			return;
		}
		if (channel != null)
		{
			// When element 22 is not open, it is opened implied after closing what it auto-closes,
			// and nothing else happens for this state.
			int index = FindInScope(22, TagSet.Scope);
			if (index == -1)
			{
				CloseFor(GetNode(22));
				OpenImplied(22);
				return;
			}
			// Everything above element 22 is closed first, and the switch waits until those
			// entries have been output.
			CloseDownTo(index + 1);
			if (tokenHead != tokenTail)
			{
				return;
			}
			if (channel.HasUserName() && !channel.IsDisposing())
			{
				reader = (BufferedReader)channel.Attach(false, reader);
				// Capturing at stackCount sets no stack entries aside, only the queue, text and
				// spacing state; the start marker carries 0 here, against 1 from BeginNested.
				snapshot.Capture(this, stackCount);
				Enqueue(TokenMarkerStart, 0);
				if (channel.Options() == 0)
				{
					OpenImplied(110);
					OpenImplied(84);
				}
				return;
			}
		}
		// With nothing else to do, every element above the sentinel is closed and the
		// end-of-stream entry is queued after their end tags.
		CloseAll();
		Enqueue(TokenEndOfStream);
	}

	private void HandleText(Codec token)
	{
		// When a container applies, it is opened implied before text that holds anything but
		// whitespace; whitespace-only text is dropped, and leading whitespace is not counted. Raw
		// frames pass the whole token through, other non-Flow frames drop it, and Flow frames
		// queue a pending space and the first run.
		byte container = containerResolved ? containerTag : ResolveContainer();
		int spaces = 0;
		NodeEnumerator nodes = current.Nodes;
		if (container != 0)
		{
			while (nodes.MoveNextChecked(true) && (uint)nodes.View.Payload() <= (uint)FlagMask.LastWhitespace)
			{
			}
			if (!nodes.HasCurrent)
			{
				return;
			}
			CloseFor(GetNode(container));
			OpenImplied(container);
		}
		else if (frame.Mode != ModeKind.Raw)
		{
			while (nodes.MoveNextChecked(true) && (uint)nodes.View.Payload() <= (uint)FlagMask.LastWhitespace)
			{
				spaces += nodes.View.Payload() == FlagMask.NewLine ? 1 : 2;
			}
		}
		if (frame.Mode == ModeKind.Raw)
		{
			Enqueue(TokenPassThrough);
			return;
		}
		if (frame.Mode != ModeKind.Flow)
		{
			return;
		}
		if (spaces != 0)
		{
			AddWhitespace(spaces == 1);
		}
		textNode = nodes.CurrentNode;
		textOffset = nodes.CurrentOffset;
		if (nodes.HasCurrent)
		{
			char first = nodes.View.Current();
			char last;
			do
			{
				last = nodes.View.Last();
			}
			while (nodes.MoveNextChecked(true) && (uint)nodes.View.Payload() > (uint)FlagMask.LastWhitespace);
			AddText(first, last);
		}
		textNodeCount = nodes.CurrentNode - textNode;
	}

	/// <summary>
	/// Leaf tags are output as they come and marked Empty, so they never go on the stack.
	/// </summary>
	private void HandleTagPart(Codec token)
	{
		token.SetFlags(token.GetFlags() | TagFlags.Empty);
		byte tag = NameTable.Entries[(byte)token.GetNameIndex()].TagId;
		if (token.IsFirstPart())
		{
			QueueLeafTag(tag, token);
			return;
		}
		if (skipTagRest)
		{
			if (token.IsLastPart())
			{
				skipTagRest = false;
			}
			return;
		}
		// The TokenTagTail queued with the first part sits at the head while parts keep coming,
		// and each part's pass-through is pushed in front of it. On the last part the tail is
		// dequeued first.
		if (token.IsLastPart())
		{
			Dequeue();
		}
		PushFront(TokenPassThrough);
	}

	private void HandleTag(Codec token)
	{
		byte tag = NameTable.Entries[(byte)token.GetNameIndex()].TagId;
		if (token.IsFirstPart())
		{
			ProcessTag(tag, token);
			return;
		}
		if (skipTagRest)
		{
			if (token.IsLastPart())
			{
				skipTagRest = false;
			}
			return;
		}
		if (token.IsLastPart())
		{
			Dequeue();
		}
		// Later parts take their Empty flag from the grammar, except part kind 7, which keeps the
		// flag it has.
		if (current.GetPartKind() != 7)
		{
			bool empty = GetNode(tag).ContentKind == NodeContentKind.Empty;
			current.SetFlags(empty ? current.GetFlags() | TagFlags.Empty : current.GetFlags() & ~TagFlags.Empty);
		}
		PushFront(TokenPassThrough);
	}

	private void QueueLeafTag(byte tag, Codec token)
	{
		Enqueue(TokenPassThrough);
		if (!token.IsLastPart())
		{
			Enqueue(TokenTagTail, tag, spaceBefore, spaceAfter);
		}
	}

	/// <summary>
	/// Skipping queues nothing; for a multi-part tag it only makes the later parts be dropped.
	/// </summary>
	private void SkipTag(byte tag, Codec token)
	{
		if (!token.IsLastPart())
		{
			skipTagRest = true;
		}
	}

	private void ProcessTag(byte tag, Codec token)
	{
		// A tag is handled when the frame has a RawSet that lacks it or an EscapeSet that holds
		// it. Otherwise only tag 92 in a Foreign frame is closed, and every other tag is skipped.
		// Start tags try to open and end tags try to close; any failure skips the tag.
		if ((frame.RawSet != TagSet.None && !Grammar.IsInSet(tag, frame.RawSet))
			|| (frame.EscapeSet != TagSet.None && Grammar.IsInSet(tag, frame.EscapeSet)))
		{
			if (!token.IsClosing())
			{
				if (!TryOpen(tag, GetNode(tag)))
				{
					SkipTag(tag, token);
				}
				return;
			}
			// End tags listed in the frame's IgnoredEndSet are dropped without closing anything.
			if (frame.IgnoredEndSet != TagSet.None && Grammar.IsInSet(tag, frame.IgnoredEndSet))
			{
				SkipTag(tag, token);
				return;
			}
			if (!CloseTag(tag, GetNode(tag)))
			{
				SkipTag(tag, token);
			}
			return;
		}
		if (frame.State == StateKind.Foreign && tag == 92)
		{
			if (!CloseTag(tag, GetNode(tag)))
			{
				SkipTag(tag, token);
			}
			return;
		}
		SkipTag(tag, token);
	}

	private bool TryOpen(byte tag, MarkupNode node)
	{
		if (!PrepareOpen(tag, node))
		{
			return false;
		}
		Open(tag, true, node);
		return true;
	}

	/// <summary>
	/// Closes and opens elements as the grammar node asks, to make room for tag, and returns false
	/// when the tag must not open here; Open then pushes it.
	/// </summary>
	private bool PrepareOpen(byte tag, MarkupNode node)
	{
		// Tag 7 bypasses all grammar checks.
		if (tag == 7)
		{
			return true;
		}
		// An excluding container open in scope forbids the tag outright.
		if (node.ExcludingContainer != TagSet.None && FindInScope(node.ExcludingContainer, node.ScopeBoundary) >= 0)
		{
			return false;
		}
		CloseFor(node);
		byte container = 0;
		if (node.ContainerRule == CountKind.Always || (node.ContainerRule == CountKind.Conditional && IsAllowedInContext(tag)))
		{
			container = containerResolved ? containerTag : ResolveContainer();
			if (container != 0)
			{
				CloseFor(GetNode(container));
				if (OpenImplied(container) == -1)
				{
					return false;
				}
			}
		}
		// Once a container has been opened, the required-container check is skipped.
		if (container != 0)
		{
			return true;
		}
		if (node.RequiredContainer != TagSet.None && FindInScope(node.RequiredContainer, node.ScopeBoundary) < 0)
		{
			CloseFor(GetNode(node.DefaultContainer));
			if (OpenImplied(node.DefaultContainer) == -1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Walks outward from the current frame: a Literal frame rejects tag 77, a Restricted frame
	/// answers from its own list, and otherwise only tags 77 and 12 are allowed. The walk checks
	/// the current frame, then frames[frameCount - 1] down to frames[1]; with frameCount 0 it goes
	/// straight to the fallback.
	/// </summary>
	private bool IsAllowedInContext(byte tag)
	{
		StateKind state = frame.State;
		int index = frameCount;
		while (index != 0)
		{
			switch (state)
			{
				case StateKind.Literal:
					if (tag == 77)
					{
						return false;
					}
					break;
				case StateKind.Restricted:
					return tag == 8 || tag == 12 || tag == 36 || tag == 59 || tag == 77 || tag == 94;
			}
			state = frames[--index].State;
		}
		return tag == 77 || tag == 12;
	}

	/// <summary>
	/// Returns true when the source tag was output: as the element's end, or, for CloseTarget 120,
	/// as its start. Otherwise the end is generated.
	/// </summary>
	private bool CloseTag(byte tag, MarkupNode node)
	{
		int index = -1;
		// Tag 7 is opened even when it comes as an end tag.
		if (tag == 7)
		{
			Open(tag, true, node);
			return true;
		}
		bool explicitEnd = true;
		bool result = false;
		if (node.CloseSet != TagSet.None)
		{
			index = FindInScope(node.CloseSet, node.CloseBoundary);
			// A different member of the close set closes instead, so the source end tag is not
			// output as its end.
			if (index >= 0 && stack[index] != tag)
			{
				explicitEnd = false;
			}
		}
		else
		{
			index = FindInScope(tag, node.CloseBoundary);
		}
		if (index < 0)
		{
			byte target = node.CloseTarget;
			if (target == 0)
			{
				return false;
			}
			// With CloseTarget 120, the element is opened from the source tag with its EndTag flag
			// cleared and then closed at once with a generated end. If the node is empty, Open has
			// already popped it, so index equals stackCount and the close below is skipped.
			if (target == 120)
			{
				if (!PrepareOpen(tag, node))
				{
					return false;
				}
				current.SetFlags(current.GetFlags() & ~TagFlags.EndTag);
				index = Open(tag, explicitEnd, node);
				result |= explicitEnd;
				explicitEnd = false;
			}
			else
			{
				// Otherwise the end closes the innermost CloseTarget element, with a generated
				// end.
				index = FindInScope(target, GetNode(target).CloseBoundary);
				if (index < 0)
				{
					return false;
				}
				explicitEnd = false;
			}
		}
		if (index >= 0 && index < stackCount)
		{
			// Only a closing source tag counts as explicit.
			explicitEnd &= current.IsClosing();
			result |= explicitEnd;
			CloseAt(index, explicitEnd);
		}
		return result;
	}

	/// <summary>
	/// Example: tag A needs a container that is not in scope and names B as its default, and B's
	/// own required container is in scope. pendingParents becomes A, B, and B opens before A; the
	/// returned index is A's. A chain that reaches tag 0 returns -1 and opens nothing.
	/// </summary>
	private int OpenImplied(byte tag)
	{
		int count = 0;
		while (tag != 0)
		{
			pendingParents[count++] = tag;
			MarkupNode node = GetNode(tag);
			if (node.RequiredContainer == TagSet.None || FindInScope(node.RequiredContainer, node.ScopeBoundary) >= 0)
			{
				break;
			}
			tag = node.DefaultContainer;
		}
		if (tag == 0)
		{
			return -1;
		}
		int result = -1;
		for (int i = count - 1; i >= 0; i--)
		{
			tag = pendingParents[i];
			result = Open(tag, false, GetNode(tag));
		}
		return result;
	}

	/// <summary>
	/// Pushes tag, queues its start (the source tag when fromSource, otherwise a generated one) and
	/// returns its stack index. An empty element is popped again before returning, so its index
	/// then equals stackCount and it never gets an end entry.
	/// </summary>
	private int Open(byte tag, bool fromSource, MarkupNode node)
	{
		int index;
		if (insertRoot)
		{
			// With insertRoot set, the first element 22 is preceded by a generated start and end
			// of 52. The nested Open clears insertRoot, so this happens at most once.
			if (tag == 22)
			{
				index = Open(52, false, Grammar.Table[52]);
				PopAt(index, false);
			}
			else if (tag == 52)
			{
				insertRoot = false;
			}
		}
		if (node.Shape != NodeShape.None)
		{
			containerResolved = false;
		}
		// Growth stops at maxDepth, and going past it throws.
		if (stackCount == stack.Length && !TryGrowStack())
		{
			throw new DecodingException("");
		}
		bool empty = node.ContentKind == NodeContentKind.Empty;
		if (fromSource)
		{
			// Part kind 7 makes the element empty whatever the grammar says; otherwise the source
			// token's Empty flag is set to match the grammar.
			if (current.GetPartKind() == 7)
			{
				empty = true;
			}
			else
			{
				current.SetFlags(empty ? current.GetFlags() | TagFlags.Empty : current.GetFlags() & ~TagFlags.Empty);
			}
		}
		index = stackCount++;
		stack[index] = tag;
		ApplyOpenSpacing(node);
		Enqueue(fromSource ? TokenPassThrough : TokenStartTag, tag, spaceBefore, spaceAfter);
		if (fromSource && !current.IsLastPart())
		{
			Enqueue(TokenTagTail, tag, spaceBefore, spaceAfter);
		}
		// This boundary is applied in the outer frame; if a frame is pushed below, it is applied
		// again inside the new one.
		ApplyOpenBoundary(node);
		if (empty)
		{
			stackCount--;
			return index;
		}
		// Elements without a State share the enclosing frame.
		if (node.State == StateKind.None)
		{
			return index;
		}
		EnsureFrameCapacity();
		frames[frameCount++] = frame;
		frame.Depth = index;
		frame.State = node.State;
		frame.Mode = node.Mode;
		frame.EscapeSet = node.EscapeSet;
		frame.RawSet = node.RawSet;
		frame.IgnoredEndSet = node.IgnoredEndSet;
		frame.SpacePending = false;
		frame.SpaceWritten = false;
		frame.SpaceDeferred = false;
		frame.LastChar = '\0';
		// Spacing is only tracked in Flow mode, so the flags are cleared when the new frame is in
		// another mode.
		if (frame.Mode != ModeKind.Flow)
		{
			spaceBefore = false;
			spaceAfter = false;
		}
		ApplyOpenBoundary(node);
		return index;
	}

	/// <summary>
	/// Closes, innermost first, every element in the node's AutoCloseSet that is open above the
	/// first ScopeBoundary element.
	/// </summary>
	private void CloseFor(MarkupNode node)
	{
		TagSet set = node.AutoCloseSet;
		if (set != TagSet.None)
		{
			int index;
			while ((index = FindInScope(set, node.ScopeBoundary)) >= 0)
			{
				CloseAt(index, false);
			}
		}
	}

	private void CloseAll()
	{
		for (int i = stackCount - 1; i > 0; i--)
		{
			CloseAt(i, false);
		}
	}

	private void CloseDownTo(int index)
	{
		// The element at index is closed too.
		for (int i = stackCount - 1; i >= index; i--)
		{
			CloseAt(i, false);
		}
	}

	/// <summary>
	/// Closing an element below the top also closes elements above it. Below a formatting element,
	/// every formatting element above it goes, and so does any element whose CloseBoundary holds an
	/// element already listed. These are popped from the highest index down before the element
	/// itself. That keeps the lower stored indexes valid, because PopAt only shifts entries above
	/// the one it removes.
	/// </summary>
	private void CloseAt(int index, bool explicitEnd)
	{
		if (index != stackCount - 1)
		{
			bool formatting = false;
			int count = 0;
			closeIndexes[count++] = index;
			if (GetNode(stack[index]).ContentKind == NodeContentKind.Formatting)
			{
				formatting = true;
			}
			for (int i = index + 1; i < stackCount; i++)
			{
				MarkupNode node = GetNode(stack[i]);
				if (count == closeIndexes.Length)
				{
					// Grown before any push; each iteration pushes at most one index, so this is
					// room enough.
					int[] grown = new int[closeIndexes.Length * 2];
					Array.Copy(closeIndexes, 0, grown, 0, count);
					closeIndexes = grown;
				}
				if (formatting && node.ContentKind == NodeContentKind.Formatting)
				{
					closeIndexes[count++] = i;
					continue;
				}
				for (int j = 0; j < count; j++)
				{
					if (Grammar.IsInSet(stack[closeIndexes[j]], node.CloseBoundary))
					{
						// Once is enough: listed on each match, an element whose boundary holds two
						// of the closing elements would be popped twice.
						closeIndexes[count++] = i;
						formatting = formatting || node.ContentKind == NodeContentKind.Formatting;
						break;
					}
				}
			}
			for (int k = count - 1; k > 0; k--)
			{
				PopAt(closeIndexes[k], false);
			}
		}
		PopAt(index, explicitEnd);
	}

	/// <summary>
	/// Pops the element at index and queues its end. Below the top, the end is wrapped in
	/// TokenCloseNested and TokenRemoveNested, which carry the number of elements above it. For
	/// example, with stackCount 5 and index 2 both carry 2, and the two elements above move down
	/// one slot.
	/// </summary>
	private void PopAt(int index, bool explicitEnd)
	{
		byte tag = stack[index];
		MarkupNode node = GetNode(tag);
		if (node.Shape != NodeShape.None)
		{
			containerResolved = false;
		}
		// An element that owns the live frame gets close spacing inside that frame; the outer
		// frame then returns and spacing is applied again there.
		if (index == frame.Depth)
		{
			ApplyCloseSpacing(node);
			frame = frames[--frameCount];
		}
		ApplyCloseSpacing(node);
		if (index != stackCount - 1)
		{
			Enqueue(TokenCloseNested, stackCount - index - 1);
		}
		Enqueue(explicitEnd ? TokenPassThrough : TokenEndTag, tag, spaceBefore, spaceAfter);
		if (explicitEnd && !current.IsLastPart())
		{
			Enqueue(TokenTagTail, tag, spaceBefore, spaceAfter);
		}
		ApplyCloseBoundary(node);
		if (index != stackCount - 1)
		{
			Enqueue(TokenRemoveNested, stackCount - index - 1);
			Array.Copy(stack, index + 1, stack, index, stackCount - index - 1);
			// Frames opened above the removed slot move down one so they still point at their
			// elements. The scan over saved frames stops at the first one below index and does not
			// reach frames[0].
			if (frame.Depth > index)
			{
				frame.Depth--;
				for (int i = frameCount - 1; i > 0 && frames[i].Depth >= index; i--)
				{
					frames[i].Depth--;
				}
			}
		}
		stackCount--;
	}

	/// <summary>
	/// Searches from the top for the innermost element in set. It returns -1 if an element in
	/// boundary comes first or nothing matches, and an element in both counts as a match.
	/// </summary>
	private int FindInScope(TagSet set, TagSet boundary)
	{
		int i;
		for (i = stackCount - 1; i >= 0; i--)
		{
			if (Grammar.IsInSet(stack[i], set))
			{
				return i;
			}
			if (Grammar.IsInSet(stack[i], boundary))
			{
				return -1;
			}
		}
		return i;
	}

	private int FindInScope(byte tag, TagSet boundary)
	{
		int i;
		for (i = stackCount - 1; i >= 0; i--)
		{
			if (stack[i] == tag)
			{
				return i;
			}
			if (Grammar.IsInSet(stack[i], boundary))
			{
				return -1;
			}
		}
		return i;
	}

	/// <summary>
	/// The innermost Barrier or Container element decides: a Barrier gives 0, a Container gives its
	/// ContainerTag, and neither gives 0.
	/// </summary>
	private byte ResolveContainer()
	{
		containerResolved = true;
		for (int i = stackCount - 1; i >= 0; i--)
		{
			MarkupNode node = GetNode(stack[i]);
			if (node.Shape == NodeShape.Barrier)
			{
				containerTag = 0;
				return containerTag;
			}
			if (node.Shape == NodeShape.Container)
			{
				containerTag = node.ContainerTag;
				return containerTag;
			}
		}
		containerTag = 0;
		return containerTag;
	}

	/// <summary>
	/// Doubles the stack while maxDepth / 2 is larger than the current length, then jumps to
	/// maxDepth. With maxDepth 100, 32 becomes 64, 64 becomes 100, and at 100 it returns false.
	/// </summary>
	private bool TryGrowStack()
	{
		if (stackCount == stack.Length)
		{
			if (stack.Length >= maxDepth)
			{
				return false;
			}
			int size = maxDepth / 2 > stack.Length ? stack.Length * 2 : maxDepth;
			byte[] grown = new byte[size];
			Array.Copy(stack, 0, grown, 0, stackCount);
			stack = grown;
		}
		return true;
	}

	private void EnsureFrameCapacity()
	{
		if (frameCount + 1 > frames.Length)
		{
			ParseFrame[] grown = new ParseFrame[frames.Length * 2];
			Array.Copy(frames, 0, grown, 0, frameCount);
			frames = grown;
		}
	}

	/// <summary>
	/// Once the queue empties, head and tail go back to tokenFloor so the space is reused.
	/// </summary>
	private Token Dequeue()
	{
		int index = tokenHead;
		tokenHead++;
		if (tokenHead == tokenTail)
		{
			tokenHead = tokenFloor;
			tokenTail = tokenFloor;
		}
		return tokens[index];
	}

	private void PushFront(byte kind)
	{
		PushFront(kind, 0);
	}

	/// <summary>
	/// Writes into the slot just below the head, which the last Dequeue freed. When the head is at
	/// tokenFloor, the entry is written at the floor slot and the tail moves up by one instead.
	/// </summary>
	private void PushFront(byte kind, int value)
	{
		if (tokenHead != tokenFloor)
		{
			tokenHead--;
		}
		else
		{
			tokenTail++;
		}
		tokens[tokenHead].Kind = kind;
		tokens[tokenHead].Tag = 0;
		tokens[tokenHead].Flags = 0;
		tokens[tokenHead].Value = value;
	}

	private void Enqueue(byte kind)
	{
		if (tokenTail == tokens.Length)
		{
			GrowTokens();
		}
		tokens[tokenTail].Kind = kind;
		tokens[tokenTail].Tag = 0;
		tokens[tokenTail].Flags = 0;
		tokens[tokenTail].Value = 0;
		tokenTail++;
	}

	private void Enqueue(byte kind, int value)
	{
		if (tokenTail == tokens.Length)
		{
			GrowTokens();
		}
		tokens[tokenTail].Kind = kind;
		tokens[tokenTail].Tag = 0;
		tokens[tokenTail].Flags = 0;
		tokens[tokenTail].Value = value;
		tokenTail++;
	}

	private void Enqueue(byte kind, byte tag, bool before, bool after)
	{
		if (tokenTail == tokens.Length)
		{
			GrowTokens();
		}
		tokens[tokenTail].Kind = kind;
		tokens[tokenTail].Tag = tag;
		tokens[tokenTail].Flags = (byte)((before ? 1 : 0) | (after ? 2 : 0));
		tokens[tokenTail].Value = 0;
		tokenTail++;
	}

	/// <summary>
	/// Only the live entries and those below tokenFloor are copied, at the same positions, so head,
	/// tail and floor stay valid.
	/// </summary>
	private void GrowTokens()
	{
		Token[] grown = new Token[tokens.Length * 2];
		Array.Copy(tokens, tokenHead, grown, tokenHead, tokenTail - tokenHead);
		if (tokenFloor != 0)
		{
			Array.Copy(tokens, 0, grown, 0, tokenFloor);
		}
		tokens = grown;
	}

	/// <summary>
	/// A pending space is queued before the run, except that it is dropped when a single newline
	/// was deferred after text and CharClassifier.IsSurrogatePairSeparator holds for the last and
	/// first characters.
	/// </summary>
	private void AddText(char first, char last)
	{
		if (frame.SpacePending)
		{
			frame.SpacePending = false;
			if (frame.LastChar == '\0' || !frame.SpaceDeferred || !CharClassifier.IsSurrogatePairSeparator(frame.LastChar, first))
			{
				Enqueue(TokenSpace);
			}
		}
		Enqueue(TokenText);
		frame.SpaceWritten = false;
		frame.LastChar = last;
		frame.SpaceDeferred = false;
	}

	private void AddWhitespace(bool single)
	{
		// SpaceWritten, set when a space was just written or after a Block boundary, keeps the
		// whitespace right after it from making another space pending.
		if (!frame.SpaceWritten)
		{
			frame.SpacePending = true;
		}
		// A single newline after text is deferred once so AddText can decide whether to keep it; any
		// more whitespace clears LastChar and forces the space.
		if (frame.LastChar != '\0')
		{
			if (single && !frame.SpaceDeferred)
			{
				frame.SpaceDeferred = true;
				return;
			}
			frame.LastChar = '\0';
		}
	}

	private Resolution GetResolution(MarkupNode node)
	{
		// Foreign frames use Default for every node except id 80, and Preformatted frames use
		// Preformatted.
		if (frame.State == StateKind.Foreign && node.Id != 80)
		{
			return Resolution.Default;
		}
		if (frame.State == StateKind.Preformatted)
		{
			return Resolution.Preformatted;
		}
		return node.Resolution;
	}

	private void ApplySpacing(CharKind before, CharKind after)
	{
		// Space spacing writes the pending space now; Inline keeps it pending across the tag;
		// other kinds discard it.
		spaceBefore = frame.SpacePending || before == CharKind.Block;
		frame.LastChar = '\0';
		if (frame.SpacePending)
		{
			if (before == CharKind.Space)
			{
				Enqueue(TokenSpace);
				frame.SpaceWritten = true;
			}
			frame.SpacePending = before == CharKind.Inline;
		}
		spaceAfter = frame.SpacePending || after == CharKind.Block;
	}

	private void ApplyBoundary(CharKind kind)
	{
		// After a tag, Block clears any pending space and marks one as written, so the whitespace
		// that follows makes no space; Space allows a new one.
		if (kind == CharKind.Block)
		{
			frame.SpacePending = false;
			frame.SpaceWritten = true;
			return;
		}
		if (kind == CharKind.Space)
		{
			frame.SpaceWritten = false;
		}
	}

	private void ApplyOpenSpacing(MarkupNode node)
	{
		if (frame.Mode == ModeKind.Flow)
		{
			ApplySpacing(GetResolution(node).OpenBefore(), GetResolution(node).OpenAfter());
		}
	}

	private void ApplyCloseSpacing(MarkupNode node)
	{
		if (frame.Mode == ModeKind.Flow)
		{
			ApplySpacing(GetResolution(node).CloseBefore(), GetResolution(node).CloseAfter());
		}
	}

	private void ApplyOpenBoundary(MarkupNode node)
	{
		if (frame.Mode == ModeKind.Flow)
		{
			ApplyBoundary(GetResolution(node).OpenAfter());
		}
	}

	private void ApplyCloseBoundary(MarkupNode node)
	{
		if (frame.Mode == ModeKind.Flow)
		{
			ApplyBoundary(GetResolution(node).CloseAfter());
		}
	}

	/// <summary>
	/// Holds what is set aside while a nested reader is attached: the stack entries above the
	/// capture index, the queue positions, current and its text run, two spacing flags and the
	/// container cache.
	/// </summary>
	private class StateSnapshot
	{
		private readonly byte[] savedStack;
		private int savedStackCount;
		private int savedLength;
		private int savedHead;
		private int savedTail;
		private Codec savedCurrent;
		private int savedNode;
		private int savedOffset;
		private int savedNodeCount;
		private bool savedSpacePending;
		private bool savedSpaceWritten;
		private bool savedContainerResolved;
		private byte savedContainerTag;

		public StateSnapshot()
		{
			savedStack = new byte[5];
		}

		/// <summary>
		/// Stack count right after Capture; HandleControl closes down to it before restoring.
		/// </summary>
		internal int SavedLength
		{
			get { return savedLength; }
		}

		internal void Restore(Tokenizer tokenizer)
		{
			// The set-aside elements go back on top of whatever the stack holds now.
			if (savedStackCount != 0)
			{
				Array.Copy(savedStack, 0, tokenizer.stack, tokenizer.stackCount, savedStackCount);
				tokenizer.stackCount += savedStackCount;
			}
			// Setting tokenFloor back to 0 makes the outer queue area live again.
			tokenizer.tokenFloor = 0;
			tokenizer.tokenHead = savedHead;
			tokenizer.tokenTail = savedTail;
			tokenizer.current = savedCurrent;
			tokenizer.textNode = savedNode;
			tokenizer.textOffset = savedOffset;
			tokenizer.textNodeCount = savedNodeCount;
			tokenizer.frame.SpacePending = savedSpacePending;
			tokenizer.frame.SpaceWritten = savedSpaceWritten;
			tokenizer.containerResolved = savedContainerResolved;
			tokenizer.containerTag = savedContainerTag;
		}

		internal void Capture(Tokenizer tokenizer, int index)
		{
			if (index != tokenizer.stackCount)
			{
				Array.Copy(tokenizer.stack, index, savedStack, 0, tokenizer.stackCount - index);
				savedStackCount = tokenizer.stackCount - index;
				tokenizer.stackCount = index;
			}
			else
			{
				savedStackCount = 0;
			}
			savedLength = tokenizer.stackCount;
			savedHead = tokenizer.tokenHead;
			savedTail = tokenizer.tokenTail;
			savedCurrent = tokenizer.current;
			savedNode = tokenizer.textNode;
			savedOffset = tokenizer.textOffset;
			savedNodeCount = tokenizer.textNodeCount;
			savedSpacePending = tokenizer.frame.SpacePending;
			savedSpaceWritten = tokenizer.frame.SpaceWritten;
			savedContainerResolved = tokenizer.containerResolved;
			savedContainerTag = tokenizer.containerTag;
			// The floor moves to the old tail, so the outer entries from savedHead to savedTail
			// sit below it untouched while the nested input queues into an empty queue above.
			tokenizer.tokenFloor = tokenizer.tokenTail;
			tokenizer.tokenTail = tokenizer.tokenFloor;
			tokenizer.tokenHead = tokenizer.tokenFloor;
		}
	}

	/// <summary>
	/// One Codec reused for every generated output; each Emit call overwrites its fields, so an
	/// earlier output from it changes with the next call.
	/// </summary>
	private class TokenEmitter : Codec
	{
		private readonly char[] spaceChars;
		private readonly TextNode[] spaceNodes;

		public TokenEmitter()
		{
			spaceChars = new char[1];
			spaceNodes = new TextNode[1];
		}

		/// <summary>
		/// End-of-file output with an empty range.
		/// </summary>
		internal void ResetEmit()
		{
			Context = Priority2.EndOfFile;
			Level = 0;
			Chars = spaceChars;
			NodeArray = spaceNodes;
			Range.Clear();
			Position.ResetToRange(Range);
		}

		internal void EmitFlagged(bool start, bool flag)
		{
			Context = start ? Priority2.MarkerStart : Priority2.MarkerEnd;
			Level = flag ? 1 : 0;
			Chars = spaceChars;
			NodeArray = spaceNodes;
			Range.Clear();
			Position.ResetToRange(Range);
		}

		internal void EmitCount(bool close, int count)
		{
			Context = close ? Priority2.CloseNested : Priority2.RemoveNested;
			Level = count;
			Chars = spaceChars;
			NodeArray = spaceNodes;
			Range.Clear();
			Position.ResetToRange(Range);
		}

		/// <summary>
		/// A one-character buffer holding a single space, with one node and a range of length 1.
		/// </summary>
		internal void EmitSpace()
		{
			Context = Priority2.Text;
			Level = 1;
			Chars = spaceChars;
			NodeArray = spaceNodes;
			Chars[0] = ' ';
			NodeArray[0].Initialize(ProtectionMask.Normal, FlagMask.Space, 0x1000000u, 1, 0);
			Range.Clear();
			Range.End = 1;
			Position.ResetToRange(Range);
		}

		/// <summary>
		/// tailEnd gives the End and Empty part, used for a tag whose tail was cut; otherwise the
		/// output is a complete tag.
		/// </summary>
		internal void EmitByteFlags(byte tag, bool endTag, bool before, bool after, bool tailEnd)
		{
			Context = Priority2.Tag;
			Level = 1;
			Chars = spaceChars;
			NodeArray = spaceNodes;
			Range.Clear();
			Position.ResetToRange(Range);
			tagIndex = tag;
			originalTagIndex = tag;
			tagNameId = Grammar.Table[tag].NameId;
			if (tailEnd)
			{
				tagPartMajor = TagPartMajor.End;
				tagPartMinor = TagPartMinor.Empty;
			}
			else
			{
				tagPartMajor = TagPartMajor.Complete;
				tagPartMinor = TagPartMinor.CompleteName;
			}
			TagFlags flags = 0;
			if (endTag)
			{
				flags |= TagFlags.EndTag;
			}
			if (before)
			{
				flags |= TagFlags.SpaceBefore;
			}
			if (after)
			{
				flags |= TagFlags.SpaceAfter;
			}
			tagFlags = flags;
		}

		/// <summary>
		/// Points straight at the source's own character and node arrays; count is a number of
		/// nodes, starting at node and offset.
		/// </summary>
		internal void EmitRange(TextNodeReader source, int node, int offset, int count)
		{
			Context = Priority2.Text;
			Level = 0;
			Chars = source.Chars;
			NodeArray = source.NodeArray;
			Range.SetRange(node, offset);
			Range.End = Range.Start + count;
			Position.ResetToRange(Range);
		}
	}
}
