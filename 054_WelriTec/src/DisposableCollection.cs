/*
 * Owns a list of resources and, on Dispose, disposes each non-null entry, then clears and drops
 * the list, so GetItems returns null afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal class DisposableCollection : IDisposable
{
	private List<DisposableResource> items;

	public List<DisposableResource> GetItems()
	{
		return this.items;
	}

	public DisposableCollection()
	{
		this.items = new List<DisposableResource>();
	}

	public void Dispose()
	{
		// A second Dispose call does nothing, because the first one sets the list to null.
		if (this.items != null)
		{
			int i = 0;
			while (i < this.items.Count)
			{
				DisposableResource resource = this.items[i];
				if (resource != null)
				{
					resource.Dispose();
				}
				this.items[i] = null;
				i++;
			}
			this.items.Clear();
			this.items = null;
		}
	}
}
