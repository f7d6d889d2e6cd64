/// <summary>
/// A renderable with a float opacity and rotation, each read through a SpecialName method.
/// </summary>
internal interface IRunnableLayer : IRenderable
{
    [System.Runtime.CompilerServices.SpecialName]
    float Opacity();

    [System.Runtime.CompilerServices.SpecialName]
    float Rotation();
}
