// Written from its callers: the table interface the readers name (RtfDocumentReader.LoadDocument, TextConverter, DocxReader.ReadBackground/.ReadSdtProperties, WordXmlReader.7.3) stands in no folder; its one built implementer is Table.
global using ITable = WelriTec.Table;
