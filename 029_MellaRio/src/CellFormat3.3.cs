/*
 * Keeps a color, a lazily created key-value collection and three sizes stored as scaled integers,
 * with double-valued properties converting through UnitScale. Spacing is kept in the collection
 * multiplied by 1000, so Spacing and RawSpacing read the same entry at different scales. CopyFrom
 * gives this instance its own new color and collection instead of sharing the source's.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.XLS.FileFormat;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using MellaRio.Core.Converter.Office.DrawingML;
using MellaRio.Core.Converter.Official;
using MellaRio.Core.Converter.Office.OMath;
using MellaRio.Core.Converter.Spreadsheet.XLS;
using MellaRio.Core.Converter.Office.Chart;
using MellaRio.Core.Converter.Office.Common;
using MellaRio.Core.Converter.Spreadsheet.XLS.Record;
using MellaRio.Core.Converter.Office.CtrlProp;
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Office.Security;
using MellaRio.Core.Converter.Office.DrawingML.Diagram;
using MellaRio.Core.Converter.Spreadsheet.NonStandard;

internal class CellFormat3
{
	private FillFormat owner;

	private MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color;

	/// <summary>
	/// Stays null until Extras is first read; GetExtras returns the field as it is and can
	/// therefore yield null.
	/// </summary>
	private EntryCollection extras;

	internal int WidthScaled;

	internal int HeightScaled;

	internal int OffsetScaled;

	internal CellFormat3(FillFormat format)
	{
		owner = format;
	}

	internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor Color()
	{
		return color;
	}

	internal void Color(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor value)
	{
		color = value;
	}

	internal EntryCollection GetExtras()
	{
		return extras;
	}

	internal EntryCollection Extras
	{
		get
		{
			if (extras == null)
			{
				extras = new EntryCollection();
			}
			return extras;
		}
	}

	/// <summary>
	/// Stores the given value times 1000 and reads it back with integer division: setting 120
	/// stores 120000 and reads 120. With no entry it reads 100.
	/// </summary>
	internal int Spacing
	{
		get
		{
			object obj = Extras.GetValue(PropertyKey.Spacing);
			if (obj != null)
			{
				return (int)obj / 1000;
			}
			return 100;
		}
		set
		{
			Extras.SetEntry(PropertyKey.Spacing, (object)(value * 1000));
		}
	}

	internal int RawSpacing
	{
		get
		{
			object obj = Extras.GetValue(PropertyKey.Spacing);
			if (obj != null)
			{
				return (int)obj;
			}
			return 100;
		}
		// Updates an existing entry in place or adds one, writing the value without the 1000
		// factor.
		set
		{
			KeyValueEntry entry = Extras.FindEntry(PropertyKey.Spacing);
			if (entry == null)
			{
				Extras.SetEntry(PropertyKey.Spacing, (object)value);
			}
			else
			{
				entry.Value = value;
			}
		}
	}

	internal double Width
	{
		get
		{
			return (double)WidthScaled / (double)UnitScale.HorizontalScale;
		}
		// The cast truncates toward zero, so any part smaller than one scaled unit is lost.
		set
		{
			WidthScaled = (int)(value * (double)UnitScale.HorizontalScale);
		}
	}

	internal double Height
	{
		get
		{
			return (double)HeightScaled / (double)UnitScale.VerticalScale;
		}
		set
		{
			HeightScaled = (int)(value * (double)UnitScale.VerticalScale);
		}
	}

	internal double Offset
	{
		get
		{
			return (double)OffsetScaled / (double)UnitScale.HorizontalScale;
		}
		set
		{
			OffsetScaled = (int)(value * (double)UnitScale.HorizontalScale);
		}
	}

	internal void CopyFrom(CellFormat3 source)
	{
		if (source.color != null)
		{
			// The new color is created for this format's owner, not the source's, and then takes
			// the source's color value.
			color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(owner.GetOwner());
			color.ColorValue.CopyFrom(source.color.ColorValue);
		}
		else
		{
			color = null;
		}
		WidthScaled = source.WidthScaled;
		HeightScaled = source.HeightScaled;
		OffsetScaled = source.OffsetScaled;
		// A source without a collection leaves this one null as well, so Extras will create a
		// fresh empty one on the next read.
		if (source.extras != null)
		{
			extras = new EntryCollection();
			extras.MergeFrom(source.extras);
		}
		else
		{
			extras = null;
		}
	}
}
