/// <summary>
/// Builds a fill from a chart element's theme by Index. Values 1 to 999 pick fill style Index minus
/// 1, and 1001 and up pick format scheme Index minus 1001, so 1003 gives scheme 2. Zero, 1000,
/// negatives, a null theme or a null lookup give an EmptyShapeFill. Build then paints the fill with
/// Resource.
/// </summary>
internal class TextRunFactory : HierarchyResourceHolder
{
	private const int FormatSchemeOffset = 1001;

	private const int MinFillStyleIndex = 1;

	private const int MaxFillStyleIndex = 999;

	private int index;

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public sprᷧ Build(ChartElement A_0)
	{
		sprᷧ fill = CreateFill(A_0);
		fill.Paint(Resource);
		return fill;
	}

	private sprᷧ CreateFill(ChartElement A_0)
	{
		sprᷧ result = null;
		if (1 <= Index && Index <= MaxFillStyleIndex)
		{
			result = FromFillStyle(A_0.Theme);
		}
		else if (Index >= 1001)
		{
			result = FromFormatScheme(A_0.Theme);
		}
		if (result == null)
		{
			result = new EmptyShapeFill();
		}
		return result;
	}

	private sprᷧ FromFormatScheme(sprὐ A_0)
	{
		if (A_0 == null)
		{
			return null;
		}
		int index = Index - 1001;
		return A_0.GetFormatScheme(index);
	}

	private sprᷧ FromFillStyle(sprὐ A_0)
	{
		if (A_0 == null)
		{
			return null;
		}
		int index = Index - 1;
		return A_0.GetFillStyle(index);
	}
}
