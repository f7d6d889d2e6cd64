/*
 * Holds a style made of an optional color, a property collection created on first use, and three
 * integer margins kept in scaled units. The width lives in that collection under key 10. GetWidth
 * and SetWidth scale it by 1000, while GetRawWidth and SetRawWidth read and write the stored
 * number directly. CopyFrom gives the copy its own color and collection objects rather than the
 * source's references.
 */
using System;

internal class CellStyle5
{
	internal CellStyle5(ChartFillFormat owner)
	{
		this.owner = owner;
	}

	internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetColor()
	{
		return this.color;
	}

	internal void SetColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor value)
	{
		this.color = value;
	}

	internal BindingCollection GetData()
	{
		return this.data;
	}

	internal BindingCollection GetDataLazy()
	{
		if (null == this.data)
		{
			this.data = new BindingCollection();
		}
		return this.data;
	}

	internal int GetWidth()
	{
		// Even a read goes through GetDataLazy, so calling a getter creates an empty collection. A
		// missing key 10 yields 100.
		object obj = this.GetDataLazy().pnd((PropertyKey)10);
		if (null == obj)
		{
			return 100;
		}
		// Integer division truncates, so a stored 25999 returns 25.
		return (int)obj / 1000;
	}

	internal void SetWidth(int value)
	{
		// SetWidth(25) stores 25000. GetWidth then returns 25 and GetRawWidth returns 25000.
		this.GetDataLazy().Upsert((PropertyKey)10, value * 1000);
	}

	internal int GetRawWidth()
	{
		object obj = this.GetDataLazy().pnd((PropertyKey)10);
		if (null == obj)
		{
			return 100;
		}
		return (int)obj;
	}

	internal void SetRawWidth(int value)
	{
		// An existing slot for key 10 has its value overwritten in place; Upsert is used only when
		// no slot is found.
		StyleSlot slot = this.GetDataLazy().Find((PropertyKey)10);
		if (null != slot)
		{
			slot.Value = value;
			return;
		}
		this.GetDataLazy().Upsert((PropertyKey)10, value);
	}

	internal double GetMarginLeft()
	{
		// The margin is kept as an int, so SetMarginLeft truncates after scaling and fractions
		// below one stored unit are lost on a round trip.
		return (double)this.marginLeft / (double)ExcelConstants.EmusPerPoint;
	}

	internal void SetMarginLeft(double value)
	{
		this.marginLeft = (int)(value * ExcelConstants.EmusPerPoint);
	}

	internal double GetMarginTop()
	{
		return (double)this.marginTop / (double)ExcelConstants.MsPerMinute;
	}

	internal void SetMarginTop(double value)
	{
		this.marginTop = (int)(value * ExcelConstants.MsPerMinute);
	}

	internal double GetMarginRight()
	{
		return (double)this.marginRight / (double)ExcelConstants.EmusPerPoint;
	}

	internal void SetMarginRight(double value)
	{
		this.marginRight = (int)(value * ExcelConstants.EmusPerPoint);
	}

	internal void CopyFrom(CellStyle5 source)
	{
		// Margins are copied in their raw stored units, with no conversion.
		this.marginLeft = source.marginLeft;
		this.marginTop = source.marginTop;
		this.marginRight = source.marginRight;
		if (null != source.color)
		{
			// A new color object is built for this instance's owner's Owner and filled from the
			// source's bagm, so the two styles never hold the same color reference.
			this.color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(this.owner.Owner);
			this.color.bagm.fqf(source.color.bagm);
		}
		else
		{
			this.color = null;
		}
		if (null != source.data)
		{
			// The collection is likewise rebuilt. A null source collection clears this one, so a
			// later getter starts from an empty collection.
			this.data = new BindingCollection();
			this.data.CopyFrom(source.data);
			return;
		}
		this.data = null;
	}

	/// <summary>
	/// Used only to construct the color object in CopyFrom.
	/// </summary>
	private ChartFillFormat owner;

	private MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color;

	private BindingCollection data;

	internal int marginLeft;

	internal int marginTop;

	internal int marginRight;
}
