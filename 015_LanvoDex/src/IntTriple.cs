/// <summary>
/// Three ints held as public fields of one value type.
/// </summary>
internal struct IntTriple
{
    public int First;
    public int Second;
    public int Third;
}
