/// <summary>
/// Opacity and rotation are single-precision floats.
/// </summary>
internal interface IRunnableLayer : IDrawable
{
    [System.Runtime.CompilerServices.SpecialName]
    float Opacity();

    [System.Runtime.CompilerServices.SpecialName]
    float Rotation();
}
