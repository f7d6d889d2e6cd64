using TagSet = Grammar.Priority;
using StateKind = Grammar.StateKind;
using ModeKind = Grammar.ModeKind;

/// <summary>
/// The Tokenizer's two records, from its own reads and writes: a queued output token (kind, tag id, space flags bit 1
/// before / bit 2 after, count or marker value) and the parse frame an element with a state of its own opens (the
/// stack index that owns it, its state, text mode, tag sets and the pending-space bookkeeping).
/// </summary>
internal partial class Tokenizer
{
	private struct Token
	{
		internal byte Kind;
		internal byte Tag;
		internal byte Flags;
		internal int Value;
	}

	private struct ParseFrame
	{
		internal int Depth;
		internal StateKind State;
		internal ModeKind Mode;
		internal TagSet EscapeSet;
		internal TagSet RawSet;
		internal TagSet IgnoredEndSet;
		internal bool SpacePending;
		internal bool SpaceWritten;
		internal bool SpaceDeferred;
		internal char LastChar;
	}

	/// <summary>
	/// Puts a tag token at the head of the queue (HandleControl's TagTailEnd), as PushFront(kind, value) does with the
	/// tag and space flags Enqueue(kind, tag, before, after) sets.
	/// </summary>
	private void PushFront(byte kind, byte tag, bool before, bool after)
	{
		PushFront(kind, 0);
		tokens[tokenHead].Tag = tag;
		tokens[tokenHead].Flags = (byte)((before ? 1 : 0) | (after ? 2 : 0));
	}
}
