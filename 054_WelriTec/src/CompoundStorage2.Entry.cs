// Written from its callers (the IPathStore callers EncryptedStreamWriter and CompoundStorage2.CopyFrom,
// and the IItemsHolder callers, RecreateStorageTree): the IPathStore and IItemsHolder names of the storage's own members
// (Enter = OpenStorage, Create = CreateStorage, Exists = ContainsChild, Names = StreamNames, Folders = StorageNames,
// Path = Name, Entry = GetEntry; Remove deletes the child stream or storage of that name).
internal partial class CompoundStorage2
{
	public CompoundEntry Entry()
	{
		return GetEntry();
	}

	public IPathStore Enter(string name)
	{
		return OpenStorage(name);
	}

	public IPathStore Create(string name)
	{
		return CreateStorage(name);
	}

	public void Remove(string name)
	{
		if (_children[name] is CompoundStorage2)
		{
			DeleteStorage(name);
		}
		else
		{
			DeleteStream(name);
		}
	}

	public bool Exists(string name)
	{
		return ContainsChild(name);
	}

	public string[] Names()
	{
		return StreamNames;
	}

	public string[] Folders()
	{
		return StorageNames;
	}

	public string Path()
	{
		return Name;
	}
}
