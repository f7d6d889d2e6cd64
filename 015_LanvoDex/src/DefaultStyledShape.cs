/// <summary>
/// Its constructor passes its own ᜀ method the entry that styleTable.ᜀ returns for context.ᜇ. The
/// table's only entry, under key 1, is a ColorReference made from three nulls.
/// </summary>
internal class DefaultStyledShape : ChartStyle
{
	static DefaultStyledShape()
	{
		styleTable = new spr᳣();
		styleTable.ᜀ(1, new ColorReference(null, null, null));
	}

	public DefaultStyledShape(ChartContext context)
		: base(context)
	{
		this.ᜀ(styleTable.ᜀ(context.ᜇ));
	}

	private static readonly spr᳣ styleTable;
}
