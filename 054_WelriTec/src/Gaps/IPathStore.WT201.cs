// Written from its callers (session 27 WT201, for EncryptedStreamWriter and CompoundFile2, which create and open the streams
// of a storage through it; CompoundStorage2 declares the same two members): the stream members of IPathStore.
internal partial interface IPathStore
{
	NamedStream CreateStream(string name);

	NamedStream GetStream(string name);
}
