/// <summary>
/// Abstract base whose subclasses each produce an IMeasureSource through CreateValue.
/// </summary>
internal abstract class PropertyValueBase
{
    public abstract IMeasureSource CreateValue();
}
