/*
 * Packs up to sixteen boolean options into one int. Each BitN getter tests its mask against the
 * stored value, and each setter routes through the static Update, which sets or clears the mask
 * and returns the new int. Flags exposes the raw value, and the int constructor restores it
 * unchanged.
 */
using System;

internal class OptionFlags
{
	#region Constant members
   /// <summary>
   /// 0x5024 is 0x4000 + 0x1000 + 0x0020 + 0x0004, so bits 2, 5, 12 and 14 start set and all others
   /// clear.
   /// </summary>
   internal const int DefaultFlags = 0x5024;
   /// <summary>
   /// The instance setters only touch the bits given by these masks, so any other bit, such as bit
   /// 4 or one above bit 15, keeps whatever the constructor stored.
   /// </summary>
   private const int MaskBit0 = 0x0001;
   private const int MaskBit1 = 0x0002;
   private const int MaskBit2 = 0x0004;
   private const int MaskBit3 = 0x0008;
   private const int MaskBit5 = 0x0020;
   private const int MaskBit6 = 0x0040;
   private const int MaskBit7 = 0x0080;
   private const int MaskBit8 = 0x0100;
   private const int MaskBit9 = 0x0200;
   private const int MaskBit10 = 0x0400;
   private const int MaskBit11 = 0x0800;
   private const int MaskBit12 = 0x1000;
   private const int MaskBit13 = 0x2000;
   private const int MaskBit14 = 0x4000;
   private const int MaskBit15 = 0x8000;
	#endregion
	
	#region Fields member
   private Int32 m_iFlags ;
	#endregion
   #region Constructor

   /// <summary>
   /// Writes the same value as DefaultFlags, so Bit2, Bit5, Bit12 and Bit14 read true on a new
   /// instance.
   /// </summary>
   internal OptionFlags()
	{
		m_iFlags =	0x5024;
	}
	
	/// <summary>
	/// Stores any int as given, including bits that no accessor covers.
	/// </summary>
	internal OptionFlags(int flags)
	{
		m_iFlags = flags;
	}
   #endregion

   #region Public functions
   internal int Flags()
   {
   	return m_iFlags;
   }
   /// <summary>
   /// Every BitN getter and setter pair follows this shape: the getter tests one mask, and the
   /// setter replaces the stored value with the result of the static Update.
   /// </summary>
   internal bool Bit0()
   {
   	return IsSet(m_iFlags, MaskBit0);
   }
   internal void Bit0(bool value)
   {
   	Update(MaskBit0, value);
   }
   internal bool Bit1()
   {
   	return IsSet(m_iFlags, MaskBit1);
   }
   internal void Bit1(bool value)
   {
   	Update(MaskBit1, value);
   }
   internal bool Bit2()
   {
   	return IsSet(m_iFlags, MaskBit2);
   }
   internal void Bit2(bool value)
   {
   	Update(MaskBit2, value);
   }
   internal bool Bit3()
   {
   	return IsSet(m_iFlags, MaskBit3);
   }
   internal void Bit3(bool value)
   {
   	Update(MaskBit3, value);
   }
   internal bool Bit5()
   {
   	return IsSet(m_iFlags, MaskBit5);
   }
   internal void Bit5(bool value)
   {
   	Update(MaskBit5, value);
   }
   internal bool Bit6()
   {
   	return IsSet(m_iFlags, MaskBit6);
   }
   internal void Bit6(bool value)
   {
   	Update(MaskBit6, value);
   }
   internal bool Bit7()
   {
   	return IsSet(m_iFlags, MaskBit7);
   }
   internal void Bit7(bool value)
   {
   	Update(MaskBit7, value);
   }
   internal bool Bit8()
   {
   	return IsSet(m_iFlags, MaskBit8);
   }
   internal void Bit8(bool value)
   {
   	Update(MaskBit8, value);
   }
   internal bool Bit9()
   {
   	return IsSet(m_iFlags, MaskBit9);
   }
   internal void Bit9(bool value)
   {
   	Update(MaskBit9, value);
   }
   internal bool Bit10()
   {
   	return IsSet(m_iFlags, MaskBit10);
   }
   internal void Bit10(bool value)
   {
   	Update(MaskBit10, value);
   }
   internal bool Bit11()
   {
   	return IsSet(m_iFlags, MaskBit11);
   }
   internal void Bit11(bool value)
   {
   	Update(MaskBit11, value);
   }
   internal bool Bit12()
   {
   	return IsSet(m_iFlags, MaskBit12);
   }
   internal void Bit12(bool value)
   {
   	Update(MaskBit12, value);
   }
   internal bool Bit13()
   {
   	return IsSet(m_iFlags, MaskBit13);
   }
   internal void Bit13(bool value)
   {
   	Update(MaskBit13, value);
   }
   internal bool Bit14()
   {
   	return IsSet(m_iFlags, MaskBit14);
   }
   internal void Bit14(bool value)
   {
   	Update(MaskBit14, value);
   }
   internal bool Bit15()
   {
   	return IsSet(m_iFlags, MaskBit15);
   }
   internal void Bit15(bool value)
   {
   	Update(MaskBit15, value);
   }
   #endregion
	#region Private functions
   /// <summary>
   /// Tests for nonzero rather than equality with the mask, so one set bit of a multi-bit mask
   /// already counts as set.
   /// </summary>
   private bool IsSet(int flags, int mask)
   {
   	return ((flags & mask) != 0);
   }
   private void Update(int mask, bool value)
   {
   	m_iFlags = Update(m_iFlags, mask, value);
   }
	#endregion
	#region Static functions
   /// <summary>
   /// Sets every bit of mask when value is true and clears them when it is false, leaving other
   /// bits alone. For example, with flags 0x5024 and mask 0x0004, false gives 0x5020; with mask
   /// 0x0001, true gives 0x5025.
   /// </summary>
   public static int Update(int flags, int mask, bool value)
   {
   		if(value)
   		return flags | mask;
   		
   	return flags & ~mask;
   }	
	#endregion
}
