/// <summary>
/// Filters document objects so that only OfficeMath objects whose jfv() result reports the
/// Paragraph category pass. The filter's own category is OfficeMath, and it keeps the math mode as
/// attribute 15010 through dbg and SetAttr.
/// </summary>
internal class OfficeMathFilter : AttributeBase
{
	internal override bool __n5feceb66ffc86f38d952786c(WelriTec.DocumentObject obj)
	{
		if (obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.OfficeMath)
		{
			return ((CommentContainer)(object)obj).jfv().__n5feceb66ffc86f38d952786c() == AttributeCategory.Paragraph;
		}
		return false;
	}

	internal override AttributeCategory __n5feceb66ffc86f38d952786c()
	{
		return AttributeCategory.OfficeMath;
	}

	internal MathMode GetMathMode()
	{
		return (MathMode)dbg(15010);
	}

	internal void SetMathMode(MathMode value)
	{
		SetAttr(15010, value, value != MathMode.Display);
	}
}
