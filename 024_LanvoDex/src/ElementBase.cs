/// <summary>
/// Extends IMatrixBase with a paint getter, a rotation read, a scale write, and DrawPath, which
/// draws into a RenderPath at a given x and y.
/// </summary>
internal interface ElementBase : IMatrixBase
{
    [System.Runtime.CompilerServices.SpecialName]
    ILevelState GetPaint();

    [System.Runtime.CompilerServices.SpecialName]
    float get_Rotation();

    [System.Runtime.CompilerServices.SpecialName]
    void SetScale(float value);

    void DrawPath(RenderPath g, float xPosition, float yPosition);
}
