internal class DimensionValue {
	private readonly DimensionKind kind;

	private readonly int offset;

	internal DimensionValue()
		: this(DimensionKind.Absolute, 0)
	{
	}

	internal DimensionValue(DimensionKind kind, int offset)
	{
		this.kind = kind;
		this.offset = offset;
	}

	internal DimensionValue(int code)
	{
		offset = 0;
		switch (code)
		{
		case 2:
			kind = DimensionKind.Exact;
			break;
		case 0:
			kind = DimensionKind.Auto;
			break;
		case 1:
			kind = DimensionKind.Minimum;
			break;
		default:
			if (code < 3 || code > 132)
			{
				kind = DimensionKind.Extended;
				offset = code - 256;
				break;
			}
			kind = DimensionKind.Indexed;
			offset = code - 3;
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Value()
	{
		switch (kind)
		{
		case DimensionKind.Auto:
			return 0;
		case DimensionKind.Minimum:
			return 1;
		case DimensionKind.Exact:
			return 2;
		case DimensionKind.Indexed:
			return 3 + offset;
		case DimensionKind.Extended:
			return 256 + offset;
		default:
			return offset;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DimensionKind Kind()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Offset()
	{
		return offset;
	}
}
