// Written from its callers (session 27 WT189, for the compound-file writers OleStorage.WriteDirectory and CompoundFile2.BuildTree
// (internal.gen.cs), and PropertyDigest): the class id of a storage, written into its directory entry.
using System;

internal partial class EmbeddedStorage
{
	internal Guid GetClassId()
	{
		return Id;
	}
}
