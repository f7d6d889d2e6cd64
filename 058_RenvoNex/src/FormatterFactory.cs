// The .msg embedded-object formatter factory, in no copy; written from its caller KeyedSegment (FormatterFactory.Default()
// .Create(cursor, descriptor, items) -> INamed). Its twin OfficeFileTypes (the ArchiveEntry rendering) picks the handler by
// the object's type name property (Constants.ObjectTypeProperty / AlternateObjectTypeProperty: Acrobat, Excel, Word,
// PowerPoint, package) and the summary-information properties, and falls back to the generic OLE handler when the object
// names no type. Those property tags have no number in any copy (as the .msg tags under RENVONEX_UNKNOWN_TAGS), so the type
// cannot be read here and every object takes that fallback: the generic formatter ContentWriterBase (the object's whole
// storage as its data, its name from the "\u0002OlePres000" presentation stream).
internal sealed class FormatterFactory
{
    private static FormatterFactory instance;

    private FormatterFactory()
    {
    }

    internal static FormatterFactory Default()
    {
        if (instance == null)
        {
            instance = new FormatterFactory();
        }
        return instance;
    }

    internal INamed Create(IRangeCursor cursor, RenvoNex.EntryDescriptor descriptor, ItemCollection items)
    {
        return new ContentWriterBase();
    }
}
