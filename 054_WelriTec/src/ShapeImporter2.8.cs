internal partial class ShapeImporter2
{
	/// <summary>
	/// Shifts non-null entries to the front of the input array in place, then copies that prefix
	/// into an exact-size array, so [a, null, b] gives [a, b].
	/// </summary>
	private static NameValue[] RemoveNulls(NameValue[] A_0)
	{
		int num = 0;
		int num2 = 0;
		while (num2 < A_0.Length)
		{
			if (A_0[num2] != null)
			{
				A_0[num++] = A_0[num2];
			}
			num2++;
		}
		NameValue[] array = new NameValue[num];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = A_0[i];
		}
		return array;
	}

	private static void ApplyWidthPercent(WelriTec.Fields.Shape.ShapeBase A_0, string A_1)
	{
		double num = 0.0;
		PositionValue measure = new PositionValue(A_1);
		if (measure.IsPica())
		{
			num = measure.ToTwipsValue() / 100.0;
		}
		else
		{
			// Units other than pica and point leave the shape unchanged.
			if (!measure.IsPoint())
			{
				return;
			}
			num = UnitConverter.FixedToDouble(measure.ToFixedValue());
		}
		// A negative measure is clamped to zero before being scaled by CoordSizeWidth.
		double num3 = ((!(num < 0.0)) ? num : 0.0);
		int value = MathUtil.RoundToInt(num3 * (double)A_0.CoordSizeWidth);
		A_0.wgu(327, value);
	}

	static ShapeImporter2()
	{
		ElementNameSeparators = new char[2] { ',', ';' };
	}
}
