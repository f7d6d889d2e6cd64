/*
 * Wraps a single int as a set of named single-bit flags. Each GetBitN tests one mask through
 * IsSet, and each SetBitN goes through Update, which stores the result of the static Set helper
 * back into m_flags. GetValue returns the whole word, so a value read out can later be rebuilt
 * with the int constructor.
 */
using System.Xml.Serialization;
using WelriTec.Documents;
using System.Runtime.CompilerServices;
using WelriTec.Collections;

internal class FormatFlags
{

	/// <summary>
	/// 0x5024 is 0x4000 + 0x1000 + 0x0020 + 0x0004, so a new instance reports bits 2, 5, 12 and 14
	/// as set and all other bits clear.
	/// </summary>
	internal const int DefaultFlags = 0x5024;

	/// <summary>
	/// Bit 4 (0x0010) has no mask or accessor, so that bit, like any bit above 15, changes only
	/// through the value given to the int constructor.
	/// </summary>
	const int Bit0 = 0x0001;
	const int Bit1 = 0x0002;
	const int Bit2 = 0x0004;
	const int Bit3 = 0x0008;
	const int Bit5 = 0x0020;
	const int Bit6 = 0x0040;
	const int Bit7 = 0x0080;
	const int Bit8 = 0x0100;
	const int Bit9 = 0x0200;
	const int Bit10 = 0x0400;
	const int Bit11 = 0x0800;
	const int Bit12 = 0x1000;
	const int Bit13 = 0x2000;
	const int Bit14 = 0x4000;
	const int Bit15 = 0x8000;
	
	int m_flags;

	internal FormatFlags()
	{
		m_flags = DefaultFlags;
	}
	/// <summary>
	/// The value is stored as given with no masking, so GetValue returns it unchanged until a
	/// setter alters a bit.
	/// </summary>
	internal FormatFlags(int  value)
	{
		m_flags = value;
	}
	[SpecialName]
	internal int GetValue()
    {
        return m_flags;
	}
	[SpecialName]
	internal bool GetBit0()
	{
		return this.IsSet(m_flags, Bit0);
	}
	[SpecialName]
	internal void SetBit0(bool  value)
	{
		this.Update(Bit0, value);
	}
	[SpecialName]
	internal bool GetBit1()
	{
        return this.IsSet(m_flags, Bit1);
	}
	[SpecialName]
	internal void SetBit1(bool value)
	{
		this.Update(Bit1, value);
	}
	[SpecialName]
	internal bool GetBit2()
	{
		return this.IsSet(m_flags, Bit2);
	}
	[SpecialName]
	internal void SetBit2(bool  value)
	{
		this.Update(Bit2, value);
	}
	[SpecialName]
	internal bool GetBit3()
    {
		return this.IsSet(m_flags, Bit3);
	}
	[SpecialName]
	internal void SetBit3(bool  value)
	{
		this.Update(Bit3, value);
	}
	[SpecialName]
	internal bool GetBit5()
	{
		return this.IsSet(m_flags, Bit5);
	}
	[SpecialName]
	internal void SetBit5(bool  value)
	{
		this.Update(Bit5, value);
	}
	[SpecialName]
	internal bool GetBit6()
    {
		return this.IsSet(m_flags, Bit6);
	}
	[SpecialName]
	internal void SetBit6(bool  value)
	{
		this.Update(Bit6, value);
	}
	[SpecialName]
	internal bool GetBit7()
	{
		return this.IsSet(m_flags, Bit7);
	}
	[SpecialName]
	internal void SetBit7(bool  value)
	{
		this.Update(Bit7, value);
	}
	[SpecialName]
	internal bool GetBit8()
    {
		return this.IsSet(m_flags, Bit8);
	}
	[SpecialName]
	internal void SetBit8(bool  value)
	{
		this.Update(Bit8, value);
	}
	[SpecialName]
	internal bool GetBit9()
	{
		return this.IsSet(m_flags, Bit9);
	}
	[SpecialName]
	internal void SetBit9(bool  value)
	{
		this.Update(Bit9, value);
	}
	[SpecialName]
	internal bool GetBit10()
	{
		return this.IsSet(m_flags, Bit10);
	}
	[SpecialName]
	internal void SetBit10(bool value)
	{
		this.Update(Bit10, value);
	}
	[SpecialName]
	internal bool GetBit11()
	{
		return this.IsSet(m_flags, Bit11);
	}
	[SpecialName]
	internal void SetBit11(bool  value)
	{
		this.Update(Bit11, value);
	}
	[SpecialName]
	internal bool GetBit12()
	{
		return this.IsSet(m_flags, Bit12);
	}
	[SpecialName]
	internal void SetBit12(bool value)
	{
		this.Update(Bit12, value);
	}
	[SpecialName]
	internal bool GetBit13()
	{
		return this.IsSet(m_flags, Bit13);
	}
	[SpecialName]
	internal void SetBit13(bool  value)
	{
		this.Update(Bit13, value);
	}
	[SpecialName]
	internal bool GetBit14()
	{
		return this.IsSet(m_flags, Bit14);
	}
	[SpecialName]
	internal void SetBit14(bool  value)
	{
		this.Update(Bit14, value);
	}
	[SpecialName]
	internal bool GetBit15()
	{
		return this.IsSet(m_flags, Bit15);
	}
	[SpecialName]
	internal void SetBit15(bool  value)
	{
		this.Update(Bit15, value);
	}
	private bool IsSet(int  value, int mask)
	{
		// Any nonzero overlap counts as set; with a one-bit mask this is a plain bit test.
		return ((value & mask) != 0);
	}
	private void Update(int  mask, bool  on)
	{
		m_flags = Set(m_flags, mask, on);
	}
	/// <summary>
	/// Example: Set(0x5024, 0x0001, true) gives 0x5025 and Set(0x5024, 0x0004, false) gives 0x5020,
	/// while setting an already set bit or clearing a clear one returns value unchanged.
	/// </summary>
	public static int Set(int  value, int  mask, bool on)
	{
		if (on)
			return (value | mask);
		else
			return value & ~mask;
	}
}
