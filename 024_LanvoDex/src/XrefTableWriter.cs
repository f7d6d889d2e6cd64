/*
 * Writes to a stream while recording, for each content element, the stream position where its
 * entry begins. It then writes a table listing those positions and returns where the table starts.
 */
using LanvoDex.Annotations;

internal class XrefTableWriter : ColorFormatter
{
    internal LayoutEngine.EntryKind Options;

    private CachedTable offsets;

    public XrefTableWriter(System.IO.Stream stream)
        : base(stream)
    {
        offsets = new CachedTable();
        // Entry 0 is seeded with offset 0, so Count and the written count include it, while the
        // table loop starting at 1 skips it.
        offsets.lvj(0, 0);
    }

    public int Count
    {
        get
        {
            return offsets.lvf();
        }
    }

    public void RecordOffset(ContentElement element)
    {
        int num = 8;
        // The position is taken before the element's number is written, so it marks the start of
        // that entry.
        offsets.lvj(element.dhm(), (int)qhi().Position);
        int num2 = element.dhm();
        this.qhk(num2.ToString());
        qho(Pdf3DActivation.b("", num));
    }

    public void WriteHeader()
    {
        int num = 3;
        this.qhk(Pdf3DActivation.b("", num));
    }

    public int WriteXrefTable()
    {
        int num = 17;
        // Captured before any table text is written, this position is the value returned to the
        // caller.
        int num2 = (int)qhi().Position;
        qho(Pdf3DActivation.b("", num));
        this.qhk(Pdf3DActivation.b("", num));
        int num3 = offsets.lvf();
        qho(num3.ToString());
        qho(Pdf3DActivation.b("", num));
        for (int i = 1; i < offsets.lvf(); i++)
        {
            this.qhp(Pdf3DActivation.b("", num), offsets.lvm(i));
        }
        return num2;
    }
}
