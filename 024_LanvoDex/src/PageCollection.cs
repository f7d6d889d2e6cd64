/// <summary>
/// Lazily flattens every page's elements into one ActionList, which is stored in uiw. Each element
/// is cloned, and the clone receives its page's BindingOptions. Double-checked locking on syncRoot
/// builds the list once, and later calls return that cached list.
/// </summary>
internal class PageCollection : DocumentModel
{
	private spr10997 pages;

	private bool initialized;

	private object syncRoot = new object();

	public PageCollection()
	{
		pages = new spr10997();
	}

	public spr10997 Pages()
	{
		return pages;
	}

	public override ActionList __n6b51d431df5d7f141cbececc()
	{
		if (!initialized)
		{
			lock (syncRoot)
			{
				if (!initialized)
				{
					ActionList actions = new ActionList();
					foreach (ResourcePair pair in Pages())
					{
						BindingOptions options = pair.Secondary();
						foreach (Element3 element in pair.Primary().ujk().ugv())
						{
							Element3 copy = (Element3)element.Clone();
							copy.__n6b86b273ff34fce19d6b804e(options);
							actions.ugv().yph(copy);
						}
					}
					uiw = actions;
					initialized = true;
				}
			}
		}
		return uiw;
	}
}
