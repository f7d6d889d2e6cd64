/// <summary>
/// Collection of property readers built from server responses.
/// </summary>
internal sealed class PropertyCollection : ItemCollection4
{
	public PropertyCollection()
	{
	}

	//static Factory method
	internal static PropertyCollection FromRecords(DavResponse[] A_0)
	{
		PropertyCollection rdcl = new PropertyCollection();
		// A null or empty input yields an empty collection, never null.
		if(A_0==null || A_0.Length==0)
			return rdcl;
		// Any exception ends the loop and propagates to the caller, so no partial collection is
		// returned.
		try
		{
			foreach(DavResponse node in A_0)
			{
				PropertyReader rule = null;
				if (PropertyReader.TryCreate(node, out rule))
					rdcl.Add(rule);
			}
		}
		catch
		{
			throw;
		}
		return rdcl;
	}
}
