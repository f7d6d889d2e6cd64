/// <summary>
/// Holds a Percent that starts as new Percent(). Each CreateValue call wraps its current Angle in a
/// new sprἭ, so SetValue affects only later results.
/// </summary>
internal class VectorPropertyValue : PropertyValueBase
{
    private Percent value = new Percent();

    public Percent Value()
    {
        return value;
    }

    public void SetValue(Percent newValue)
    {
        value = newValue;
    }

    public override IMeasureSource CreateValue()
    {
        return new sprἭ(value.Angle);
    }
}
