// Type name joins found by slice B (PDF core from 015): each pair lined up across the copies.
// 015 PdfDictionary raises BeginSave/EndSave with (sender, SavePdfPrimitiveEventArgs = ItemEventArgs): 062's ItemEventHandler.
global using ChangedEventHandler = global::ItemEventHandler;
// The PDF null primitive: 015 names it PdfNull, 024 PdfNullValue.
global using PdfNull = global::PdfNullValue;
// The record field helper: 024 DataRecord calls ActionIo.hne/hnd/hnc exactly where its copies SaveState and
// ClipData call BinaryHelper.ReadUInt16/ReadUInt32/Write (hyo/hyn/hym), field for field.
global using ActionIo = global::BinaryHelper;
