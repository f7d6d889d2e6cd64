// Written from its callers (RichTextRun.Parse makes a run of each kind from the header/footer codes &A &D &F &G
// &N &P &T &Z and plain text; PageWriter writes each kind, PageSetup2 gives the default font to all but pictures): the kind
// of a run of a header or footer. No file stores the number: fresh values in PageWriter's order.
internal enum OutlineLevel
{
    Text = 0,
    PageNumber = 1,
    PageCount = 2,
    Date = 3,
    Time = 4,
    SheetName = 5,
    FileName = 6,
    FilePath = 7,
    Picture = 8
}
