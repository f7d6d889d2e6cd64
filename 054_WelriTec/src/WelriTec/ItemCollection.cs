using System;
using System.Collections.Generic;
namespace WelriTec
{
#if WELRITEC_ITEMCOLLECTION_UNUSED // WelriTec.ItemCollection: named by no built file (the global ItemCollection names in the out files are other classes); its items' Dispose is held by no DocumentItem (IHasIdentity)
	internal class ItemCollection : IDisposable

	{
		private List<DocumentItem> items;



	
		public List<DocumentItem> Items()
		{
			return this.items;
		}



	
		public ItemCollection()
		{
			this.items = new List<DocumentItem>();
		}



	
		public void Dispose()
		{
			List<DocumentItem> list = this.items;
			if (list != null)
			{
				for (int i = 0; i < list.Count; i++)
				{
					DocumentItem item = list[i];
					if (item != null)
					{
						item.Dispose();
					}
					list[i] = null;
				}
				list.Clear();
				this.items = null;
			}
		}
	}
#endif
}
