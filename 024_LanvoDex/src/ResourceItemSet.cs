/*
 * Takes a ChartDataTable and builds a list of wrappers for its rpw entries. It also builds a
 * ResourceList from rpx, exposed as ITextLayout. The same filter is passed to every wrapper.
 */
using System.Collections;

internal class ResourceItemSet : IMeasurable
{
	private readonly ArrayList _items;
	private readonly ResourceList _resources;

	public ResourceItemSet(ChartDataTable table, ResourceFilter filter)
	{
		_resources = new ResourceList(table.rpx());
		_items = BuildItems(table, filter);
	}

	public ArrayList GetItems()
	{
		return _items;
	}

	public ITextLayout Resources()
	{
		return _resources;
	}

	private static ArrayList BuildItems(ChartDataTable table, ResourceFilter filter)
	{
		ArrayList items = new ArrayList();
		foreach (ResourceEntry2 entry in table.rpw())
		{
			if (entry is ImageResource)
			{
				items.Add(new ResourceWrapper((ImageResource)entry, filter));
			}
			else if (entry is ShadingResource)
			{
				items.Add(new ShapeWrapper((ShadingResource)entry, filter));
			}
			else if (entry is FontResourceRef)
			{
				ImageResource image = new ImageResource();
				image.__nd4735e3a265e16eee03f5971(entry.__nd4735e3a265e16eee03f5971());
				image.jcx(((FontResourceRef)entry).atcl());
				items.Add(new ResourceWrapper(image, filter));
			}
		}
		return items;
	}
}
