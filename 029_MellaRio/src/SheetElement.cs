/*
 * Holds a worksheet element's kind and a 16-bit flag set. Setting Kind also pushes a flag change
 * onto the owner's emz, and the Is properties sort kinds into base, special and numeric groups.
 */
using System;
internal class SheetElement
{
	private Worksheet3 owner;
	internal CellKind3 kind = CellKind3.Base;
	/// <summary>
	/// 标志位集合。
	/// </summary>
	internal ushort Flags = 0x0020;
	/// <summary>
	/// 构造函数。
	/// </summary>
	internal SheetElement(Worksheet3 owner)
	{
		this.owner = owner;
	}
	/// <summary>
	/// 复制另一个实例的值。
	/// </summary>
	/// <param name="sourcePresent">源</param>
	internal void Assign(SheetElement sourcePresent)
	{
		// Only kind and Flags are copied; the owner stays as it was. Because the field is written
		// directly, the owner's flags are not updated the way they are through Kind.
		kind = sourcePresent.kind;
		Flags = sourcePresent.Flags;
	}
	/// <summary>
	/// 判断标志。
	/// </summary>
	/// <param name="val">标志</param>
	internal bool TestFlag(int val)
	{
		// Returns true if any bit of val is set, so a multi-bit mask counts as a match even when
		// only some of its bits are set.
		return ((Flags & val) != 0);
	}
	/// <summary>
	/// 设置标志。
	/// </summary>
	internal void ChangeFlag(bool bv, int mask)
	{
		// Clears every bit of mask first and then sets them all or none. For example, Flags 0x0020
		// with mask 0x0030 and bv true becomes 0x0030.
		Flags &= (ushort)(~mask);
		Flags |= (ushort)(bv ? mask : 0);
	}
	/// <summary>
	/// 设置或返回类型，设置时同步更新所有者的标志。
	/// </summary>
	internal CellKind3 Kind
	{
		get
		{
			return kind;
		}
		set
		{
			// The field is stored before IsBaseKind reads it. The base kind passes false with
			// 0x01F0 to the owner, and every other kind passes true with 0x03F0.
			kind = value;
			if (IsBaseKind)
			{
				owner.emz.kah(false, 0x01F0);
			}
			else
			{
				owner.emz.kah(true, 0x03F0);
			}
		}
	}
	internal bool IsSpecialKind
	{
		get
		{
			switch (kind)
			{
				case CellKind3.Special1:
				case CellKind3.Special2:
				case CellKind3.Special3:
				case CellKind3.Special4:
				case CellKind3.Special5:
				case CellKind3.Special6:
				case CellKind3.Special7:
				case CellKind3.Special8:
				case CellKind3.Special9:
				case CellKind3.Special10:
					{
						return (true);
					}
				default:
					{
						return (false);
					}
			}
		}
	}
	internal bool IsNumericKind
	{
		get
		{
			switch (kind)
			{
				case CellKind3.Numeric1:
				case CellKind3.Numeric2:
				case CellKind3.Numeric3:
				case CellKind3.Numeric4:
				case CellKind3.Numeric5:
				case CellKind3.Numeric6:
				case CellKind3.Numeric7:
				case CellKind3.Numeric8:
				case CellKind3.Numeric9:
				case CellKind3.Numeric10:
					{
						return (true);
					}
				default:
					{
						return (false);
					}
			}
		}
	}
	internal bool IsBaseKind
	{
		get
		{
			return kind == CellKind3.Base;
		}
	}
}
