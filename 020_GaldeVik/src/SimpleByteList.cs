/*
 * A list of bytes whose hiding indexer, unlike GrowingByteList's, does not grow, so an index at or
 * past Count throws; writes pass through Convert.ToByte.
 */
#region Using

using System;
using System.Collections.Generic;

#endregion

/// <summary>
/// byte类的集合类
/// </summary>
internal class SimpleByteList : List<byte>
{
	internal SimpleByteList() { }

	internal SimpleByteList(int A_0) : base(A_0) { }

	/// <summary>
	/// 存取指定位置的元素
	/// </summary>
	internal new byte this[int A_0]
	{
		get
		{
			return base[A_0];
		}
		set
		{
			base[A_0] = this.ConvertToByte(value);
		}
	}

	internal byte[] ToByteArray()
	{
        return this.ToArray();
	}

	private byte ConvertToByte(object A_0)
	{
		return Convert.ToByte(A_0);
	}

}
