// IStoreReader as the .msg storage entry implements it: the record lookup and revision the class
// has under its own names (FindEntry, Revision()).
internal partial class QualifiedTypeName
{
	IRecordHeader IStoreReader.GetRecord(string name)
	{
		return FindEntry(name);
	}

	int IStoreReader.Revision
	{
		get { return Revision(); }
	}
}
