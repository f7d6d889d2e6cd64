// Session 27 WT189. The ins/del revision of a run or row is RevisionMark to the readers that create it (WordXmlReader,
// RtfReader.23, DocumentConverter: format.InsertRevision = new RevisionMark(EditRevisionType.Insertion, author, time)) and to
// FieldValueWriter's revision writes; the property it is stored in (CharacterFormat/RowFormat InsertRevision, DeleteRevision)
// is typed EditRevision: one class.
global using RevisionMark = EditRevision;
