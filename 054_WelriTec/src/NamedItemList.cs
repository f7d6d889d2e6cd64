/// <summary>
/// ArrayList whose string indexer returns the first SectionInfo with that Title, or null.
/// </summary>
internal class NamedItemList : System.Collections.ArrayList
{
	public NamedItemList()
	{
	}

	internal SectionInfo this[string name]
	{
		get
		{
			foreach (SectionInfo item in this)
			{
				if (item.Title == name)
				{
					return item;
				}
			}
			return null;
		}
	}
}
