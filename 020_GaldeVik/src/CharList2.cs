using System;
using System.Collections.Generic;

/// <summary>
/// 字符数组
/// </summary>
internal class CharList2 : List<char>
{
	/// <summary>
	/// 字符数组
	/// </summary>
	internal CharList2() { }

	/// <summary>
	/// 字符数组
	/// </summary>
	/// <param name="capacity">初始容量</param>
	internal CharList2(int capacity) : base(capacity) {
	
	}

	/// <summary>
	/// 返回索引处元素的值
	/// </summary>
	internal new char this[int index]
	{
		get
		{
			if (index >= this.Count)
			{
				//扩展数组，使索引以内存在
				AddRange(new char[index - Count + 1]);
			}
			return base[index];
		}
		set
		{
			if (index >= this.Count)
			{
				//扩展数组，使索引以内存在
				AddRange(new char[index - Count + 1]);
			}
			base[index] = Convert.ToChar(value);
		}
	}

	/// <summary>
	/// 返回字符数组
	/// </summary>
	/// <returns>字符数组</returns>
	internal char[] ToCharArray()
	{
		return base.ToArray();
	}
}
