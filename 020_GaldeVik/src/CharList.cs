using System;
using System.Collections.Generic;

/// <summary>
/// 字符数组列表
/// </summary>
internal class CharList : List<char>
{
	/// <summary>
	/// 字符数组列表
	/// </summary>
	internal CharList() { }

	/// <summary>
	/// 字符数组列表
	/// </summary>
	/// <param name="capacity">初始容量</param>
	internal CharList(int capacity)
		: base(capacity) { }

	/// <summary>
	/// 重写
	/// </summary>
	internal new char this[int index]
	{
		get
		{
			return base[index];
		}
		set
		{
			base[index] = Convert.ToChar(value);
			return;
		}
	}

	/// <summary>
	/// 字符数组列表
	/// </summary>
	/// <returns>字符数组</returns>
	internal char[] ToCharArray()
	{
		return base.ToArray();
	}
}
