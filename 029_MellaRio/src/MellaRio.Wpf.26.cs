using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Values and colours of a three-colour scale.
/// </summary>
internal partial class CellStyle4
{
	/// Value of the first point.
	internal CellValue3 NormalStyleValue;
	/// Value of the middle point.
	internal CellValue3 HeaderStyleValue;
	/// Value of the last point.
	internal CellValue3 TotalStyleValue;
	/// Colour of the first point.
	internal ColorValue2 ForeColorStore;
	/// Colour of the middle point.
	internal ColorValue2 BackColorStore;
	/// Colour of the last point.
	internal ColorValue2 BorderColorStore;
	/// Owning workbook.
	private Workbook2 workbook;
	/// Owning cell.
	private FormulaCell3 cell;

	#region Constructor: CellStyle4
	/// <summary>
	/// Initializes a new instance of the <see cref="CellStyle4"/> class.
	/// </summary>
	/// <param name="workbook">The workbook.</param>
	/// <param name="cell">The cell.</param>
	internal CellStyle4(Workbook2 workbook, FormulaCell3 cell)
	{
		this.workbook = workbook;
		this.cell = cell;
		BorderColorStore = new ColorValue2(false);
		BackColorStore = new ColorValue2(false);
		ForeColorStore = new ColorValue2(false);
	}
	#endregion

	#region Method: CopyFrom
	/// <summary>
	/// Copies the values and colours of another scale.
	/// </summary>
	/// <param name="source">The source scale.</param>
	/// <param name="properties">The properties.</param>
	/// <param name="rowOffset">The row offset.</param>
	/// <param name="columnOffset">The column offset.</param>
	internal void CopyFrom(CellStyle4 source, PropertyBag properties, int rowOffset, int columnOffset)
	{
		if (source.TotalStyleValue != null)
		{
			TotalStyleValue = new CellValue3(cell);
			TotalStyleValue.Rebuild(source.TotalStyleValue, source.workbook.Sheets(), workbook.Sheets(), properties, rowOffset, columnOffset);
		}
		if (source.HeaderStyleValue != null)
		{
			HeaderStyleValue = new CellValue3(cell);
			HeaderStyleValue.Rebuild(source.HeaderStyleValue, source.workbook.Sheets(), workbook.Sheets(), properties, rowOffset, columnOffset);
		}
		if (source.NormalStyleValue != null)
		{
			NormalStyleValue = new CellValue3(cell);
			NormalStyleValue.Rebuild(source.NormalStyleValue, source.workbook.Sheets(), workbook.Sheets(), properties, rowOffset, columnOffset);
		}
		BackColorStore.CopyFrom(source.BackColorStore);
		ForeColorStore.CopyFrom(source.ForeColorStore);
		BorderColorStore.CopyFrom(source.BorderColorStore);
	}
	#endregion

	#region Method: Create
	/// <summary>
	/// Creates a scale with the default values and colours.
	/// </summary>
	/// <param name="workbook">The workbook.</param>
	/// <param name="cell">The cell.</param>
	/// <returns>The new scale.</returns>
	internal static CellStyle4 Create(Workbook2 workbook, FormulaCell3 cell)
	{
		CellStyle4 style = new CellStyle4(workbook, cell);
		style.NormalStyleValue = new CellValue3(cell, ValueKind3.Lowest, null);
		style.HeaderStyleValue = new CellValue3(cell, ValueKind3.Percentile, 50);
		style.TotalStyleValue = new CellValue3(cell, ValueKind3.Max, null);

		ColorValue2 color = new ColorValue2(false);
		color.SetColor(FormulaErrorKind.Rgb, EnumTextConverter2.ParseHexInt(""));
		style.ForeColorRecords.CopyFrom(color);
		color.SetColor(FormulaErrorKind.Rgb, EnumTextConverter2.ParseHexInt(""));
		style.BackColorRecords.CopyFrom(color);
		color.SetColor(FormulaErrorKind.Rgb, EnumTextConverter2.ParseHexInt(""));
		style.BorderColorRecords.CopyFrom(color);

		style.workbook = workbook;
		return style;
	}
	#endregion

	/// <summary>
	/// Gets the value of the first point.
	/// </summary>
	public CellValue3 NormalStyle
	{
		get
		{
			if (NormalStyleValue == null)
			{
				NormalStyleValue = new CellValue3(cell, ValueKind3.Lowest, null);
			}
			return NormalStyleValue;
		}
	}

