/*
 * Renderable 2D transform exposing scale, shear, translation, rotation and raw elements, with
 * inversion, reset, multiplication, translation, assignment and point mapping.
 */
using System.Drawing.Drawing2D;

internal interface ITransformMatrix : IRenderable
{
    [System.Runtime.CompilerServices.SpecialName]
    float Scale();

    [System.Runtime.CompilerServices.SpecialName]
    float ShearX();

    [System.Runtime.CompilerServices.SpecialName]
    float ShearY();

    [System.Runtime.CompilerServices.SpecialName]
    float TranslateX();

    [System.Runtime.CompilerServices.SpecialName]
    float TranslateY();

    [System.Runtime.CompilerServices.SpecialName]
    float Rotation();

    [System.Runtime.CompilerServices.SpecialName]
    float[] Elements();

    ITransformMatrix Inverse();

    void Reset();

    void Multiply(ITransformMatrix matrix);

    /// <summary>
    /// MatrixOrder chooses whether the argument is prepended or appended to this matrix.
    /// </summary>
    void MultiplyWith(ITransformMatrix matrix, MatrixOrder order);

    void Translate(float dx, float dy);

    void Assign(ITransformMatrix matrix);

    /// <summary>
    /// The mapped point comes back through out parameters.
    /// </summary>
    void TransformPoint(float x, float y, out float resultX, out float resultY);
}
