/// <summary>
/// Defers colour resolution to the brush on the context's current style. Without one, Resolve gives
/// BrushBase.CreateDefault() and ResolveValue gives ColorValue2.Empty. Apply does nothing, and
/// Duplicate returns a fresh instance because the class keeps no state.
/// </summary>
internal class InheritedBrush : BaseBrush, ICellRowApplier
{
	public override BrushBase Resolve(Context context)
	{
		BaseBrush inherited = context.GetStyle().GetBrush();
		if (inherited == null)
		{
			return BrushBase.CreateDefault();
		}
		return inherited.Resolve(context);
	}

	public override void Apply(CellRow row)
	{
	}

	void ICellRowApplier.Apply(CellRow row)
	{
		((BaseBrush)this).Apply(row);
	}

	public override BaseBrush Duplicate()
	{
		return new InheritedBrush();
	}

	public override ColorValue2 ResolveValue(Context context)
	{
		BaseBrush inherited = context.GetStyle().GetBrush();
		if (inherited == null)
		{
			return ColorValue2.Empty;
		}
		return inherited.ResolveValue(context);
	}
}
