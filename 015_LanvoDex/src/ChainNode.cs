/// <summary>
/// Singly linked node pairing a ChainItem with ChainData; the constructor fixes the pair, while
/// SetNext can relink the successor at any time.
/// </summary>
internal class ChainNode
{

public ChainNode(ChainItem A_0, ChainData A_1)
{
this.item = A_0;
this.data = A_1;
}

private ChainItem item;

public virtual ChainItem GetItem()
{
return item;
}

private ChainData data;

public virtual ChainData GetData()
{
return data;
}

internal ChainNode GetNext()
{
return next;
}

internal void SetNext(ChainNode A_0)
{
next = A_0;
}
private ChainNode next;

}
