/// <summary>
/// Two Apply overloads: one writes to a ShapeWriter, the other returns an IShapeEffect.
/// </summary>
internal interface IFormatter
{
    void Apply(ShapeWriter A_0, ActionContext A_1);

    IShapeEffect Apply(ActionContext A_0);
}
