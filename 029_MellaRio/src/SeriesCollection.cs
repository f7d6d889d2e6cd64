/*
 * Keeps the CellValue3 series that belong to one owner cell. Items made by AddSeriesWithId and
 * AddNamedSeries get an id from a counter reached through the owner, which each such call advances
 * by one. AddSeries, AppendSeriesItem and CopyFrom assign no id.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Collections;

internal class SeriesCollection : CollectionBase
{
	private Cell2 owner;

	internal SeriesCollection(Cell2 A_0)
	{
		owner = A_0;
	}

	public int AddSeries(RangeReference2 A_0)
	{
		CellValue3 value = new CellValue3(owner, A_0);
		base.InnerList.Add(value);
		return base.Count - 1;
	}

	internal int AddSeriesWithId(RangeReference2 A_0)
	{
		CellValue3 item = new CellValue3(owner, A_0);
		item.awiq(owner.xbz().ieh().apin++);
		base.InnerList.Add(item);
		return base.Count - 1;
	}

	public int AddNamedSeries(RangeReference2 A_0, string A_1)
	{
		// A null or empty name falls back to AddSeries, so that series gets no id.
		if (A_1 == null || A_1 == "")
		{
			return AddSeries(A_0);
		}
		// Names longer than 255 characters are rejected before anything is created.
		if (A_1.Length > 255)
		{
			throw new ArgumentException(CellsColor.b("", 9));
		}
		CellValue3 item = new CellValue3(owner, A_0, A_1);
		item.awiq(owner.xbz().ieh().apin++);
		base.InnerList.Add(item);
		return base.Count - 1;
	}

	public CellValue3 this[int A_0]
	{
		get
		{
			return (CellValue3)base.InnerList[A_0];
		}
	}

	internal void AppendSeriesItem(CellValue3 A_0)
	{
		base.InnerList.Add(A_0);
	}

	internal void CopyFrom(SeriesCollection A_0)
	{
		for (int i = 0; i < A_0.Count; i++)
		{
			// Each copy is bound to this collection's owner and built from the source item's
			// awir() and awio() values, then given the source item through awio.
			CellValue3 item = new CellValue3(owner, A_0[i].awir(), A_0[i].awio());
			base.InnerList.Add(item);
			item.awio(A_0[i]);
		}
	}
}
