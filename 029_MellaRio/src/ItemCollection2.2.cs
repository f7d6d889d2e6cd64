/// <summary>
/// 存放 TextRange 项的列表.
/// </summary>
internal class ItemCollection2 : System.Collections.ArrayList
{
	/// <summary>
	/// 查找起始位置等于传入偏移量的项，返回该项的值.<br />
	/// 未找到时返回-1.
	/// </summary>
	/// <returns>一个整数</returns>
	/// <param name="pos">需要定位的偏移量.</param>
	internal int FindValue(int pos)
	{
		for (int i = 0; i < this.Count; i++)
		{
			if (this[i].RangeStart == pos)
				return this[i].axve;
		}
		return -1;
	}
	/// <summary>
	/// 按索引获取或设置项
	/// </summary>
	public new TextRange this[int nIndex]
	{
		get
		{
			return base[nIndex] as TextRange;
		}
		set
		{
			base[nIndex] = value;
		}
	}
}
