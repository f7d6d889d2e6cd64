// Alias for a .doc type named under another name: ChunkInfo = FieldDescriptor (the Fld field character, MS-DOC 2.9.87, as the twin WordDocumentWriter2 and SubdocumentTable name it).
global using ChunkInfo = FieldDescriptor;
