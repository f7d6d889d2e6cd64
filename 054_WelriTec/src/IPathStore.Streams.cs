// Written from its callers (EncryptedStreamWriter and CompoundFile2, which create and open the streams
// of a storage through it, and CompoundStorage2.CopyFrom, which copies one storage into a new child; CompoundStorage2, the
// storage of the compound file CompoundFile2, implements it): the stream members of IPathStore.
internal partial interface IPathStore
{
	NamedStream CreateStream(string name);

	NamedStream GetStream(string name);

	void WriteStream(NamedStream stream);

	void CopyFrom(IPathStore source);
}
