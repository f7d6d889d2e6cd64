/*
 * Holds a float amount with a unit and gives value equality over that pair. Text output formats
 * the amount with a culture built once in the static constructor, followed by the unit's text from
 * an EnumParser holder. Equals and GetHashCode use the same two fields, so equal lengths hash
 * alike.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Globalization;

internal class CssLength
{
	private CssUnitType unit;

	private float amount;

	internal static readonly CultureInfo InvariantCulture;

	public CssUnitType Unit
	{
		get
		{
			return this.unit;
		}
		protected set
		{
			this.unit = value;
		}
	}

	public float Amount
	{
		get
		{
			return this.amount;
		}
		protected set
		{
			this.amount = value;
		}
	}

	public CssLength(float amount, CssUnitType unit)
	{
		this.amount = amount;
		this.unit = unit;
	}

	public override string ToString()
	{
		CssUnitHolder<CssUnitType> units = EnumParser.xgk<CssUnitType>();
		// Passing an explicit culture keeps the number's format independent of the current thread
		// culture.
		return string.Format(CssLength.InvariantCulture, "{0}{1}", new object[]
		{
			this.Amount,
			units.__n6b51d431df5d7f141cbececc(this.Unit)
		});
	}

	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(null, obj))
		{
			return false;
		}
		if (object.ReferenceEquals(this, obj))
		{
			return true;
		}
		CssLength other = obj as CssLength;
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		// The `as` cast accepts derived types too, so a subclass with the same unit and amount
		// compares equal.
		return this.IsEqualTo(other);
	}

	public bool IsEqualTo(CssLength other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (!object.Equals(other.unit, this.unit))
		{
			return false;
		}
		// float.Equals treats NaN as equal to NaN, unlike ==, so two NaN lengths with the same
		// unit are equal.
		return other.amount.Equals(this.amount);
	}

	public override int GetHashCode()
	{
		// Multiplication binds tighter than XOR, so this is (unit hash * 397) ^ amount hash.
		return this.unit.GetHashCode() * 397 ^ this.amount.GetHashCode();
	}

	static CssLength()
	{
		// Runs once before first use; if the culture name is not recognised, the CultureInfo
		// constructor throws and the type fails to initialise.
		CssLength.InvariantCulture = new CultureInfo(PdfNamedAction.b("", 6));
	}
}
