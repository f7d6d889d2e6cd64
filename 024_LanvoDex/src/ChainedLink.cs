internal partial class ChainedLink : ColorBase, IFillProvider
{
	/// <summary>
	/// Holds the brush source that Evaluate reads from and Clone copies; it may be null, and then
	/// Evaluate returns ArgbColor.Empty.
	/// </summary>
	public BrushSource CachedValue
	{
		get { return cachedValue; }
		set { cachedValue = value; }
	}

	protected override ArgbColor Evaluate(PaintContext context)
	{
		if (CachedValue != null)
		{
			return CachedValue.GetColor(context, (TransformFactory)null);
		}
		return ArgbColor.Empty;
	}

	/// <summary>
	/// The clone receives CachedValue.Clone() rather than the same reference, and a null source
	/// stays null; base.CopyTo then copies the base state.
	/// </summary>
	public override BrushSource Clone()
	{
		ChainedLink clone = new ChainedLink();
		if (CachedValue != null)
		{
			clone.CachedValue = CachedValue.Clone();
		}
		base.CopyTo(clone);
		return clone;
	}

	/// <summary>
	/// Stores the given source by reference, with no copy, unlike Clone.
	/// </summary>
	public override void Assign(BrushSource source)
	{
		CachedValue = source;
	}
}
