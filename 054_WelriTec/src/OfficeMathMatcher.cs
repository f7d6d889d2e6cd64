/// <summary>
/// A node matches if the AttributeStore base test accepts it, or if it is OfficeMath whose jgi()
/// kind is MathBlock or MathInline; this matcher's own kind is ColorIndex.Math.
/// </summary>
internal class OfficeMathMatcher : AttributeStore
{
	internal override bool __n5feceb66ffc86f38d952786c(WelriTec.DocumentObject node)
	{
		if (base.__n5feceb66ffc86f38d952786c(node))
		{
			return true;
		}
		if (node.DocumentObjectType != WelriTec.Documents.DocumentObjectType.OfficeMath)
		{
			return false;
		}
		ColorIndex kind = ((ContainerObject)node).jgi().__n5feceb66ffc86f38d952786c();
		if (kind == ColorIndex.MathBlock)
		{
			return true;
		}
		return kind == ColorIndex.MathInline;
	}

	internal override ColorIndex __n5feceb66ffc86f38d952786c()
	{
		return ColorIndex.Math;
	}
}
