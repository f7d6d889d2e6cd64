/// <summary>
/// Turns a byte range into formula text through one of two helpers sharing the workbook context; a
/// context check on every call picks the helper, and SetOptions sets one flag on both.
/// </summary>
internal class TextEncoder
{
private FormulaDecoder decoder;
private FormulaPrinter2 printer;
private WorkbookContext context;
internal TextEncoder(WorkbookContext workbookContext)
{
context = workbookContext;
decoder = new FormulaDecoder(workbookContext);
printer = new FormulaPrinter2(workbookContext);
}
internal void SetOptions(bool enabled)
{
decoder.Enabled = enabled;
printer.useFastPath = enabled;
}
internal string Encode(int size, byte[] data, int offset, int count, bool flag)
{
// Fills in -1 as the extra argument.
return Encode(size, -1, data, offset, count, flag);
}
internal string Encode(int size, int extra, byte[] data, int offset, int count, bool flag)
{
if (context.rgl().adcb())
{
return printer.DecodeFormula(size, extra, data, offset, count, flag);
}
return decoder.ParseFormulaAt(size, extra, data, offset, count, flag);
}
}
