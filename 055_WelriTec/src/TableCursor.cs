/*
 * Tracks whether the current position is inside a table. ComputeEntry picks an entry index from
 * the level and start, then reads gtq and gtl from the offsets stored at that index and the next.
 * CheckTable moves gtl on as positions pass it, and IsActive reports the result of the last check.
 */
using System;
using WelriTec.Core;

/// <summary>
/// Tracks whether the current position lies inside a table.
/// </summary>
[CLSCompliant(false)]
internal class TableCursor : spr⃯
	{
	private int level;
	private bool inTable;

	internal int Level
	{
		get { return level; }
		set { level = value; }
	}

	internal TableCursor(sprỄ empty) : base(empty) {}

	internal override int ComputeEntry(int start)
	{
		int pageTableFlcBase;

		// Each level takes six entries beyond the first six: level 1 with start 0 gives entry 12.
		this.gtm = 6 + (this.level * 6) + start;
		pageTableFlcBase = this.gts.ᜁ().bvr() + this.gts.ᜁ().ភ();

		if(this.gtk == 0)
		{
			this.gtk = (int)this.gts.ᜀ().ᜁ((uint)pageTableFlcBase);
			this.gtr = (int)this.gts.ᜀ().ᜁ((uint)(pageTableFlcBase + this.gts.ᜁ().ត()));
		}

		// Now we grab the 2 FCs that are
		// associated with the data.
		this.gtq = (int)this.gts.ᜀ().ᜁ((uint)(pageTableFlcBase + this.gts.ᜀ().ot().ᜀ()[this.gtm]));
		this.gtl = (int)this.gts.ᜀ().ᜁ((uint)(pageTableFlcBase + this.gts.ᜀ().ot().ᜀ()[this.gtm + 1]));

		this.ᜐ();

		return this.gtq;
	}

	internal void Advance()
	{
		++this.gtm;
		int pageTableFlcBase = this.gts.ᜁ().bvr() + this.gts.ᜁ().ភ();
		this.gtl = (int)this.gts.ᜀ().ᜁ((uint)(pageTableFlcBase + this.gts.ᜀ().ot().ᜀ()[this.gtm + 1]));
	}

	internal bool CheckTable(long fc, HeaderType headType)
	{
		// Only header types below 5 count, and a position past gtl with any other type sets gtl to
		// -1.
		this.inTable = (fc >= this.gtl && ((int)headType < 5));

		if(this.inTable)
		{
			this.Advance();
		}
		else if(fc >= this.gtl)
		{
			this.gtl = -1;
		}
		return this.inTable;
	}

	internal override bool IsActive(long fc)
	{
		return this.inTable;
	}
}
