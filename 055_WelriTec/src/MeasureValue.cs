/// <summary>
/// Splits a measurement string into a leading numeric part and a trailing unit, then tests the unit
/// and converts the value. The constructor scans back from the end for the last digit or '.',
/// passes everything up to it to yd.ᜍ, and marks hasNumber false when that gives NaN. Each internal
/// Is* test requires hasNumber and compares the unit with ColumnCollection.b results or the empty
/// string. The To* methods branch on the same unit comparisons.
/// </summary>
internal class MeasureValue
{
	private readonly string text;

	private readonly double value;

	private readonly bool hasNumber;

	private readonly string unit = "";

	internal MeasureValue(string A_0)
	{
		text = A_0;
		// An empty string keeps the defaults: value 0, hasNumber false and an empty unit.
		if (A_0 != string.Empty)
		{
			// For "12.5pt" the scan stops at index 3 ('5'), so the number part is "12.5" and the
			// unit is "pt".
			int index = A_0.Length - 1;
			while (index >= 0)
			{
				char c = A_0[index];
				if ((c >= '0' && c <= '9') || c == '.')
				{
					break;
				}
				index--;
			}
			// If no digit or '.' is found, index ends at -1, so the number part is empty and the
			// whole input becomes the unit.
			string number = A_0.Substring(0, index + 1);
			value = yd.ᜍ(number);
			hasNumber = !double.IsNaN(value);
			unit = A_0.Substring(index + 1, A_0.Length - index - 1);
		}
	}

	internal bool IsPlainNumber()
	{
		if (!hasNumber)
		{
			return false;
		}
		return HasNoUnit();
	}

	internal bool IsPlainOrFirstUnit()
	{
		if (!hasNumber)
		{
			return false;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", 14))
		{
			return true;
		}
		return HasNoUnit();
	}

	internal bool IsPlainOrKnownUnit()
	{
		int key = 12;
		if (!hasNumber)
		{
			return false;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return true;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return true;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return true;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return true;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return true;
		}
		if (HasNoUnit())
		{
			return true;
		}
		return IsZeroWithoutUnit();
	}

	internal bool IsPlainOrSecondUnit()
	{
		if (!hasNumber)
		{
			return false;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", 12))
		{
			return true;
		}
		return HasNoUnit();
	}

	internal bool IsZeroOrThirdUnit()
	{
		if (!hasNumber)
		{
			return false;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", 0))
		{
			return true;
		}
		return IsZeroWithoutUnit();
	}

	private bool IsZeroWithoutUnit()
	{
		if (value == 0.0)
		{
			return HasNoUnit();
		}
		return false;
	}

	private bool HasNoUnit()
	{
		return unit == string.Empty;
	}

	internal int ToEmu()
	{
		// The point value times 12700 is passed to aco.ᜂ, so 2 points gives 25400 before that
		// call.
		return aco.ᜂ(ToPoints() * 12700.0);
	}

	internal double ToPoints()
	{
		int key = 6;
		if (unit == null)
		{
			return 0.0;
		}
		// With no unit the number is returned unchanged as points.
		if (unit == "")
		{
			return value;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return sprṜ.dbs(value);
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return value;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return sprṜ.dbt(value);
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return sprṜ.dbv(value);
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", key))
		{
			return sprṜ.ᜐ(value);
		}
		// A unit that matches none of the comparisons gives 0.
		return 0.0;
	}

	internal mi ToLength()
	{
		return new mi(sprṜ.ᜋ(ToPoints()), false);
	}

	internal int ToFixedValue()
	{
		if (unit == null)
		{
			return 0;
		}
		if (unit == WelriTec.Collections.ColumnCollection.b("", 12))
		{
			return aco.ᜂ(value);
		}
		// With no unit the value is scaled by 65536 before aco.ᜂ, so 1.5 becomes 98304. The key-12
		// unit above passes the value unscaled.
		if (unit == "")
		{
			return aco.ᜂ(value * 65536.0);
		}
		return 0;
	}

	internal int ToCheckedInteger()
	{
		// Returns 0 unless IsZeroOrThirdUnit holds.
		if (IsZeroOrThirdUnit())
		{
			return aco.ᜂ(value);
		}
		return 0;
	}

	internal int ToCheckedFixedValue()
	{
		if (!IsPlainOrSecondUnit())
		{
			return 0;
		}
		// At this point the unit is either empty or the key-12 string, so this follows the same
		// two branches as ToFixedValue.
		if (!IsPlainNumber())
		{
			return aco.ᜂ(value);
		}
		return aco.ᜂ(value * 65536.0);
	}
}
