using System;
internal class CellFormat7
{
	/// <summary>
	/// 标志位集合。
	/// </summary>
	internal ushort Flags;
	internal byte HorizontalAlign;
	internal byte IndentLevel;
	internal short FontId;
	internal string formatName;
	/// <summary>
	/// 所有者。
	/// </summary>
	internal CellStyle2 Book;
	internal string NumberFormat;
	internal short parentId = -1;
	internal short styleId = -1;
	/// <summary>
	/// 构造函数。
	/// </summary>
	/// <param name="owner">此实例的所有者。</param>
	internal CellFormat7(CellStyle2 owner)
	{
		Book = owner;
		Flags = 5150;
		IndentLevel = 10;
	}
	/// <summary>
	/// 设置或返回格式的名称。
	/// </summary>
	internal string FormatName
	{
		get
		{
			return formatName;
		}
		set
		{
			formatName = value;
		}
	}
	/// <summary>
	/// 从另一个实例复制各项值。
	/// </summary>
	/// <param name="font">源对象</param>
	internal void CopyFrom(CellFormat7 font)
	{
		Flags = font.Flags;
		HorizontalAlign = font.HorizontalAlign;
		this.NumberFormat = font.NumberFormat;
		FontId = font.FontId;
		formatName = font.formatName;
		IndentLevel = font.IndentLevel;
		Book.ooh.anwc.eqb();
		parentId = font.parentId;
		styleId = font.styleId;
	}
	/// <summary>
	/// 检测是否设置了指定的标志位。
	/// </summary>
	/// <param name="attribute">需要检查的标志位</param>
	/// <returns>是否存在检查的标志位</returns>
	internal bool HasFlag(int attribute)
	{
		return ((Flags & attribute) != 0);
	}
	/// <summary>
	/// 设置或清除标志位。
	/// </summary>
	/// <param name="mSet">true表示设置标志位，false表示清除标志位</param>
	/// <param name="attribute">标志位</param>
	internal void SetFlag(bool mSet, int attribute)
	{
		Flags &= (ushort)(~attribute);
		Flags |= (ushort)(mSet ? attribute : 0);
	}
	/// <summary>
	/// 返回样式索引。
	/// </summary>
	internal short StyleId
	{
		get { return styleId; }
	}
	/// <summary>
	/// 返回父索引。
	/// </summary>
	internal short ParentId
	{
		get { return this.parentId; }
	}
}
