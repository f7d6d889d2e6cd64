// Type names the code calls under another name (session 19 MR2): the TABID record (MS-XLS 0x013D, the sheet id
// array RecordFactory makes for 317) is WordArrayRecord ([RecordType(TBIFFRecord.TabId)], ushort values).
global using TabIdRecord = global::WordArrayRecord;
