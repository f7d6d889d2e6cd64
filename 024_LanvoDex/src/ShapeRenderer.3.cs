internal partial class ShapeRenderer : ShapeRendererBase
{
	[System.Runtime.CompilerServices.SpecialName]
	public Brush2 SourceShape()
	{
		return this.sourceBrush;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SourceShape(Brush2 value)
	{
		this.sourceBrush = value;
	}

	/// <summary>
	/// The ody call is paired with odz in the finally block, so the context is restored even when
	/// rendering throws.
	/// </summary>
	public override ShapeElement Render(RenderContext2 ctx)
	{
		ctx.aakp().ody(this.__ne629fa6598d732768f7c726b());
		try
		{
			Fill figure = ufw(ctx);
			ShapeGroup group = __n4a44dc15364204a80fe80e90().ufm(figure);
			if (this.SourceShape() != null)
			{
				System.Drawing.RectangleF srcSize = this.__ne629fa6598d732768f7c726b().amsi();
				// By default the source brush fills a rectangle of the shape's size at the origin.
				System.Drawing.RectangleF destSize = new System.Drawing.RectangleF(0.0F, 0.0F, srcSize.Width, srcSize.Height);

				System.Drawing.RectangleF bounds = this.SourceShape().asrd().amsi();
				if (!bounds.IsEmpty)
				{
					// Non-empty brush bounds are made relative to the shape's own rectangle: a
					// shape at (10,20) with bounds at (15,30,40,40) gives (5,10,40,40).
					destSize = new System.Drawing.RectangleF(bounds.X - srcSize.X, bounds.Y - srcSize.Y, bounds.Width, bounds.Height);
				}

				group.imh(this.SourceShape().asrd(ctx, destSize, figure, true));
			}

			__n4b227777d4dd1fc61c6f884f(ctx.aakp(), group);
			// The caller receives the result of oeb, not the group itself.
			ShapeElement animatedShape = __ne7f6c011776e8db7cd330b54().oeb(group, ctx.aako());
			return animatedShape;
		}
		finally
		{
			ctx.aakp().odz();
		}
	}

	protected override bool HasNamedAction()
	{
		// Holds only when ufl() exactly equals the string from PdfNamedAction.b.
		return this.__n4a44dc15364204a80fe80e90().ufl() == LanvoDex.Actions.PdfNamedAction.b("", 3);
	}
}
