/*
 * Loads a list of Glyph items from the owner's view on first use, stamping each with base X and Y
 * offsets read from two view cells. LayoutItems recomputes those bases as the largest point
 * coordinates across every glyph's formula tokens, raising each glyph's own maxima too. IsValid
 * goes false when any point falls outside 0..65535.
 */
using System.Collections;
using System.Drawing;

internal class LayoutEngine2
{
	private CellStyle9 owner;

	private ArrayList items;

	internal long BaseY;

	internal long BaseX;

	internal bool IsValid = true;

	internal LayoutEngine2(CellStyle9 owner)
	{
		this.owner = owner;
		// Entries 323 and 322 give the starting BaseY and BaseX; a null entry leaves that base at
		// zero.
		CellRef cellRef = this.owner.GetView().atyx()[323];
		if (cellRef != null)
		{
			BaseY = cellRef.hnk();
		}
		cellRef = this.owner.GetView().atyx()[322];
		if (cellRef != null)
		{
			BaseX = cellRef.hnk();
		}
	}

	/// <summary>
	/// Returns the field without loading, so this is null until Items has been read.
	/// </summary>
	internal ArrayList GetItemList()
	{
		return items;
	}

	public ArrayList Items
	{
		get
		{
			// Loaded once; a null result from the view becomes an empty list, so callers never see
			// null.
			if (items == null)
			{
				items = owner.GetView().atzf();
				if (items != null)
				{
					// Runs only for a list that came from the view, copying the bases taken in the
					// constructor into every glyph.
					ApplyOffsets();
				}
				else
				{
					items = new ArrayList();
				}
			}
			return items;
		}
	}

	internal int TotalHeight
	{
		get
		{
			int num = 0;
			// Reading Items here triggers the lazy load, so an unloaded engine still gets a total.
			for (int i = 0; i < Items.Count; i++)
			{
				num += ((Glyph)Items[i]).ahkd();
			}
			return num;
		}
	}

	internal void LayoutItems()
	{
		// Bases restart at zero so they end as the maximum over current points only; an unloaded
		// list leaves both at zero.
		BaseY = 0L;
		BaseX = 0L;
		if (items == null)
		{
			return;
		}
		for (int i = 0; i < items.Count; i++)
		{
			Glyph glyph = (Glyph)items[i];
			for (int j = 0; j < glyph.ahkc().Count; j++)
			{
				ParsedFormula formula = (ParsedFormula)glyph.ahkc()[j];
				ArrayList arrayList = formula.Tokens();
				for (int k = 0; k < arrayList.Count; k++)
				{
					Point point = (Point)arrayList[k];
					if (point.X > 65535 || point.X < 0 || point.Y > 65535 || point.Y < 0)
					{
						// Nothing shown sets IsValid back to true, so once cleared it stays
						// cleared.
						IsValid = false;
					}
					if (point.X > BaseX)
					{
						BaseX = point.X;
					}
					if (point.Y > BaseY)
					{
						BaseY = point.Y;
					}
					// Glyph values are not reset first, so each only grows: 40 already stored and
					// a point X of 30 keeps 40.
					if (point.X > glyph.ahka)
					{
						glyph.ahka = point.X;
					}
					if (point.Y > glyph.ahjz)
					{
						glyph.ahjz = point.Y;
					}
				}
			}
		}
	}

	internal void ApplyOffsets()
	{
		if (items != null && items.Count != 0)
		{
			for (int i = 0; i < items.Count; i++)
			{
				Glyph glyph = (Glyph)items[i];
				glyph.ahka = BaseX;
				glyph.ahjz = BaseY;
			}
		}
	}
}
