/*
 * Holds a flat set of layout values: twenty-four float measures, five integers and three SizeF
 * sizes. Each is private and reached through a get/set method pair, and size2 also has an extra
 * width getter. No setter checks or converts its argument, so negative, NaN or infinite values are
 * stored and returned unchanged. The class has no logic of its own, and any field that has not
 * been set reads as zero.
 */
using System.Drawing;

internal abstract class LabelLayout
{
	/// <summary>
	/// Zero until the matching setter is called; the same holds for every measure and number field
	/// below.
	/// </summary>
	private float measure0;

	private float measure1;

	private float measure2;

	private float measure3;

	private float measure4;

	private float measure5;

	private float measure6;

	private float measure7;

	private float measure8;

	private float measure9;

	private float measure10;

	private float measure11;

	private float measure12;

	private float measure13;

	private float measure14;

	private float measure15;

	private float measure16;

	private float measure17;

	private float measure18;

	private float measure19;

	private float measure20;

	private float measure21;

	private float measure22;

	private float measure23;

	/// <summary>
	/// Integer values default to 0, and their setters enforce no range.
	/// </summary>
	private int number0;

	private int number1;

	private int number2;

	private int number3;

	private int number4;

	/// <summary>
	/// Each getter and setter is a plain field read or write with no side effects, so only the last
	/// write to a field matters.
	/// </summary>
	internal float GetMeasure0()
	{
		return this.measure0;
	}

	internal void SetMeasure0(float value)
	{
		this.measure0 = value;
	}

	internal float GetMeasure1()
	{
		return this.measure1;
	}

	internal void SetMeasure1(float value)
	{
		this.measure1 = value;
	}

	internal float GetMeasure2()
	{
		return this.measure2;
	}

	internal void SetMeasure2(float value)
	{
		this.measure2 = value;
	}

	internal float GetMeasure3()
	{
		return this.measure3;
	}

	internal void SetMeasure3(float value)
	{
		this.measure3 = value;
	}

	internal float GetMeasure4()
	{
		return this.measure4;
	}

	internal void SetMeasure4(float value)
	{
		this.measure4 = value;
	}

	internal float GetMeasure5()
	{
		return this.measure5;
	}

	internal void SetMeasure5(float value)
	{
		this.measure5 = value;
	}

	internal float GetMeasure6()
	{
		return this.measure6;
	}

	internal void SetMeasure6(float value)
	{
		this.measure6 = value;
	}

	internal float GetMeasure7()
	{
		return this.measure7;
	}

	internal void SetMeasure7(float value)
	{
		this.measure7 = value;
	}

	internal float GetMeasure8()
	{
		return this.measure8;
	}

	internal void SetMeasure8(float value)
	{
		this.measure8 = value;
	}

	internal float GetMeasure9()
	{
		return this.measure9;
	}

	internal void SetMeasure9(float value)
	{
		this.measure9 = value;
	}

	internal float GetMeasure10()
	{
		return this.measure10;
	}

	internal void SetMeasure10(float value)
	{
		this.measure10 = value;
	}

	internal float GetMeasure11()
	{
		return this.measure11;
	}

	internal void SetMeasure11(float value)
	{
		this.measure11 = value;
	}

	internal float GetMeasure12()
	{
		return this.measure12;
	}

	internal void SetMeasure12(float value)
	{
		this.measure12 = value;
	}

	internal float GetMeasure13()
	{
		return this.measure13;
	}

	internal void SetMeasure13(float value)
	{
		this.measure13 = value;
	}

	internal float GetMeasure14()
	{
		return this.measure14;
	}

	internal void SetMeasure14(float value)
	{
		this.measure14 = value;
	}

	internal float GetMeasure15()
	{
		return this.measure15;
	}

	internal void SetMeasure15(float value)
	{
		this.measure15 = value;
	}

	internal float GetMeasure16()
	{
		return this.measure16;
	}

	internal void SetMeasure16(float value)
	{
		this.measure16 = value;
	}

	internal float GetMeasure17()
	{
		return this.measure17;
	}

	internal void SetMeasure17(float value)
	{
		this.measure17 = value;
	}

	internal float GetMeasure18()
	{
		return this.measure18;
	}

	internal void SetMeasure18(float value)
	{
		this.measure18 = value;
	}

	internal float GetMeasure19()
	{
		return this.measure19;
	}

	internal void SetMeasure19(float value)
	{
		this.measure19 = value;
	}

	internal float GetMeasure20()
	{
		return this.measure20;
	}

	internal void SetMeasure20(float value)
	{
		this.measure20 = value;
	}

	internal float GetMeasure21()
	{
		return this.measure21;
	}

	internal void SetMeasure21(float value)
	{
		this.measure21 = value;
	}

	internal float GetMeasure22()
	{
		return this.measure22;
	}

	internal void SetMeasure22(float value)
	{
		this.measure22 = value;
	}

	/// <summary>
	/// SizeF is a value type, so callers receive a copy. Changing its Width or Height leaves the
	/// stored size unchanged until the modified copy is passed back through SetSize0, and the same
	/// applies to size1 and size2.
	/// </summary>
	internal SizeF GetSize0()
	{
		return this.size0;
	}

	internal void SetSize0(SizeF value)
	{
		this.size0 = value;
	}

	internal SizeF GetSize1()
	{
		return this.size1;
	}

	internal void SetSize1(SizeF value)
	{
		this.size1 = value;
	}

	internal SizeF GetSize2()
	{
		return this.size2;
	}

	internal void SetSize2(SizeF value)
	{
		this.size2 = value;
	}

	/// <summary>
	/// The measure23 pair sits after the size accessors but works exactly like the other measure
	/// accessors.
	/// </summary>
	internal float GetMeasure23()
	{
		return this.measure23;
	}

	internal void SetMeasure23(float value)
	{
		this.measure23 = value;
	}

	/// <summary>
	/// Read-only shortcut that returns only size2's width. There is no matching setter, so changing
	/// the width means building a new SizeF and calling SetSize2.
	/// </summary>
	internal float GetSize2Width()
	{
		return this.size2.Width;
	}

	internal int GetNumber0()
	{
		return this.number0;
	}

	internal void SetNumber0(int value)
	{
		this.number0 = value;
	}

	internal int GetNumber1()
	{
		return this.number1;
	}

	internal void SetNumber1(int value)
	{
		this.number1 = value;
	}

	internal int GetNumber2()
	{
		return this.number2;
	}

	internal void SetNumber2(int value)
	{
		this.number2 = value;
	}

	internal int GetNumber3()
	{
		return this.number3;
	}

	internal void SetNumber3(int value)
	{
		this.number3 = value;
	}

	internal int GetNumber4()
	{
		return this.number4;
	}

	internal void SetNumber4(int value)
	{
		this.number4 = value;
	}

	/// <summary>
	/// These explicit 0x0 initializers equal SizeF's default value, so a fresh layout reports empty
	/// sizes.
	/// </summary>
	private SizeF size0 = new SizeF(0f, 0f);

	private SizeF size1 = new SizeF(0f, 0f);

	private SizeF size2 = new SizeF(0f, 0f);
}
