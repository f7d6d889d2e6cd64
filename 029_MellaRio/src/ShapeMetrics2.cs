/// <summary>
/// Keeps a shape's numeric settings behind pass-through properties, except for Width and Offset.
/// Those two are stored scaled by SpreadsheetConstants.EmusPerPoint: the setter multiplies and
/// truncates through an int cast, and the getter divides back, so anything finer than one stored
/// unit is lost on a round trip. Visible starts true and Opacity and Weight start at 100000; all
/// other fields start at their type's default. CopyFrom assigns all fourteen fields from the source
/// by plain assignment, so a newly added field must be added there too or copies keep the old
/// value.
/// </summary>
internal class ShapeMetrics2
{
	internal int WidthUnits;

	internal DashKind ParentLink;

	internal double RotationAngle;

	internal double OffsetUnits;

	internal int ZOrderValue;

	internal int LevelValue;

	internal double ScaleValue;

	internal double AngleValue;

	internal double SkewValue;

	internal bool IsVisible = true;

	internal int FlagBits;

	internal int PriorityValue;

	internal double OpacityValue = 100000d;

	internal double WeightValue = 100000d;

	public double Width
	{
		get
		{
			return WidthUnits / SpreadsheetConstants.EmusPerPoint;
		}
		set
		{
			WidthUnits = (int)(value * SpreadsheetConstants.EmusPerPoint);
		}
	}

	internal DashKind Parent
	{
		get
		{
			return ParentLink;
		}
		set
		{
			ParentLink = value;
		}
	}

	public double Rotation
	{
		get
		{
			return RotationAngle;
		}
		set
		{
			RotationAngle = value;
		}
	}

	public double Offset
	{
		get
		{
			return OffsetUnits / SpreadsheetConstants.EmusPerPoint;
		}
		set
		{
			OffsetUnits = (int)(value * SpreadsheetConstants.EmusPerPoint);
		}
	}

	internal int ZOrder
	{
		get
		{
			return ZOrderValue;
		}
		set
		{
			ZOrderValue = value;
		}
	}

	internal int Level
	{
		get
		{
			return LevelValue;
		}
		set
		{
			LevelValue = value;
		}
	}

	public double Scale
	{
		get
		{
			return ScaleValue;
		}
		set
		{
			ScaleValue = value;
		}
	}

	internal double Angle
	{
		get
		{
			return AngleValue;
		}
		set
		{
			AngleValue = value;
		}
	}

	internal double Skew
	{
		get
		{
			return SkewValue;
		}
		set
		{
			SkewValue = value;
		}
	}

	public bool Visible
	{
		get
		{
			return IsVisible;
		}
		set
		{
			IsVisible = value;
		}
	}

	internal int Flags
	{
		get
		{
			return FlagBits;
		}
		set
		{
			FlagBits = value;
		}
	}

	internal int Priority
	{
		get
		{
			return PriorityValue;
		}
		set
		{
			PriorityValue = value;
		}
	}

	internal double Opacity
	{
		get
		{
			return OpacityValue;
		}
		set
		{
			OpacityValue = value;
		}
	}

	internal double Weight
	{
		get
		{
			return WeightValue;
		}
		set
		{
			WeightValue = value;
		}
	}

	internal void CopyFrom(ShapeMetrics2 source)
	{
		WidthUnits = source.WidthUnits;
		RotationAngle = source.RotationAngle;
		OffsetUnits = source.OffsetUnits;
		ZOrderValue = source.ZOrderValue;
		LevelValue = source.LevelValue;
		ScaleValue = source.ScaleValue;
		AngleValue = source.AngleValue;
		IsVisible = source.IsVisible;
		ParentLink = source.ParentLink;
		FlagBits = source.FlagBits;
		PriorityValue = source.PriorityValue;
		SkewValue = source.SkewValue;
		OpacityValue = source.OpacityValue;
		WeightValue = source.WeightValue;
	}
}
