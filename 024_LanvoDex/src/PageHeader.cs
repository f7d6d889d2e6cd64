/// <summary>
/// Checks and builds the header of a page record. CreateDefault makes a template header;
/// ReadAndValidate passes a fresh template and the reader to DefaultHeader.tok and throws when it
/// returns false. The HeaderBlock override starts from the template and sets vrs to moe()'s count;
/// ContentBlock is the body.
/// </summary>
internal class PageHeader
    : RecordBase4
{
    public static DefaultHeader CreateDefault()
    {
        DefaultHeader header = new DefaultHeader();
        header.ton(0);
        header.tol(61720);
        return header;
    }

    protected override void ReadAndValidate(System.IO.BinaryReader A_0)
    {
        int messageId = 6;
        if (!DefaultHeader.tok(PageHeader.CreateDefault(), A_0))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
    }

    protected override HeaderBlock __n5feceb66ffc86f38d952786c()
    {
        HeaderBlock header = PageHeader.CreateDefault().tol();
        header.vrs((short)moe().Count);
        return header;
    }

    protected override RecordBase2 NewBody()
    {
        return new ContentBlock();
    }
}
