// Interface held by no folder: the mark of the records whose data and length their readers set from outside
// (the CONTINUE record BinaryRecord and the MSODRAWING record MsoDrawingRecord2); nothing calls through it.
internal interface IIndexSetter
{
}
