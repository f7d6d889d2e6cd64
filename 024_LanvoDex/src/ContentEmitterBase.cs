/// <summary>
/// Draws a glyph or font face through the abstract Draw. The Apply overloads wrap a glyph index in
/// GlyphId and supply a new GraphicsState3 when none is given. ApplyObject copies the incoming
/// state into a fresh one with some values moved between setters, then adjusts it through one of
/// two sources, depending on whether the stream's value matches FontInfoProvider's. It asks the
/// stream for a Diagram and calls Draw with the stored context only when one is returned.
/// </summary>
internal abstract class ContentEmitterBase : IDrawApplier
{
	// Fields
	private DocumentContext4 context;

	protected abstract void Draw(GraphicsState3 state, Diagram diagram, DocumentContext4 context);

	// Constructor
	public ContentEmitterBase(DocumentContext4 context)
	{
		this.context = context;
	}

	// Methods
	public void Apply(ContentStream4 stream,int glyph)
	{
		this.Apply(stream,glyph,new GraphicsState3());
	}

	public void Apply(ContentStream4 stream,int glyph,GraphicsState3 state)
	{
		this.ApplyObject(stream,new GlyphId(glyph),state);
	}

	public void Apply(ContentStream4 stream,FontFace2 face)
	{
		this.ApplyObject(stream,face,new GraphicsState3());
	}

	public void ApplyObject(ContentStream4 stream,FontFace2 face,GraphicsState3 state)
	{
		Diagram diagram;
		GraphicsState3 adjusted;
		adjusted = new GraphicsState3();
		adjusted.uij(state.uii());
		adjusted.uil(state.uik());
		adjusted.uik(state.uij());
		adjusted.uii(state.uim());
		adjusted.uim(state.uin());
		adjusted.uio(state.uio());
		if(!(stream.__n8527a891e224136950ff32ca().__n4fc82b26aecb47d2868c4efb() == FontInfoProvider.ogy().__n4fc82b26aecb47d2868c4efb()))
		{
			adjusted = stream.__n785f3ec7eb32f30b90cd0fcf().__n6b51d431df5d7f141cbececc().uio(adjusted);
		}
		else
		{
			adjusted = ((FontMetrics2) stream.__n785f3ec7eb32f30b90cd0fcf()).ojn(face).uio(adjusted);
		}
		diagram = this.GetDiagram(stream,face,adjusted);
		if(diagram != null)
		{
			this.Draw(adjusted,diagram,this.context);
		}
	}
								

	private Diagram GetDiagram(ContentStream4 stream,FontFace2 face,GraphicsState3 state)
	{
		return stream.__n6b51d431df5d7f141cbececc(face);
	}
}
