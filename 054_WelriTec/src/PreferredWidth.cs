/*
 * Stores a preferred width as two keyed attributes: a number under key 1 and a width type under
 * key 2, defaulting to 0 and Auto. Readers normalize the type, so a Point or Percentage type with
 * a zero or negative value resolves to Auto. Point values are held in twentieths of a point.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal partial class PreferredWidth : WordAttrCollection
{
	internal const short WidthValueKey = 1;

	internal const short WidthTypeKey = 2;

	internal float WidthValue
	{
		get
		{
			return (float)this[1];
		}
		set
		{
			this[1] = value;
		}
	}

	internal FtsWidth ResolvedWidthType
	{
		get
		{
			FtsWidth ftsWidth = (FtsWidth)this[2];
			// Writing the test as !(x <= 0) means a NaN value also keeps the stored type.
			if (!(WidthValue <= 0f))
			{
				return ftsWidth;
			}
			if (ftsWidth == FtsWidth.Point || ftsWidth == FtsWidth.Percentage)
			{
				return FtsWidth.Auto;
			}
			return ftsWidth;
		}
	}

	internal FtsWidth WidthType
	{
		get
		{
			return (FtsWidth)this[2];
		}
		set
		{
			this[2] = value;
		}
	}

	internal FtsWidth StoredWidthType
	{
		set
		{
			this[2] = value;
		}
	}

	internal bool HasPreferredWidth
	{
		get
		{
			if (WidthValue != 0f)
			{
				// A nonzero value whose type resolves to Auto does not count as a preferred width.
				return ResolvedWidthType != FtsWidth.Auto;
			}
			return false;
		}
	}

	internal float WidthInPoints
	{
		get
		{
			if (ResolvedWidthType != FtsWidth.Point)
			{
				return 0f;
			}
			// For example, a stored 1440 yields 72 points.
			return WidthValue / 20f;
		}
	}

	internal bool IsPointWidth
	{
		get
		{
			return WidthType == FtsWidth.Point;
		}
	}

	public PreferredWidth(FormatBase owner, int baseKey)
		: base(owner, baseKey)
	{
	}

	internal PreferredWidth()
	{
	}

	internal PreferredWidth(FtsWidth widthType, int widthValue)
		: this()
	{
		WidthType = widthType;
		WidthValue = widthValue;
	}

	internal override void CopyPropertiesTo(FormatBase target)
	{
		// The target must be a PreferredWidth whenever either key is set here.
		PreferredWidth preferredWidth = target as PreferredWidth;
		if (HasKey(1))
		{
			preferredWidth.WidthValue = WidthValue;
		}
		if (HasKey(2))
		{
			// The resolved type is copied, so a Point type with value 0 arrives as Auto.
			preferredWidth.WidthType = ResolvedWidthType;
		}
	}

	protected override object GetDefValue(int key)
	{
		switch (key)
		{
		case 2:
			return FtsWidth.Auto;
		case 1:
			return 0f;
		default:
			// Only keys 1 and 2 have defaults.
			throw new ArgumentOutOfRangeException("key");
		}
	}
}
