/*
 * Steps through an integer array reached via ᜆ().ᜄ().ᜀ(), tracking the current index and a
 * position limit. Reset loads the first limit, TrySeek moves to the next one once a position
 * reaches it, and ClampToLimit caps positions at it.
 */
using System;

/// <summary>
/// Walks the items of a position table one by one.
/// </summary>
[CLSCompliant(false)]
internal class ItemReader : spr⃯
{
	private int limit;
	private int index;

	internal int Index
	{
		get { return index; }
	}

	internal CursorItem CurrentItem
	{
		get { return gts.ᜃ(index); }
	}

	internal ItemReader(sprỄ empty) : base(empty) {}

	internal bool TryReadNext(out int val)
	{
		bool more = false;

		if(this.index < (this.ᜆ().ᜄ().ᜀ().Length - 2))
		{
			this.index++;
			more = true;
		}

		// Reads one past the index: with a length of 5 the index stops at 3, and later calls read
		// element 4 again and return false.
		val = this.ᜆ().ᜄ().ᜀ()[this.index + 1];
		return more;
	}

	internal bool TrySeek(long fc)
	{
		if(fc >= limit)
		{
			int val;

			bool more = this.TryReadNext( out val);

			if(more)
			{
				this.limit = (int)this.ᜆ().ᜁ((uint)val);
				return true;
			}
			else
			{
				this.limit = -1;
				return false;
			}
		}
		return false;
	}

	internal override void Reset()
	{
		base.Reset();

		this.limit = (int)this.ᜆ().ᜁ((uint)this.ᜆ().ᜄ().ᜀ()[1]);
	}

	internal override long ClampToLimit(long fc)
	{
		return Math.Min(base.ClampToLimit(fc), (long)this.limit);
	}
}
