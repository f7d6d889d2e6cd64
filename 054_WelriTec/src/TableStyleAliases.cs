// Two built readers (RtfDocumentReader.ParseTokens, DocxReader.ReadCoreProperties) name the table style TableStyleDefinition; TableStyle2 is the
// table style the readers create.
global using TableStyleDefinition = TableStyle2;
