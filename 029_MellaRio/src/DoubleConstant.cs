internal partial class DoubleConstant : ExprNode
{
	public DoubleConstant(double A_0)
	{
		udh = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double Value5()
	{
		return udh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override SlotKind Operand()
	{
		return SlotKind.Number;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object __n4e07408562bedb8b60ce05c1()
	{
		return udh;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte __n5feceb66ffc86f38d952786c()
	{
		// Returns 30 only for a whole number from 0 to 65535, and 31 otherwise. For example, 3.0
		// truncates to 3, compares equal and is in range, giving 30, while 3.5, -1.0 and 70000.0
		// all give 31.
		int num = (int)udh;
		if (udh == (double)num)
		{
			if (num <= 65535 && num >= 0)
			{
				return 30;
			}
			return 31;
		}
		return 31;
	}

	public override bool AttachCell(Cell3 A_0)
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool CreateContext()
	{
		return true;
	}

	public override DoubleConstant ToNumber(ParseContext A_0, Binding A_1)
	{
		return this;
	}

	public override StringValue Lookup(ParseContext A_0)
	{
		return new StringValue(udh.ToString());
	}

	public override BoolValue ToBoolean(ParseContext A_0)
	{
		return new BoolValue(udh != 0.0);
	}

	public override void AppendTo(System.Text.StringBuilder A_0, ParseContext A_1)
	{
		// Numbers of at least 1E+21 use the default ToString, as do numbers whose magnitude is at
		// most 1E-21 (zero included); everything between goes through NumberFormatter3.ardr.
		if (udh >= 1E+21 || System.Math.Abs(udh) <= 1E-21)
		{
			A_0.Append(udh.ToString());
		}
		else
		{
			A_0.Append(NumberFormatter3.ardr(udh));
		}
	}

	public override bool IsSame(Expression A_0)
	{
		// The cast relies on a Number kind meaning a DoubleConstant; because the comparison uses
		// ==, NaN never matches.
		if (A_0.__n6b51d431df5d7f141cbececc() == SlotKind.Number)
		{
			return ((DoubleConstant)A_0).udh == udh;
		}
		return false;
	}

	static DoubleConstant()
	{
		Zero2 = new DoubleConstant(0.0);
	}
}
