/*
 * Splits a measurement string into a number and a unit, then turns it into points or into other
 * integer forms. The split happens once, in the constructor. The Is… properties check the unit
 * case by case, so "pt" and "Pt" count as different units. The conversion methods read the stored
 * number and unit.
 */
using System.Collections.Generic;

internal class MeasurementParser {
	private readonly string text;
	private readonly double value;
	private readonly bool isValid;

	internal MeasurementParser(string A_0) {
		this.unit = string.Empty;
		this.text = A_0;
		// An empty string leaves the value at 0 with no unit and marks it as not valid.
		if (A_0 != string.Empty) {
			int i = A_0.Length - 1;
			// Scans back to the last digit. For "12.5cm" that gives the number "12.5" and the unit
			// "cm". For "abc" the number part is empty and the unit is "abc".
			while (i >= 0 && (A_0[i] < '0' || A_0[i] > '9')) {
				i--;
			}

			string point = A_0.Substring(0, i + 1);
			this.value = DoubleParser.ParseDoubleInvariant(point);
			this.isValid = !double.IsNaN(this.value);
			this.unit = A_0.Substring(i + 1, A_0.Length - i - 1);
		}
	}

	private readonly string unit;

	internal bool IsPlainNumber {
		get {
			if (this.isValid) {
				return this.HasNoUnit;
			}
			return false;
		}
	}

	internal bool IsUnitOne {
		get {
			if (!this.isValid) {
				return false;
			}
			if (this.unit == "Pt") {
				return true;
			}
			return this.HasNoUnit;
		}
	}

	internal bool IsKnownUnit {
		get {
			if (!this.isValid) {
				return false;
			}
			if (this.unit == "cm") {
				return true;
			}
			if (this.unit == "mm") {
				return true;
			}
			if (this.unit == "in") {
				return true;
			}
			if (this.unit == "pt") {
				return true;
			}
			if (this.unit == "pc") {
				return true;
			}
			if (this.HasNoUnit) {
				return true;
			}
			return this.IsZeroWithoutUnit;
		}
	}

	internal bool IsUnitTwo {
		get {
			if (!this.isValid) {
				return false;
			}
			if (this.unit == "pt") {
				return true;
			}
			return this.HasNoUnit;
		}
	}

	/// <summary>
	/// Returns true only for a valid number that has no unit.
	/// </summary>
	internal bool IsUnitThree {
		get {
			if (!this.isValid) {
				return false;
			}
			if (this.unit == "") {
				return true;
			}
			return this.IsZeroWithoutUnit;
		}
	}

	private bool IsZeroWithoutUnit {
		get {
			if (this.value == 0d) {
				return this.HasNoUnit;
			}
			return false;
		}
	}

	private bool HasNoUnit {
		get {
			return this.unit == string.Empty;
		}
	}

	internal int ToEmus() {
		// For example, 1.5 points becomes 19050.
		return MathHelper.RoundToInt(this.ToPoints() * 12700d);
	}

	internal double ToPoints() {
		string point = this.unit;
		int unitIndex;

		if (point == null) {
			return 0d;
		}

		// Builds the shared unit table once, on the first call, and every later parser reuses it.
		if (AlignmentLookup.UnitTable == null) {
			System.Collections.Generic.Dictionary<string, int> vStringIntegerDictionary = new System.Collections.Generic.Dictionary<string, int>(6);
			vStringIntegerDictionary.Add(string.Empty, 0);
			vStringIntegerDictionary.Add("mm", 1);
			vStringIntegerDictionary.Add("cm", 5);
			vStringIntegerDictionary.Add("in", 3);
			vStringIntegerDictionary.Add("pc", 4);
			vStringIntegerDictionary.Add("pt", 2); // pt is the key returning the value as is, cm the converted one, as twins MeasureValue.2/Measure.cs
			AlignmentLookup.UnitTable = vStringIntegerDictionary;
		}

		// Units not in the table, including "Pt" and "%", give 0.
		if (!AlignmentLookup.UnitTable.TryGetValue(point, out unitIndex)) {
			return 0d;
		}

		switch (unitIndex) {
		case 0:
			return this.value;
		case 1:
			return UnitConverter.MillimetersToPoints(this.value);
		case 2:
			return this.value;
		case 3:
			return UnitConverter.InchesToPoints(this.value);
		case 4:
			return UnitConverter.PicasToPoints(this.value);
		case 5:
			return UnitConverter.CentimetersToPoints(this.value);
		}
		return 0d;
	}

	internal Coordinate ToMeasureValue() {
		return new Coordinate(UnitConverter.TwentiethPointsRounded(this.ToPoints()), false); // points to twentieths, as twin MeasureValue.2.ToTwips (PointsToTwips)
	}

	/// <summary>
	/// Accepts only "Pt", which is rounded as is, or no unit, which is scaled, so "0.5" gives
	/// 32768. Any other unit gives 0. The isValid flag is not checked here.
	/// </summary>
	internal int ToFixedPoint() {
		string point = this.unit;
		if (point == null) {
			return 0;
		}
		if (point == "Pt") {
			return MathHelper.RoundToInt(this.value);
		}
		if (point == "") {
			return MathHelper.RoundToInt(this.value * 65536d);
		}
		return 0;
	}

	internal int ToWholeNumber() {
		if (this.IsUnitThree) {
			return MathHelper.RoundToInt(this.value);
		}
		return 0;
	}

	/// <summary>
	/// Accepts only lower-case "pt" or no unit. "3pt" gives 3 and "3" gives 196608, and anything
	/// else or an invalid number gives 0.
	/// </summary>
	internal int ToFixedPointOrWhole() {
		if (!this.IsUnitTwo) {
			return 0;
		}
		if (this.IsPlainNumber) {
			return MathHelper.RoundToInt(this.value * 65536d);
		}
		return MathHelper.RoundToInt(this.value);
	}
}