	/// <summary>
	/// Gets the value of the middle point.
	/// </summary>
	public CellValue3 HeaderStyle
	{
		get
		{
			if (HeaderStyleValue == null)
			{
				HeaderStyleValue = new CellValue3(cell, ValueKind3.Percentile, null);
			}
			return HeaderStyleValue;
		}
	}

	/// <summary>
	/// Determines whether the middle point holds data or a value.
	/// </summary>
	/// <returns>Bool result.</returns>
	internal bool HasCustomStyles()
	{
		if (HeaderStyleValue == null)
		{
			return false;
		}
		if (HeaderStyleValue.Data() != null)
		{
			return true;
		}
		return HeaderStyleValue.Value != null;
	}

	/// <summary>
	/// Gets the value of the last point.
	/// </summary>
	public CellValue3 TotalStyle
	{
		get
		{
			if (TotalStyleValue == null)
			{
				TotalStyleValue = new CellValue3(cell, ValueKind3.Max, null);
			}
			return TotalStyleValue;
		}
	}

	/// <summary>
	/// Gets or sets the colour of the first point.
	/// </summary>
	public Color ForeColor
	{
		get
		{
			return ForeColorStore.ResolveColor(workbook);
		}
		set
		{
			ForeColorStore.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
		}
	}

	/// <summary>
	/// Gets or sets the colour of the middle point.
	/// </summary>
	public Color BackColor
	{
		get
		{
			return BackColorStore.ResolveColor(workbook);
		}
		set
		{
			BackColorStore.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
		}
	}

	/// <summary>
	/// Gets or sets the colour of the last point.
	/// </summary>
	public Color BorderColor
	{
		get
		{
			return BorderColorStore.ResolveColor(workbook);
		}
		set
		{
			BorderColorStore.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
		}
	}

	internal ColorValue2 ForeColorRecords
	{
		get
		{
			return ForeColorStore;
		}
		set
		{
			ForeColorStore = value;
		}
	}

	internal ColorValue2 BackColorRecords
	{
		get
		{
			return BackColorStore;
		}
		set
		{
			BackColorStore = value;
		}
	}

	internal ColorValue2 BorderColorRecords
	{
		get
		{
			return BorderColorStore;
		}
		set
		{
			BorderColorStore = value;
		}
	}
}

/// <summary>
/// Chart sheet properties record.
/// </summary>
internal partial class StyleRecord : PacketBase
{
	internal long offset;

	#region Constructor: StyleRecord
	/// <summary>
	/// Initializes a new instance of the <see cref="StyleRecord"/> class.
	/// </summary>
	/// <param name="context">The sheet context.</param>
	internal StyleRecord(SheetContext context)
	{
		Tag(4164);
		Size(4);
		ReadFrom(context);
	}
	#endregion

	#region Method: ReadFrom
	/// <summary>
	/// Fills the record from the sheet context.
	/// </summary>
	/// <param name="context">The sheet context.</param>
	internal void ReadFrom(SheetContext context)
	{
		data = new byte[4];
		int options = context.GetOptions();
		if (!context.Margins.GetIsAutoSized() || !context.Margins.GetIsFixedCore())
		{
			options |= 24;
		}
		if (context.Series().Count > 1)
		{
			options |= 1;
		}
		Array.Copy(BitConverter.GetBytes((ushort)options), 0, data, 0, 2);
		context.SetOptions((byte)options);
		switch (context.GetBlankDisplay())
		{
			case AlignKind.Zero:
				data[2] = 1;
				break;
			case AlignKind.Interpolated:
				data[2] = 2;
				break;
		}
	}
	#endregion
}

/// <summary>
/// A key and its value.
/// </summary>
internal class StyleSlot
{
	/// The key.
	internal PropertyKey Key;
	/// The value.
	internal object Value;

	public StyleSlot()
	{
	}
}

/// <summary>
/// List of date and text entries used to filter cells.
/// </summary>
internal class ConditionCollection : CollectionBase
{
	/// Whether blank cells match.
	private bool isDirty;
	internal string name;

