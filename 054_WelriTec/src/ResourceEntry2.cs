/// <summary>
/// Pairs a ParentReference with a byte array; with the parameterless constructor, Data stays
/// ArrayComparer.ddh.
/// </summary>
internal class ResourceEntry2
{
    internal ParentReference Reference;
    internal byte[] Data = ArrayComparer.ddh;

    internal ResourceEntry2()
    {
    }

    internal ResourceEntry2(ParentReference reference, byte[] data)
    {
        this.Reference = reference;
        this.Data = data;
    }
}
