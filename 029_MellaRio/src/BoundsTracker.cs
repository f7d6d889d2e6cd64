/// <summary>
/// Tracks the largest X and Y coordinates of a drawing's parsed chunk list and pushes them onto
/// each chunk collection. The constructor seeds MaxY and MaxX from entries 323 and 322 of the
/// owner's context store. Items parses the chunks on first call, then ApplyExtents copies MaxX into
/// each collection's endOffset and MaxY into its startOffset. UpdateExtents recomputes both maxima
/// from every point of every holder, raising each collection's offsets as it goes, and clears
/// IsValid when any point lies outside 0..65535.
/// </summary>
internal class BoundsTracker
{
	private DrawingObject owner;
	private System.Collections.ArrayList items;
	internal long MaxY;
	internal long MaxX;
	internal bool IsValid = true;
	internal BoundsTracker(DrawingObject drawing)
	{
		owner = drawing;
		PropertyRecord3 bottom = owner.Context.aubf().GetEntry(323);
		if (bottom != null)
		{
			// The stored value is cast to int before it widens into the long field.
			MaxY = (int)bottom.GetValue();
		}
		PropertyRecord3 right = owner.Context.aubf().GetEntry(322);
		if (right != null)
		{
			MaxX = (int)right.GetValue();
		}
	}
	/// <summary>
	/// Unlike Items, this never triggers parsing, so it returns null until Items has run.
	/// </summary>
	internal System.Collections.ArrayList CurrentItems()
	{
		return items;
	}
	public System.Collections.ArrayList Items()
	{
		if (items == null)
		{
			items = owner.Context.ParseChunks();
			if (items != null)
			{
				ApplyExtents();
			}
			else
			{
				// An empty list is cached so a failed parse is not retried on each call.
				items = new System.Collections.ArrayList();
			}
		}
		return items;
	}
	internal int TotalLength()
	{
		int total = 0;
		for (int i = 0; i < Items().Count; i++)
		{
			total += ((EntryCollection)Items()[i]).GetTotalSize();
		}
		return total;
	}
	internal void UpdateExtents()
	{
		// Resetting to zero discards the constructor's seeded values, so with no items both maxima
		// end at 0.
		MaxY = 0L;
		MaxX = 0L;
		if (items == null)
		{
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			EntryCollection collection = (EntryCollection)items[i];
			for (int j = 0; j < collection.GetEntries().Count; j++)
			{
				ItemHolder2 holder = (ItemHolder2)collection.GetEntries()[j];
				System.Collections.ArrayList points = holder.Items();
				if (points.Count <= 0)
				{
					continue;
				}
				for (int k = 0; k < points.Count; k++)
				{
					System.Drawing.Point point = (System.Drawing.Point)points[k];
					if (point.X > 65535 || point.X < 0 || point.Y > 65535 || point.Y < 0)
					{
						IsValid = false;
					}
					if (point.X > MaxX)
					{
						MaxX = point.X;
					}
					if (point.Y > MaxY)
					{
						MaxY = point.Y;
					}
					// Collection offsets are only ever raised here, so values already set by
					// ApplyExtents act as a floor.
					if (point.X > collection.endOffset)
					{
						collection.endOffset = point.X;
					}
					if (point.Y > collection.startOffset)
					{
						collection.startOffset = point.Y;
					}
				}
			}
		}
	}
	internal void ApplyExtents()
	{
		if (items == null)
		{
			return;
		}
		if (items.Count == 0)
		{
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			EntryCollection collection = (EntryCollection)items[i];
			collection.endOffset = MaxX;
			collection.startOffset = MaxY;
		}
	}
}
