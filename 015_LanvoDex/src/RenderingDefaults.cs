/// <summary>
/// Declares a subclass of RenderBase that adds no members of its own.
/// </summary>
internal class RenderingDefaults : RenderBase
{}
