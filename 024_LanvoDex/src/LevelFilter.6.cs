/// <summary>
/// Rebuilds each color keeping its kind, components and tag, with one byte set to 255 times the
/// filter's parameter.
/// </summary>
internal class LevelFilter : Filter
{
    public override FilterColor Apply(FilterColor color)
    {
        return new FilterColor(color.GetKind(), ByteConverter.ClampToByte(255d * GetParameter().GetValue()), color.GetComponents(), color.GetTag());
    }

    protected override Filter CreateCopy()
    {
        return new LevelFilter();
    }
}
