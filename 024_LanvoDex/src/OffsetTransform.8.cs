/// <summary>
/// Yields a new Envelope, keeping source.sgf(), with the builder's ywt value increased by
/// fsz().yix().
/// </summary>
internal class OffsetTransform : PipelineStage
{
    public override Envelope Transform(Envelope source)
    {
        EnvelopeBuilder builder = new EnvelopeBuilder(source);
        builder.ywr(builder.ywt() + fsz().yix());
        return new Envelope(source.sgf(), builder.yws());
    }

    protected override PipelineStage CreateInstance()
    {
        return new OffsetTransform();
    }
}
