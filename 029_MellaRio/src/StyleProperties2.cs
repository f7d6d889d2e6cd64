internal class StyleProperties2
{
	private DrawingObject owner;

	internal StyleProperties2(DrawingObject drawingObject)
	{
		owner = drawingObject;
	}

	internal PropertySet2 GetFormat()
	{
		return owner.Context.aubf();
	}

	public bool FlagOne
	{
		get
		{
			return GetFormat().GetBool(191, 1, false);
		}
		set
		{
			owner.Bind(FeatureFlags.TextMargins);
			GetFormat().SetBool(191, 1, value);
		}
	}

	public bool FlagThree
	{
		get
		{
			return GetFormat().GetBool(191, 3, false);
		}
		set
		{
			GetFormat().SetBool(191, 3, value);
		}
	}

	internal int WidthRaw
	{
		get
		{
			return GetFormat().GetInt(129, (int)(7.2 * ExcelConstants.EmusPerPoint + 0.5));
		}
		set
		{
			GetFormat().Set(129, PropertyKind.Integer, (object)value);
		}
	}

	public double Width
	{
		get
		{
			return WidthRaw / ExcelConstants.EmusPerPoint;
		}
		set
		{
			WidthRaw = (int)(value * ExcelConstants.EmusPerPoint + 0.5);
		}
	}

	internal int HeightRaw
	{
		get
		{
			return GetFormat().GetInt(131, (int)(7.2 * ExcelConstants.EmusPerPoint + 0.5));
		}
		set
		{
			GetFormat().Set(131, PropertyKind.Integer, (object)value);
		}
	}

	public double Height
	{
		get
		{
			return HeightRaw / ExcelConstants.EmusPerPoint;
		}
		set
		{
			HeightRaw = (int)(value * ExcelConstants.EmusPerPoint + 0.5);
		}
	}

	internal int SpacingRaw
	{
		get
		{
			return GetFormat().GetInt(130, (int)(3.6 * ExcelConstants.EmusPerPoint + 0.5));
		}
		set
		{
			GetFormat().Set(130, PropertyKind.Integer, (object)value);
		}
	}

	public double Spacing
	{
		get
		{
			return SpacingRaw / ExcelConstants.EmusPerPoint;
		}
		set
		{
			SpacingRaw = (int)(value * ExcelConstants.EmusPerPoint + 0.5);
		}
	}

	internal int PaddingRaw
	{
		get
		{
			return GetFormat().GetInt(132, (int)(3.6 * ExcelConstants.EmusPerPoint + 0.5));
		}
		set
		{
			GetFormat().Set(132, PropertyKind.Integer, (object)value);
		}
	}

	public double Padding
	{
		get
		{
			return PaddingRaw / ExcelConstants.EmusPerPoint;
		}
		set
		{
			PaddingRaw = (int)(value * ExcelConstants.EmusPerPoint + 0.5);
		}
	}
}
