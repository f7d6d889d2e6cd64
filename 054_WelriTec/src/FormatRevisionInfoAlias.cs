// Written from its callers: FormatRevisionInfo is another name of FormatRevision2 (the format before a tracked change, author, date).
// The docx readers construct it as FormatRevision2 (format, author, date) and assign it to WordAttrCollection.FormatRevision.
global using FormatRevisionInfo = FormatRevision2;
