using System;

/// <summary>
/// 只接受列表组的元素集合
/// </summary>
internal class ElementCollection : ElementList2
{

	/// <summary>
	/// 把列表组添加到集合里面
	/// </summary>
	internal override void Add(ElementList2 metaView)
	{
		if (metaView is ListGroup)
		{
			base.Add(metaView);
			return;
		}
		throw new System.ArgumentException("单独的图表不能添加到组");
	}

	/// <summary>
	/// 保存
	/// </summary>
	/// <param name="writer">输出对象</param>
	internal override void Write(IPageWriter writer)
	{
		foreach (ListGroup item in this)
		{
			item.Write(writer);
		}
	}
}
