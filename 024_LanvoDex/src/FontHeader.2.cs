/*
 * Holds a font header table. Read pulls its fields from a ByteSource in a fixed order, and Write
 * emits them in that same order through a FontWriter, so the two sequences must stay aligned. Two
 * properties interpret stored fields: one as a hidden flag, and the low bits of another as a
 * FontStyle.
 */
using System;
using System.Drawing;

internal partial class FontHeader : FontTableBase
{
    internal bool IsHidden
    {
        get
        {
            // Only a stored 0 reads as hidden, and any other value reads as visible.
            return ahfj == 0 ? true : false;
        }
        set
        {
            this.ahfj = (Int16)(value == true ? 0 : 1);
        }
    }

    internal FontStyle GetFontStyle
    {
        get
        {
            FontStyle style = FontStyle.Regular;

            // Bits 1, 2 and 4 map to Bold, Italic and Underline, and other bits are ignored; for
            // example, 5 gives Bold and Underline.
            style |= ((ahfl & 1) != 0 ? FontStyle.Bold : 0);
            style |= ((ahfl & 2) != 0 ? FontStyle.Italic : 0);
            style |= ((ahfl & 4) != 0 ? FontStyle.Underline : 0);

            return style;
        }
    }

    internal static FontHeader Read(ByteSource br)
    {
        FontHeader item = new FontHeader();
        item.ahfq = br.abfe();

        // Input whose first or fourth field differs from the expected constant is refused with
        // NotSupportedException.
        if (item.ahfq != 65536)
        {
            throw new System.NotSupportedException();
        }

        item.ahfo = br.abfe();
        item.ahfe = br.abfe();
        item.ahfm = br.abfe();

        if (item.ahfm != 1594834165)
        {
            throw new System.NotSupportedException();
        }

        item.ahfg = br.abfg();
        item.ahfp = br.abfg();
        item.ahff = br.abfh();
        item.ahfn = br.abfh();
        item.ahfs = br.abff();
        item.ahfu = br.abff();
        item.ahfr = br.abff();
        item.ahft = br.abff();
        item.ahfl = br.abfg();
        item.ahfk = br.abfg();
        item.ahfh = br.abff();
        item.ahfj = br.abff();
        item.ahfi = br.abff();

        return item;
    }

    internal override void Write(FontWriter bw)
    {
        bw.abex(ahfq);
        bw.abex(ahfo);
        bw.abex(ahfe);
        bw.abex(ahfm);

        bw.abez((int)ahfg);
        bw.abez((int)ahfp);
        bw.abex(ahff);
        bw.abex(ahfn);

        bw.abey(ahfs);
        bw.abey(ahfu);
        bw.abey(ahfr);
        bw.abey(ahft);

        bw.abez((int)ahfl);
        bw.abez((int)ahfk);
        bw.abey(ahfh);
        bw.abey(ahfj);
        bw.abey(ahfi);
    }
}
