/// <summary>
/// Extends RenderContext2 with Emit overloads for a point, a vector, a triangle, or no argument.
/// </summary>
internal interface IEmitter : RenderContext2
{
    void Emit(Point2D point);
    void Emit(Vector2 vector);
    void Emit(TrianglePoints triangle);
    void Emit();
}
