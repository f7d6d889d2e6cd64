/*
 * Exposes read-only accessors over a drawing's property set for ids 640–647, 703–730 and 767. Each
 * accessor returns the stored value, or a fixed default when the id is absent. Integer ids are
 * returned either as they are or divided by ExcelConstants.EmusPerPoint, and the defaults are
 * written in stored units. Boolean accessors read single bit positions within ids 703 and 767.
 * Nothing here writes to the set.
 */
using System.Drawing;

internal class ShapeOptions
{
	public ShapeOptions(DrawingObject drawing)
	{
		this.drawing = drawing;
	}

	/// <summary>
	/// The set is fetched from the drawing on every call and not cached, so each read reflects its
	/// current contents.
	/// </summary>
	internal PropertySet2 PropertyTable()
	{
		return this.drawing.Context.aubf();
	}

	internal double Option640()
	{
		return this.PropertyTable().GetFloat(640, 0f);
	}

	internal double Option641()
	{
		return this.PropertyTable().GetFloat(641, 1f);
	}

	/// <summary>
	/// The value is read as an integer but returned as a double, so the default comes back as 5.0.
	/// </summary>
	internal double Option642()
	{
		return this.PropertyTable().GetInt(642, 5);
	}

	internal double Option643()
	{
		// The stored integer, or the default of 12700, is divided by ExcelConstants.EmusPerPoint
		// before it is returned.
		return this.PropertyTable().GetInt(643, 12700) / ExcelConstants.EmusPerPoint;
	}

	internal double Option644()
	{
		return this.PropertyTable().GetInt(644, 0) / ExcelConstants.EmusPerPoint;
	}

	internal double Option645()
	{
		return this.PropertyTable().GetInt(645, 457200) / ExcelConstants.EmusPerPoint;
	}

	internal int Option646()
	{
		return this.PropertyTable().GetInt(646, 0);
	}

	internal Color Option647()
	{
		// A missing id returns Color.Empty, which callers can test for.
		return this.PropertyTable().GetColor(647, Color.Empty);
	}

	internal bool Option703Flag3()
	{
		// GetBool takes the id, a bit position and a default. All four flags of 703 come from one
		// stored value: bit 0 defaults to true and bits 1–3 to false.
		return this.PropertyTable().GetBool(703, 3, false);
	}

	internal bool Option703Flag2()
	{
		return this.PropertyTable().GetBool(703, 2, false);
	}

	internal bool Option703Flag1()
	{
		return this.PropertyTable().GetBool(703, 1, false);
	}

	internal bool Option703Flag0()
	{
		return this.PropertyTable().GetBool(703, 0, true);
	}

	internal double Option704()
	{
		return this.PropertyTable().GetFloat(704, 0f);
	}

	internal double Option705()
	{
		return this.PropertyTable().GetFloat(705, 0f);
	}

	internal int Option706()
	{
		return this.PropertyTable().GetInt(706, 100);
	}

	internal int Option707()
	{
		return this.PropertyTable().GetInt(707, 100);
	}

	internal int Option708()
	{
		return this.PropertyTable().GetInt(708, 100);
	}

	internal double Option709()
	{
		return this.PropertyTable().GetFloat(709, 0f);
	}

	internal double Option710()
	{
		return this.PropertyTable().GetFloat(710, 0f);
	}

	internal double Option711()
	{
		return this.PropertyTable().GetFloat(711, 0f);
	}

	internal double Option712()
	{
		return this.PropertyTable().GetFloat(712, 0f);
	}

	internal int Option713()
	{
		return this.PropertyTable().GetInt(713, 0);
	}

	internal double Option714()
	{
		// Float defaults are written as integers passed through PropertySet2.FromFixed, rather
		// than as literal floats.
		return this.PropertyTable().GetFloat(714, PropertySet2.FromFixed(30000));
	}

	internal double Option715()
	{
		return this.PropertyTable().GetInt(715, 1250000) / ExcelConstants.EmusPerPoint;
	}

	internal double Option716()
	{
		// The negative default keeps its sign through the division.
		return this.PropertyTable().GetInt(716, -1250000) / ExcelConstants.EmusPerPoint;
	}

	internal double Option717()
	{
		return this.PropertyTable().GetInt(717, 9000000) / ExcelConstants.EmusPerPoint;
	}

	internal double Option718()
	{
		return this.PropertyTable().GetFloat(718, PropertySet2.FromFixed(32768));
	}

	internal double Option719()
	{
		return this.PropertyTable().GetFloat(719, PropertySet2.FromFixed(-32768));
	}

	internal double Option720()
	{
		return this.PropertyTable().GetFloat(720, PropertySet2.FromFixed(-8847360));
	}

	internal int Option721()
	{
		// Unlike the float-typed neighbours, this id is read as a plain integer with default 50.
		return this.PropertyTable().GetInt(721, 50);
	}

	internal double Option722()
	{
		return this.PropertyTable().GetFloat(722, PropertySet2.FromFixed(20000));
	}

	internal int Option723()
	{
		return this.PropertyTable().GetInt(723, 50000);
	}

	internal int Option724()
	{
		return this.PropertyTable().GetInt(724, 0);
	}

	internal int Option725()
	{
		return this.PropertyTable().GetInt(725, 10000);
	}

	internal double Option726()
	{
		return this.PropertyTable().GetFloat(726, PropertySet2.FromFixed(38000));
	}

	internal int Option727()
	{
		return this.PropertyTable().GetInt(727, -50000);
	}

	internal int Option728()
	{
		return this.PropertyTable().GetInt(728, 0);
	}

	internal double Option729()
	{
		// This reads an integer but returns a double, whereas Option725 returns an int with the
		// same default of 10000.
		return this.PropertyTable().GetInt(729, 10000);
	}

	internal double Option730()
	{
		return this.PropertyTable().GetFloat(730, PropertySet2.FromFixed(38000));
	}

	internal bool Option767Flag4()
	{
		// The five flags of 767 share one stored value. Bits 4, 2 and 1 default to true, and bits
		// 3 and 0 to false.
		return this.PropertyTable().GetBool(767, 4, true);
	}

	internal bool Option767Flag3()
	{
		return this.PropertyTable().GetBool(767, 3, false);
	}

	internal bool Option767Flag2()
	{
		return this.PropertyTable().GetBool(767, 2, true);
	}

	internal bool Option767Flag1()
	{
		return this.PropertyTable().GetBool(767, 1, true);
	}

	internal bool Option767Flag0()
	{
		return this.PropertyTable().GetBool(767, 0, false);
	}

	/// <summary>
	/// Set once by the constructor and read on every accessor call.
	/// </summary>
	private DrawingObject drawing;
}
