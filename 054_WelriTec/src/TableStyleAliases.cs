// Two built readers (RtfDocumentReader.ParseTokens, TextBoxParser.39) name the table style TableStyleDefinition; TableStyle2 is the
// table style the readers create.
global using TableStyleDefinition = TableStyle2;
