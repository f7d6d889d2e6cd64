/*
 * Owns a list of ObjectItem objects. Dispose disposes each non-null item and drops the list, after
 * which Items returns null and further Dispose calls do nothing.
 */
using System;
using System.Collections.Generic;

#region "ResourceList"
internal class ResourceList:IDisposable
{

	#region 属性

	public List<ObjectItem> Items()
	{
		return items;
	}

	#endregion

	#region 构造

	public ResourceList()
	{
		this.items = new List<ObjectItem>();
	}

	#endregion

	#region"IDisposable 成员"

	public void Dispose()
	{
		if(items != null)
		{
			for(int i=0,count=items.Count;i < count;i++)
			{
				ObjectItem item = items[i];
				if(item != null)
				{
					item.Dispose();
				}
				items[i] = null;
			}
			items.Clear();
			items = null;
		}
	}

	#endregion

	private List<ObjectItem> items;

}
#endregion
