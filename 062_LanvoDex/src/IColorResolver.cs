// The run colour resolver of the 062 shape text path (062 PenResolver implements it over the shape's theme element; 062 ShapeContext.CreateLine hands it to ColorSchemeResolver): a run's fill colour and its outline colour.
internal interface IColorResolver
{
    ArgbColor Resolve(RunProperties properties);

    ArgbColor ResolveOutline(RunProperties properties);
}
