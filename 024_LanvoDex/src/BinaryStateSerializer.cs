/// <summary>
/// Writes the owner's data to a stream, or builds a Hashtable from the owner's keys, through
/// ActionStreamWriter. Both calls share one indexMap, which LookupIndex fills, so an index stays
/// the same across calls on one instance.
/// </summary>
internal sealed class BinaryStateSerializer : ResourceSerializer
{
    private readonly HostContext indexMap = new HostContext();

    public BinaryStateSerializer(ActionContext context) : base(context)
    {
        Initialize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsReadOnly()
    {
        return false;
    }

    public override void Serialize(System.IO.Stream stream)
    {
        ActionStreamWriter streamWriter = new ActionStreamWriter();
        streamWriter.Write(GetOwner(), GetData(), indexMap, stream);
    }

    public override System.Collections.Hashtable SaveState()
    {
        ActionStreamWriter streamWriter = new ActionStreamWriter();
        return streamWriter.CreateTable(GetOwner(), indexMap, GetOwner().GetKeys());
    }

    protected override int LookupIndex(int key)
    {
        if (indexMap.ContainsKey(key))
        {
            return (int)indexMap.GetValue(key);
        }
        else
        {
            // An unseen key gets the current count, so keys get 0, 1, 2 in the order they are
            // first looked up; a repeated key returns its stored index.
            int index = indexMap.GetCount();
            indexMap.Add(key, index);
            return index;
        }
    }
}
