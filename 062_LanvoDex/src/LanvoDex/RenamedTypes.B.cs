// Type name joins found by slice B (PDF core from 015): each pair lined up across the copies.
// 015 PdfDictionary raises BeginSave/EndSave with (sender, SavePdfPrimitiveEventArgs = ItemEventArgs): 062's ItemEventHandler.
global using ChangedEventHandler = global::ItemEventHandler;
// The PDF null primitive: 015 names it PdfNull, 024 PdfNullValue.
global using PdfNull = global::PdfNullValue;
// The record field helper: 024 DataRecord calls ActionIo.hne/hnd/hnc exactly where its copies SaveState and
// ClipData call BinaryHelper.ReadUInt16/ReadUInt32/Write (hyo/hyn/hym), field for field.
global using ActionIo = global::BinaryHelper;
// The loaded document: 015 holds it as LoadedDocument (what PdfDocument.LoadFrom* creates), EditablePdfDocument,
// LoadedPdfDocument and PdfFileDocument: the same class (base PdfDocumentBase, IDisposable; the same six
// constructors filename/bytes/stream with and without password). One copy is compiled (LanvoDex.B.props).
global using EditablePdfDocument = global::LoadedDocument;
global using LoadedPdfDocument = global::LoadedDocument;
global using PdfFileDocument = global::LoadedDocument;
// 062 XFAForm(sprἠ document, PdfDictionary) is 015 XFAForm(EditablePdfDocument document, PdfObjectDictionary).
global using sprἠ = global::LoadedDocument;
