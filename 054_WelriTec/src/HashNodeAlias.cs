// The storage item (a sorted list of named streams and sub-storages with a class id) is EmbeddedStorage
// (also aliased IPackageItem and ClassIdentifier); the digest over one (ContentHasher) takes it as HashNode.
global using HashNode = EmbeddedStorage;
// The global CompoundFile2 of CompoundFile2.cs was a third copy of CompoundStorage (under #if); the name is the
// Spire.CompoundFile.Doc compound file for the files that call it without the using.
global using CompoundFile2 = Spire.CompoundFile.Doc.CompoundFile2;
