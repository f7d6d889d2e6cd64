/*
 * Builds an IDictionary through CollectionsUtil whose keys are compared without regard to case.
 */
using System.Collections;
using System.Collections.Specialized;

internal class CollectionFactory
{
	private CollectionFactory()
	{
	}

	public static IDictionary CreateCaseInsensitiveTable()
	{
		return CollectionsUtil.CreateCaseInsensitiveHashtable();
	}
}
