// The ins/del revision of a run or row is RevisionMark to the readers that create it (WordXmlReader,
// RtfReader.23, DocumentConverter: format.InsertRevision = new RevisionMark(EditRevisionType.Insertion, author, time)) and to
// FieldValueWriter's revision writes; the property it is stored in (CharacterFormat/RowFormat InsertRevision, DeleteRevision)
// is typed EditRevision: one class.
global using RevisionMark = EditRevision;
// The storage item (a sorted list of named streams and sub-storages with a class id) is EmbeddedStorage: OleEmbeddedObject
// saves one through the compound-file writer (new CompoundFileReader(storage)); the built CompoundStorage takes it by that
// name, ShapeZOrderWriter's pending lists as IPackageItem, and files not built (OleShapeImporter, Sprint, CustomXmlSerializer,
// DocumentImageExporter ...) as ClassIdentifier or IPackageItem: (Guid) constructor, Count/GetKey/GetByIndex, class id.
global using IPackageItem = EmbeddedStorage;
global using ClassIdentifier = EmbeddedStorage;
