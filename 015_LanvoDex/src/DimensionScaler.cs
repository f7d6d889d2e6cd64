/// <summary>
/// Multiplies the base of a Magnitude built from the dimension by the factor from GetScale(), and
/// returns a new Dimension with the input's unit.
/// </summary>
internal class DimensionScaler : Transform
{
    public override Dimension Scale(Dimension dimension)
    {
        Magnitude vector = new Magnitude(dimension);
        vector.SetValue(vector.GetBase() * GetScale().GetFactor());
        return new Dimension(dimension.GetUnit(), vector.GetValue());
    }

    protected override Transform Clone()
    {
        return new DimensionScaler();
    }
}
