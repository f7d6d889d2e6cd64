/// <summary>
/// Wraps a shading definition as a PDF shading resource. The constructor builds a ShadingPattern
/// from two of the definition's values and a rectangle between two of its corner points. Write goes
/// through WriteShading, which sends an integer 2, the rectangle and two name entries to the
/// visitor between aaft and aafu, then lets the pattern write itself.
/// </summary>
internal class PdfShadingPattern : ActionBase2
{
	DocumentContext context;
	ShadingDefinition shading;
	System.Drawing.RectangleF bounds;
	internal ShadingPattern pattern;

	public PdfShadingPattern(DocumentContext context, ShadingDefinition shading)
		: base(context)
	{
		this.shading = shading;
		this.pattern = new ShadingPattern(context, shading.akev(), shading.akeu());
		this.context = context;

		// Width and height are corner differences: akex (10, 20) and akew (110, 70) give a 100 by
		// 50 rectangle at (10, 20).
		this.bounds = new System.Drawing.RectangleF(shading.akex().X, shading.akex().Y,
			shading.akew().X - shading.akex().X, shading.akew().Y - shading.akex().Y);
	}

	internal override LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType GetResourceType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfResourceType.Shading;
	}

	internal void WriteShading(ActionVisitor visitor)
	{
		int key = 2;

		visitor.agqw(this);
		visitor.aaft();

		visitor.aafo(LanvoDex.Actions.PdfNamedAction.b("", key), 2);
		visitor.aafo(LanvoDex.Actions.PdfNamedAction.b("", key), this.bounds);

		visitor.aafp(LanvoDex.Actions.PdfNamedAction.b("", key), LanvoDex.Actions.PdfNamedAction.b("", key));
		visitor.aafp(LanvoDex.Actions.PdfNamedAction.b("", key), this.pattern.naz());

		visitor.aafu();
		visitor.agqx();

		this.pattern.__nb17ef6d19c7a5b1ee83b907c(visitor);
	}

	public override void Write(ActionVisitor visitor)
	{
		this.WriteShading(visitor);
	}

	protected int GetComponentCount()
	{
		return 2;
	}
}
