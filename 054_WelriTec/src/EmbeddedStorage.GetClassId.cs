// Written from its callers (the compound-file writer CompoundStorage.BuildEntries and the digest
// ContentHasher.2): the class id of a storage, written into its directory entry.
using System;

internal partial class EmbeddedStorage
{
	internal Guid GetClassId()
	{
		return Id;
	}
}
