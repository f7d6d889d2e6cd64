/*
 * A list of bytes whose indexer does not fail on a high index: reads and writes first pad the list
 * with zero bytes up to that index.
 */
#region Using

using System;
using System.Collections.Generic;

#endregion

/// <summary>
/// byte类的集合类
/// </summary>
internal class GrowingByteList : List<byte>
{
	internal GrowingByteList() { }

	internal GrowingByteList(int A_0) : base(A_0) { }

	/// <summary>
	/// 存取指定位置的元素
	/// </summary>
	internal new byte this[int A_0]
	{
		get
		{
			// Example: with Count 2, index 5 appends four zeros, giving Count 6 before the access.
			if (A_0 >= this.Count)
			{
				this.AddRange(new byte[A_0 - this.Count + 1]);
			}
			return base[A_0];
		}
		set
		{
			if (A_0 >= this.Count)
			{
				this.AddRange(new byte[A_0 - this.Count + 1]);
			}
			base[A_0] = this.ConvertToByte((object)value);
		}
	}

	internal byte[] ToByteArray()
	{
		return (byte[])this.ToArray();
	}

	private byte ConvertToByte(object A_0)
	{
		return Convert.ToByte(A_0);
	}
}
