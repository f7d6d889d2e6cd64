/*
 * A writable dictionary value whose saving and hashtable conversion both go through
 * DictionarySerializer. Both share one PropertyIndexMap, and ResolveIndex fills that map with
 * key-to-index entries.
 */
using System.Collections;
using System.IO;

internal sealed class CachedPropertyTable : DictionaryValue
{
	private readonly PropertyIndexMap indexMap = new PropertyIndexMap();

	public override bool IsReadOnly
	{
		get { return false; }
	}

	public CachedPropertyTable(NameToken2 token) : base(token)
	{
		Initialize();
	}

	public override void Save(Stream stream)
	{
		DictionarySerializer serializer = new DictionarySerializer();
		serializer.Write(GetSource(), GetEntries(), indexMap, stream);
	}

	public override Hashtable ToHashtable()
	{
		DictionarySerializer serializer = new DictionarySerializer();
		return serializer.Read(GetSource(), indexMap, GetSource().GetPosition());
	}

    /// <summary>
    /// A new key gets the current map count as its index, so keys are numbered 0, 1, 2 in order of
    /// first sight. A repeated key returns its stored index.
    /// </summary>
    protected override int ResolveIndex(int key)
    {
        if (indexMap.Contains(key))
        {
            return (int)indexMap[key];
        }
        int num = indexMap.GetCount();
        indexMap.Add(key, num);
        return num;
    }
}
