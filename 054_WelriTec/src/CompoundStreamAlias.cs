// The stream an IPathStore creates or opens (CreateStream/GetStream: EncryptedStreamWriter, CompoundFile2,
// DocumentDecryptor.3, EncryptionHandler) is CompoundStream to those callers and NamedStream to the storage that makes it
// (CompoundStorage2.CreateStream/GetStream): one class. The storage itself is IPathStore (CompoundFile2.Root()/RootStorage(),
// IPackage.Root()), the name CompoundStorage2 and IPackageWriter give it.
global using CompoundStream = NamedStream;
