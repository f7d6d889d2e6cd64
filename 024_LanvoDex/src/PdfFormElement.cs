/*
 * Writes numbered entries to a stream and keeps each entry's stream offset in a PageIndex2 table.
 * WriteSection then writes out that table. The constructor seeds slot 0, WriteEntry adds one slot
 * per canvas, and WriteSection returns the stream position where the section began.
 */
using System.IO;
using System.Xml.XPath;
using Spire.Common;

internal class PdfFormElement : NumberFormatter2
{
    internal PdfObjectRegistry.ObjectKind kind;

    private PageIndex2 offsets;

    #region 构造函数

    public PdfFormElement(Stream stream)
        : base(stream)
    {
        offsets = new PageIndex2();
        // Seeding slot 0 makes real entries start at 1. The loop in WriteSection starts at 1 to
        // skip this slot.
        offsets.alah(0, 0);
    }
    #endregion

    #region 属性

    [System.Runtime.CompilerServices.SpecialName]
    public int EntryCount()
    {
        return offsets.alaj();
    }

    #endregion

    public void WriteEntry(PdfCanvasBase canvas)
    {
        int key = 3;
        // The position is captured before anything is written, so the stored offset points at the
        // entry's first byte.
        offsets.alah(canvas.ntb(), (int)acsc().Position);
        int num = canvas.ntb();
        acsh(num.ToString());
        acsf(LanvoDex.Actions.PdfNamedAction
        .b("", key));
    }

    public void WriteTrailer()
    {
        int key = 17;
        acsh(LanvoDex.Actions.PdfNamedAction
        .b("", key));
    }

    public int WriteSection()
    {
        int key = 1;
        int result = (int)acsc().Position;
        acsf(LanvoDex.Actions.PdfNamedAction
        .b("", key));
        acsh(LanvoDex.Actions.PdfNamedAction
        .b("", key));
        // The count written here includes the seeded slot 0: two WriteEntry calls give 3.
        int count = offsets.alaj();
        acsf(count.ToString());
        acsf(LanvoDex.Actions.PdfNamedAction
        .b("", key));
        for (int index = 1; index < offsets.alaj(); index++)
        {
            acse(LanvoDex.Actions.PdfNamedAction
            .b("", key), offsets.alam(index));
        }
        return result;
    }
}
