/*
 * Holds a format's fill color, a lazily created property collection and integer settings, several
 * kept in scaled units that the properties convert on each read and write. CopyFrom replaces every
 * value from another instance, building fresh color and property objects rather than sharing the
 * source's.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;

internal class CellFormat10
{
	private ChartFillFormat format;

	internal CellsColor fillColor;

	internal BindingCollection properties;

	internal int length;

	internal RangeFlags border;

	internal int width;

	internal int offset;

	internal int index;

	internal int order;

	internal bool visible = true;

	internal int capacity = 100000;

	internal int threshold = 100000;

	internal CellFormat10(ChartFillFormat format)
	{
		this.format = format;
	}

	internal void CopyFrom(CellFormat10 source)
	{
		if (source.fillColor != null)
		{
			// The copied color is created against this instance's format owner, not the source's,
			// and then takes on the source's settings.
			fillColor = new CellsColor(format.Owner);
			fillColor.bagm.CopyFrom(source.fillColor.bagm);
		}
		else
		{
			fillColor = null;
		}
		length = source.length;
		capacity = source.capacity;
		index = source.index;
		border = source.border;
		width = source.width;
		offset = source.offset;
		threshold = source.threshold;
		order = source.order;
		visible = source.visible;
		// A null source collection leaves this one null too, so the Properties getter will create
		// an empty one on its next read.
		if (source.properties != null)
		{
			properties = new BindingCollection();
			properties.CopyFrom(source.properties);
		}
		else
		{
			properties = null;
		}
	}

	internal CellsColor GetFillColor()
	{
		return fillColor;
	}

	internal void SetFillColor(CellsColor color)
	{
		fillColor = color;
	}

	/// <summary>
	/// Unlike the Properties getter, this returns null without allocating when nothing has been
	/// set.
	/// </summary>
	internal BindingCollection GetProperties()
	{
		return properties;
	}

	internal BindingCollection Properties
	{
		get
		{
			if (properties == null)
			{
				properties = new BindingCollection();
			}
			return properties;
		}
	}

	internal int Spacing
	{
		get
		{
			// Stored values are scaled by 1000 and integer division truncates, so a stored 2500
			// reads as 2; with no stored value the result is 100.
			object obj = Properties.GetValue(PropertyKey.Spacing);
			if (obj != null)
			{
				return (int)obj / 1000;
			}
			return 100;
		}
		set
		{
			// Updates the existing slot in place when there is one and otherwise adds the key, so
			// setting 3 stores 3000.
			StyleSlot slot = Properties.Find(PropertyKey.Spacing);
			if (slot == null)
			{
				Properties.Upsert(PropertyKey.Spacing, value * 1000);
				return;
			}
			slot.Value = value * 1000;
		}
	}

	internal int RawSpacing
	{
		get
		{
			object obj = Properties.GetValue(PropertyKey.Spacing);
			if (obj != null)
			{
				return (int)obj;
			}
			return 100;
		}
		set
		{
			StyleSlot slot = Properties.Find(PropertyKey.Spacing);
			if (slot == null)
			{
				Properties.Upsert(PropertyKey.Spacing, value);
				return;
			}
			slot.Value = value;
		}
	}

	internal double Length
	{
		get
		{
			return length / ExcelConstants.EmusPerPoint;
		}
		set
		{
			// The cast truncates toward zero, so fractions below one stored unit are lost on a
			// round trip.
			length = (int)(value * ExcelConstants.EmusPerPoint);
		}
	}

	internal RangeFlags Border
	{
		get
		{
			return border;
		}
		set
		{
			border = value;
		}
	}

	internal double Width
	{
		get
		{
			return (double)width / (double)ExcelConstants.MsPerMinute;
		}
		set
		{
			width = (int)(value * ExcelConstants.MsPerMinute);
		}
	}

	internal double Offset
	{
		get
		{
			return offset / ExcelConstants.EmusPerPoint;
		}
		set
		{
			offset = (int)(value * ExcelConstants.EmusPerPoint);
		}
	}

	internal int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	internal int Order
	{
		get
		{
			return order;
		}
		set
		{
			order = value;
		}
	}

	internal bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	internal int Capacity
	{
		get
		{
			return capacity;
		}
		set
		{
			capacity = value;
		}
	}

	internal int Threshold
	{
		get
		{
			return threshold;
		}
		set
		{
			threshold = value;
		}
	}
}
