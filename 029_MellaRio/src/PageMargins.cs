internal partial class PageMargins
{
	private DrawingObject owner;
	private PropertySet2 store;
	internal System.Collections.ArrayList entryList;
	internal System.Collections.ArrayList Entries()
	{
		if (entryList == null)
		{
			entryList = new System.Collections.ArrayList();
		}
		return entryList;
	}
	internal PageMargins(DrawingObject drawing, PropertySet2 properties)
	{
		store = properties;
		owner = drawing;
	}
	internal PropertySet2 Store()
	{
		return store;
	}
	internal int LeftMargin()
	{
		// A missing left margin (entry 320) reads as 0; top and bottom (322, 323) default to
		// 21600.
		return Store().GetInt(320, 0);
	}
	internal void SetLeftMargin(int margin)
	{
		Store().Set(320, PropertyKind.Simple, margin);
	}
	internal int RightMargin()
	{
		return Store().GetInt(321, 0);
	}
	internal void SetRightMargin(int margin)
	{
		Store().Set(321, PropertyKind.Simple, margin);
	}
	internal int TopMargin()
	{
		return Store().GetInt(322, 21600);
	}
	internal void SetTopMargin(int margin)
	{
		Store().Set(322, PropertyKind.Simple, margin);
	}
	internal int BottomMargin()
	{
		return Store().GetInt(323, 21600);
	}
	internal void SetBottomMargin(int margin)
	{
		Store().Set(323, PropertyKind.Simple, margin);
	}
	internal int GetRawValue(int id)
	{
		return Store().GetInt((ushort)id, 0);
	}
	internal int GetRawValue(FlagId id)
	{
		return Store().GetInt((ushort)id, 0);
	}
	internal void SetRawValue(FlagId id, int rawValue)
	{
		Store().Set((ushort)id, PropertyKind.Simple, rawValue);
	}
	internal int GetScaledValue(FlagId id)
	{
		int rawValue = Store().GetInt((ushort)id, 0);
		// Odd ids scale against TopMargin minus LeftMargin and even ids against BottomMargin minus
		// RightMargin. With the defaults the span is 21600, so a raw value of 10800 becomes 10800
		// * 100000 / 21600 = 50000, minus 50000 = 0.
		if ((int)id % 2 == 1)
		{
			int height = TopMargin() - LeftMargin();
			double scaledHeight = rawValue * 100000f / height;
			return (int)(scaledHeight - 50000.0);
		}
		int width = BottomMargin() - RightMargin();
		double scaledWidth = rawValue * 100000f / width;
		return (int)(scaledWidth - 50000.0);
	}
	internal int GetConvertedValue(FlagId id)
	{
		// A missing entry yields fixed values: -8333 for odd ids, 18750 for even ids.
		if (Store().GetEntry((ushort)id) == null)
		{
			if ((int)id % 2 != 0)
			{
				return -8333;
			}
			return 18750;
		}
		int rawValue = Store().GetInt((ushort)id, 0);
		// Here odd ids divide by BottomMargin minus RightMargin, the reverse of GetScaledValue,
		// and no 50000 offset is taken off; raw 5400 over a 21600 span gives 25000.
		if ((int)id % 2 != 0)
		{
			int width = BottomMargin() - RightMargin();
			double scaledWidth = rawValue * 100000f / width;
			return (int)scaledWidth;
		}
		int height = TopMargin() - LeftMargin();
		double scaledHeight = rawValue * 100000f / height;
		return (int)scaledHeight;
	}
	internal void SetConvertedValue(FlagId id, int convertedValue)
	{
		// Reverses GetScaledValue's mapping: add 50000 back, scale by the span over 100000 and
		// round by adding 0.5. For example, 0 with a 21600 span stores 10800.
		convertedValue += 50000;
		if ((int)id % 2 != 1)
		{
			int width = BottomMargin() - RightMargin();
			convertedValue = (int)(convertedValue * width / 100000f + 0.5);
		}
		else
		{
			int height = TopMargin() - LeftMargin();
			convertedValue = (int)(convertedValue * height / 100000f + 0.5);
		}
		Store().Set((ushort)id, PropertyKind.Simple, convertedValue);
	}
	internal bool HasValue(FlagId id)
	{
		return Store().GetEntry((ushort)id) != null;
	}
	internal bool HasRawValue(int id)
	{
		return Store().GetEntry((ushort)id) != null;
	}
	internal bool HasExtendedOptions()
	{
		// Any stored entry in the range 320..335, or entry 383, counts as an extended option.
		for (int id = 320; id < 336; id++)
		{
			if (Store().GetEntry((ushort)id) != null)
			{
				return true;
			}
		}
		return Store().GetEntry(383) != null;
	}
	internal int CountOptions()
	{
		int count = 0;
		// Counts only the nine ids 327..335, so the four margin entries are never included.
		for (int id = 327; id < 336; id++)
		{
			if (Store().GetEntry((ushort)id) != null)
			{
				count++;
			}
		}
		return count;
	}
}
