using System;

/// <summary>
/// Walks the entries of a position table.
/// </summary>
[CLSCompliant(false)]
internal class EntryCursor : spr⃯
{
	internal EntryCursor(sprỄ empty) : base(empty) {}

	/// <summary>
	/// Gets the beginning index of the entry.
	/// </summary>
	/// <param name="start"></param>
	/// <returns></returns>
	internal override int ComputeEntry(int start)
	{
		uint sttbfBkmkFcBase;

		// Set the current Fc.
		this.gtm = start;

		// The base of the table.
		sttbfBkmkFcBase = (uint)(this.gts.ᜁ().bvr() + 
			this.gts.ᜁ().ភ() + 
			this.gts.ᜁ().bvu() +
			this.gts.ᜁ().ត() + 
			this.gts.ᜁ().ᝋ());

		if(this.gtk == 0)
		{
			this.gtk = (int)this.gts.ᜀ().ᜁ(sttbfBkmkFcBase);
			this.gtr = (int)this.gts.ᜀ().ᜁ((uint)(sttbfBkmkFcBase + 
				this.gts.ᜁ().bvv()));
		}

		// Retrieve the indexes that align with the start and end of
		// the current data piece.
		this.gtq = (int)this.gts.ᜀ().ᜁ((uint)(sttbfBkmkFcBase + 
			this.gts.ᜀ().ᜐ().ᜀ(false, this.gtm)));
		this.gtl = (int)this.gts.ᜀ().ᜁ((uint)(sttbfBkmkFcBase + 
			this.gts.ᜀ().ᜐ().ᜀ(false, this.gtm + 1)));

		this.ᜐ();

		return this.gtq;
	}

	/// <summary>
	/// Advances to the next entry once the position has passed the current one.
	/// </summary>
	/// <param name="fc"></param>
	/// <returns></returns>
	internal override bool TryNextEntry(long fc)
	{
		uint sttbfBkmkFcBase;

		if(fc >= this.gtl)
		{
			sttbfBkmkFcBase = (uint)(this.gts.ᜁ().bvr() + 
				this.gts.ᜁ().ភ() + 
				this.gts.ᜁ().bvu() +
				this.gts.ᜁ().ត() + 
				this.gts.ᜁ().ᝋ());

			this.gtm++;

			this.gtl = (int)this.gts.ᜀ().ᜁ((uint)(sttbfBkmkFcBase + 
				this.gts.ᜀ().ᜐ().ᜀ(false, this.gtm + 1)));
			return true;
		}
		return false;
	}
}
