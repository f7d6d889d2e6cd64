/*
 * Extends List<byte> so that its indexer setter sends values through Convert.ToByte, and
 * ToByteArray copies the contents out.
 */
using System;
using System.Collections.Generic;

internal class ByteList2 : List<byte>
{
	internal ByteList2()
	{
	}

	internal ByteList2(int capacity)
		: base(capacity)
	{
	}

	/// <summary>
	/// This hides the base indexer rather than overriding it, so code holding a List&lt;byte&gt;
	/// reference skips this setter.
	/// </summary>
	internal new byte this[int index]
	{
		get
		{
			return base[index];
		}
		set
		{
			base[index] = ToByte((object)value);
		}
	}

	internal byte[] ToByteArray()
	{
		return ToArray();
	}

	private byte ToByte(object value)
	{
		return Convert.ToByte(value);
	}
}
