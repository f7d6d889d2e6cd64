/*
 * Splits a measurement string into a numeric part and a trailing unit suffix, then reports which
 * unit forms the value uses and converts it to points, EMU, twips or integer forms. The
 * constructor splits the text once. The predicates check hasValue and then compare the unit
 * against fixed suffixes, and each conversion picks its formula from the unit. Units the
 * conversions do not recognise give zero rather than an error.
 */
using WelriTec.Fields.Shape;
using System.Collections.Generic;
using WelriTec.Fields;

internal class MeasureValue
{
	private readonly string source;

	private readonly double value;

	private readonly bool hasValue;

	private readonly string unit = "";

	/// <summary>
	/// Scans backwards past every non-digit character, so the number is everything up to the last
	/// digit and the unit is the rest; for example, "12.5ab" gives number "12.5" and unit "ab", and
	/// text with no digits makes the whole text the unit.
	/// </summary>
	internal MeasureValue(string text)
	{
		source = text;
		// Empty text leaves value at 0, hasValue false and unit empty, so every predicate returns
		// false.
		if (text != string.Empty)
		{
			int index = text.Length - 1;
			while (index >= 0 && (text[index] < '0' || text[index] > '9'))
			{
				index--;
			}
			string number = text.Substring(0, index + 1);
			value = NumberParser.ParseDouble(number);
			hasValue = !double.IsNaN(value);
			unit = text.Substring(index + 1, text.Length - index - 1);
		}
	}

	internal bool IsPlainNumber()
	{
		return hasValue && HasNoUnit();
	}

	internal bool HasKnownUnitOne()
	{
		int num = 7;
		if (!hasValue)
		{
			return false;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		return HasNoUnit();
	}

	internal bool HasAnyKnownUnit()
	{
		int num = 17;
		if (!hasValue)
		{
			return false;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		if (HasNoUnit())
		{
			return true;
		}
		return IsZeroWithoutUnit();
	}

	internal bool HasUnitTwo()
	{
		int num = 4;
		if (!hasValue)
		{
			return false;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		return HasNoUnit();
	}

	internal bool HasUnitThree()
	{
		int num = 15;
		if (!hasValue)
		{
			return false;
		}
		if (unit == WelriTec.BookmarkStart.b("", num))
		{
			return true;
		}
		// Unlike HasUnitTwo, this accepts a unitless number only when it is zero.
		return IsZeroWithoutUnit();
	}

	private bool IsZeroWithoutUnit()
	{
		return value == 0.0 && HasNoUnit();
	}

	private bool HasNoUnit()
	{
		return unit == string.Empty;
	}

	internal int ToEmu()
	{
		// A point is 12700 EMU, so 2 points becomes 25400.
		return MathHelper.RoundToInt(ToPoints() * 12700.0);
	}

	internal double ToPoints()
	{
		int num = 4;
		string unitText = unit;
		if (unitText == null)
		{
			return 0.0;
		}
		// The unit-to-index table is built on first use and stored in the shared
		// StyleTables.UnitIndexTable, so later calls reuse it.
		if (StyleTables.UnitIndexTable == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
			dictionary.Add("", 0);
			dictionary.Add(WelriTec.BookmarkStart.b("", num), 1);
			dictionary.Add(WelriTec.BookmarkStart.b("", num), 2);
			dictionary.Add(WelriTec.BookmarkStart.b("", num), 3);
			dictionary.Add(WelriTec.BookmarkStart.b("", num), 4);
			dictionary.Add(WelriTec.BookmarkStart.b("", num), 5);
			StyleTables.UnitIndexTable = dictionary;
		}
		int index;
		if (!StyleTables.UnitIndexTable.TryGetValue(unitText, out index))
		{
			return 0.0;
		}
		switch (index)
		{
		case 0:
			// An empty unit is taken as points already; index 2 returns the value unchanged as
			// well.
			return value;
		case 1:
			return UnitConverter.MillimetersToPoints(value);
		case 2:
			return value;
		case 3:
			return UnitConverter.InchesToPoints(value);
		case 4:
			return UnitConverter.PicasToPoints(value);
		case 5:
			return UnitConverter.ConvertUnitFive(value);
		default:
			return 0.0;
		}
	}

	internal TwipsMeasure ToTwips()
	{
		return new TwipsMeasure(UnitConverter.PointsToTwips(ToPoints()), false);
	}

	internal int ToFixedPoint()
	{
		int num = 6;
		string unitText = unit;
		if (unitText == null)
		{
			return 0;
		}
		if (unitText == WelriTec.BookmarkStart.b("", num))
		{
			return MathHelper.RoundToInt(value);
		}
		if (unitText == "")
		{
			// A unitless number is scaled by 65536 into 16.16 fixed point, so 1.5 becomes 98304;
			// any other suffix gives 0.
			return MathHelper.RoundToInt(value * 65536.0);
		}
		return 0;
	}

	internal int ToIntOrZero()
	{
		if (HasUnitThree())
		{
			return MathHelper.RoundToInt(value);
		}
		return 0;
	}

	internal int ToFixedOrInt()
	{
		// Values rejected by HasUnitTwo give 0, a value with the accepted suffix is rounded as is,
		// and a unitless value is scaled by 65536, so 0.25 becomes 16384.
		if (!HasUnitTwo())
		{
			return 0;
		}
		if (!IsPlainNumber())
		{
			return MathHelper.RoundToInt(value);
		}
		return MathHelper.RoundToInt(value * 65536.0);
	}
}