	#region Method: RemoveMatching
	/// <summary>
	/// Removes the first date entry that matches the given kind and parts.
	/// </summary>
	internal void RemoveMatching(TableStyleKind kind, int year, int month, int day, int hour, int minute, int second)
	{
		for (int index = 0; index < Count; index++)
		{
			object item = this[index];
			if (!(item is DateSpec))
			{
				continue;
			}
			DateSpec spec = (DateSpec)item;
			if (spec.Kind() != kind)
			{
				continue;
			}

			bool matches;
			switch (kind)
			{
				case TableStyleKind.Day:
					matches = spec.Year() == year && spec.Month() == month && spec.Day() == day;
					break;
				case TableStyleKind.Hour:
					matches = spec.Year() == year && spec.Month() == month && spec.Day() == day && spec.Hour() == hour;
					break;
				case TableStyleKind.Minute:
					matches = spec.Year() == year && spec.Month() == month && spec.Day() == day && spec.Hour() == hour && spec.Minute() == minute;
					break;
				case TableStyleKind.Month:
					matches = spec.Year() == year && spec.Month() == month;
					break;
				case TableStyleKind.Second:
					matches = spec.Year() == year && spec.Month() == month && spec.Day() == day && spec.Hour() == hour && spec.Minute() == minute && spec.Second() == second;
					break;
				case TableStyleKind.Year:
					matches = spec.Year() == year;
					break;
				default:
					matches = false;
					break;
			}

			if (matches)
			{
				InnerList.RemoveAt(index);
				return;
			}
		}
	}
	#endregion

	#region Method: RemoveByName
	/// <summary>
	/// Removes the first text entry equal to the given text; null clears the blank flag.
	/// </summary>
	/// <param name="text">The text.</param>
	internal void RemoveByName(string text)
	{
		if (text == null)
		{
			isDirty = false;
			return;
		}
		for (int index = 0; index < Count; index++)
		{
			object item = this[index];
			if (item is string && (string)item == text)
			{
				InnerList.RemoveAt(index);
				return;
			}
		}
	}
	#endregion

	#region Method: CopyFrom
	/// <summary>
	/// Copies the entries of another collection.
	/// </summary>
	/// <param name="source">The source collection.</param>
	internal void CopyFrom(ConditionCollection source)
	{
		isDirty = source.isDirty;
		for (int index = 0; index < source.Count; index++)
		{
			object item = source[index];
			if (item is DateSpec)
			{
				DateSpec copy = new DateSpec();
				copy.CopyFrom((DateSpec)item);
				InnerList.Add(copy);
			}
			else
			{
				InnerList.Add(item);
			}
		}
	}
	#endregion

	/// <summary>
	/// Gets or sets whether blank cells match.
	/// </summary>
	public bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	/// <summary>
	/// Gets the entry at the specified index.
	/// </summary>
	public object this[int index]
	{
		get
		{
			return InnerList[index];
		}
	}

	internal void AddName(string text)
	{
		InnerList.Add(text);
	}

	internal void AddItem(DateSpec spec)
	{
		InnerList.Add(spec);
	}

	internal void Add(TableStyleKind kind, int year, int month, int day)
	{
		DateSpec spec = new DateSpec(kind, year, month, day, 0, 0, 0);
		InnerList.Add(spec);
	}

	internal void AddFull(TableStyleKind kind, int year, int month, int day, int hour, int minute, int second)
	{
		DateSpec spec = new DateSpec(kind, year, month, day, hour, minute, second);
		InnerList.Add(spec);
	}

	#region Method: MatchesQuery
	/// <summary>
	/// Determines whether the cell matches one of the entries.
	/// </summary>
	/// <param name="cell">The cell.</param>
	/// <returns>Bool result.</returns>
	internal bool MatchesQuery(Cell cell)
	{
		if (IsDirty)
		{
			if (cell == null || cell.ValueKind() == ValueKind8.Blank)
			{
				return true;
			}
		}
		if (cell == null || cell.ValueKind() == ValueKind8.Blank)
		{
			return false;
		}
		for (int index = 0; index < Count; index++)
		{
			object item = this[index];
			if (item is DateSpec)
			{
				if (((DateSpec)item).Matches(cell))
				{
					return true;
				}
			}
			else if (item.ToString().Equals(cell.DisplayText))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region Method: Contains
	/// <summary>
	/// Determines whether the value matches one of the entries.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>Bool result.</returns>
	internal bool Contains(object value)
	{
		if (value == null)
		{
			return IsDirty;
		}
		for (int index = 0; index < Count; index++)
		{
			object item = this[index];
			if (item is DateSpec)
			{
				if (((DateSpec)item).MatchesValue(value))
				{
					return true;
				}
			}
			else if (item.ToString().Equals(value.ToString()))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	public ConditionCollection()
	{
	}
}
