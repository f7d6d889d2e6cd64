/// <summary>
/// Both overloads take the same source and differ only in the kind of context.
/// </summary>
internal interface IRenderer
{
	void Apply(ActionSource source, DrawContext context);

	void Apply(ActionSource source, RenderContext4 context);
}
