internal class InheritedPaint : PaintBase, IPaintable
{
	#region Constructor

	public InheritedPaint()
	{
	}

	#endregion

	#region Methods

	/// <summary>
	/// The paint is looked up from the state in args on every call. The result therefore follows
	/// the current paint, not the paint at construction.
	/// </summary>
	public override ShaderBase Resolve(PaintArgs args)
	{
		PaintBase paint = args.GetState().GetCurrentPaint(args);
		return paint.Resolve(args);
	}

	public override void Visit(IBrush brush)
	{
	}

	/// <summary>
	/// It holds no state, so a new instance is a full copy.
	/// </summary>
	public override PaintBase Clone()
	{
		return new InheritedPaint();
	}

	public override LineStyles Transform(PaintArgs args)
	{
		PaintBase paint = args.GetState().GetCurrentPaint(args);
		return paint.Transform(args);
	}

	#endregion
}
