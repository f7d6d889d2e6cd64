/// <summary>
/// Returns the theme's effect style at Index minus one carrying Resource, or a new EffectStyle for
/// Index zero.
/// </summary>
internal class IndexedElement : HierarchyResourceHolder
{
	private int index;

	public int Index
	{
		get { return index; }
		set { index = value; }
	}

	public StyleEntry GetCell(ChartElement element)
	{
		if (Index == 0)
		{
			return new EffectStyle();
		}
		EffectStyle style = element.Theme.GetEffectStyle(Index - 1);
		style.SetResource(Resource);
		return style;
	}
}
