/// <summary>
/// Reports as its Size the Count of the collection reached through the base class's aggz member,
/// cast to ItemList2, or zero when that call returns null.
/// </summary>
internal class CollectionCountView : GlyphTableBase, IMetricsSource
{
	internal CollectionCountView(PageCacheStore border)
	: base(border)
	{
	}

	public override long Size
	{
		get
		{
			if (base.aggz.__n535fa30d7e25dd8a49f15367() != null)
			{
				return ((ItemList2)base.aggz.__n535fa30d7e25dd8a49f15367()).__n5feceb66ffc86f38d952786c().Count;
			}
			return 0L;
		}
	}
}
