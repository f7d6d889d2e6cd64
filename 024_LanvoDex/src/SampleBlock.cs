/// <summary>
/// Eight 64-bit signed samples, each held in its own field rather than in an array.
/// </summary>
internal struct SampleBlock
{
    public long Sample0;

    public long Sample1;

    public long Sample2;

    public long Sample3;

    public long Sample4;

    public long Sample5;

    public long Sample6;

    public long Sample7;
}
