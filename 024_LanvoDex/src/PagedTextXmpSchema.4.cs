/// <summary>
/// Describes the paged-text XMP schema: it reports its schema type, supplies a namespace prefix and
/// URI, and exposes typed accessors for properties held in the metadata passed to the constructor.
/// Each accessor gets its value through a base-class lookup (GetStructure, GetIntegerValue or
/// GetArray). The property name for each lookup is produced at run time by
/// PdfNamedAction.DecryptString, from encoded text and a numeric argument.
/// </summary>
internal class PagedTextXmpSchema : LanvoDex.Xmp.XmpSchema
{
    public override LanvoDex.Xmp.XmpSchemaType SchemaType()
    {
        return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema;
    }

    protected override string NamespacePrefix()
    {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("\xf99b\xfd33\xfdb4\xfcc4\xfb01\xf8e6\xfe31\xf902\xfd9c\xfb4b\xf9c9\xf8d8\xf8fd\xfe6c\xfa8f\xf9e7\xf8a3", 2);
    }

    protected override string NamespaceUri()
    {
        return LanvoDex.Actions.PdfNamedAction.DecryptString("\xfed5\xfbfc\xfdab\xfa09", 0);
    }

    public XmpStructureValue Dimensions()
    {
        // The structure is requested with the Dimensions structure type.
        LanvoDex.Xmp.XmpStructure structure = GetStructure(LanvoDex.Actions.PdfNamedAction.DecryptString("\xfba9\xfa15\xfee5\xf803\xfb7a\xfa08\xfd7b\xf897\xf88c\xfe13\xf98b\xfdf8\xf84b\xfa75", 17), LanvoDex.Xmp.XmpStructureType.Dimensions);
        // The as cast yields null when the returned structure is not an XmpStructureValue, rather
        // than throwing.
        return structure as XmpStructureValue;
    }

    public int PageCount()
    {
        XmpIntegerValue value = GetIntegerValue(LanvoDex.Actions.PdfNamedAction.DecryptString("\xfba9\xfa15\xfee5\xf803\xfb7a\xfa08\xfd7b\xf897\xf88c\xfe13\xf98b\xfdf8\xf84b\xfa75", 17));
        return value.Value();
    }

    public void SetPageCount(int count)
    {
        XmpIntegerValue value = GetIntegerValue(LanvoDex.Actions.PdfNamedAction.DecryptString("\xfba9\xfa15\xfee5\xf803\xfb7a\xfa08\xfd7b\xf897\xf88c\xfe13\xf98b\xfdf8\xf84b\xfa75", 0));
        value.SetValue(count);
    }

    public XmpArray Tags()
    {
        // Tags is requested as an unordered Bag array, while Authors and Creators below are
        // requested as ordered Seq arrays.
        return GetArray(LanvoDex.Actions.PdfNamedAction.DecryptString("\xfe2c\xfaa9\xfdd9\xf902\xf83d\xfd13\xfaa2\xfec9\xf860\xff56\xf9a5\xfd58\xf8a0\xfd4f\xfbb7\xfdb9", 15), LanvoDex.Xmp.XmpArrayType.Bag);
    }

    public XmpArray Authors()
    {
        return GetArray(LanvoDex.Actions.PdfNamedAction.DecryptString("\xfe2c\xfaa9\xfdd9\xf902\xf83d\xfd13\xfaa2\xfec9\xf860\xff56\xf9a5\xfd58\xf8a0\xfd4f\xfbb7\xfdb9", 0), LanvoDex.Xmp.XmpArrayType.Seq);
    }

    public XmpArray Creators()
    {
        return GetArray(LanvoDex.Actions.PdfNamedAction.DecryptString("\xfe2c\xfaa9\xfdd9\xf902\xf83d\xfd13\xfaa2\xfec9\xf860\xff56\xf9a5\xfd58\xf8a0\xfd4f\xfbb7\xfdb9", 16), LanvoDex.Xmp.XmpArrayType.Seq);
    }

    /// <summary>
    /// The schema reads and writes through the metadata it is given, so it is created from within
    /// the library or by subclasses.
    /// </summary>
    protected internal PagedTextXmpSchema(LanvoDex.Xmp.XmpMetadata metadata)
        : base(metadata)
    {
    }
}
