/// <summary>
/// Stores width and height as integer units, multiplying by SpreadsheetConstants.EmusPerPoint on
/// set and dividing on get; the cast truncates toward zero. Setting a positive size turns a None
/// unit into Absolute, and CopyFrom copies the unit and both raw values.
/// </summary>
internal class ColumnDimension
{
	public double Width
	{
		get
		{
			return WidthUnits / SpreadsheetConstants.EmusPerPoint;
		}
		set
		{
			if (value > 0.0 && unit == DashKind.None)
			{
				unit = DashKind.Absolute;
			}
			WidthUnits = (int)(value * SpreadsheetConstants.EmusPerPoint);
		}
	}

	public double Height
	{
		get
		{
			return HeightUnits / SpreadsheetConstants.EmusPerPoint;
		}
		set
		{
			if (value > 0.0 && unit == DashKind.None)
			{
				unit = DashKind.Absolute;
			}
			HeightUnits = (int)(value * SpreadsheetConstants.EmusPerPoint);
		}
	}

	public DashKind Unit
	{
		get
		{
			return unit;
		}
		set
		{
			unit = value;
		}
	}

	internal void CopyFrom(ColumnDimension other)
	{
		unit = other.unit;
		HeightUnits = other.HeightUnits;
		WidthUnits = other.WidthUnits;
	}

	internal int WidthUnits;

	internal int HeightUnits;

	private DashKind unit = DashKind.Absolute;
}
