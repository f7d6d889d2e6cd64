/*
 * Handles a record by adding the object-table entry at the given index to the context's current
 * target.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.Markup;

internal class ObjectRecordHandler : RecordHandler
{
    protected override void Handle(ReaderContext context, int index)
    {
        ObjectTable table = context.GetObjectTable();
        context.GetTarget().Add(table.GetItem(index));
    }
}
