/*
 * Gathers the text stored in a WMF metafile into a StringCollection. ReadStrings wraps the bytes
 * in a reader and calls Collect, which must create the collection before playback starts through
 * lva so that AdvanceRecord can append to it. Only comment escapes and ExtTextOut records add
 * strings.
 */
using System.Collections.Specialized;
using System.Text;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileStringReader : MetafilePlayerBase
{
    const int MfCommentEscape = 15;
    StringCollection strings;

    MetafileStringReader(byte[] data) :
        base(new PageContext3(data))
    { }

    internal static StringCollection ReadStrings(byte[] data)
    {
        MetafileStringReader reader = new MetafileStringReader(data);
        return reader.Collect();
    }

    StringCollection Collect()
    {
        strings = new StringCollection();
        lva(new System.Drawing.SizeF(), false);
        return strings;
    }

    protected override bool AdvanceRecord()
    {
        if (lvh().aisw() == GdiWmfRecordType.WmfEscape)
        {
            int function = lve().ReadInt16();
            int size = lve().ReadUInt16();
            if (function == MfCommentEscape)
            {
                // Each nonempty comment loses its final character, so a 5-byte payload yields a
                // 4-character string.
                string comment = Encoding.ASCII.GetString(lve().ReadBytes(size));
                if (comment.Length > 0)
                    strings.Add(comment.Substring(0, comment.Length - 1));
            }
        }
        else if (lvh().aisw() == GdiWmfRecordType.WmfExtTextOut)
        {
            lve().oop();
            int count = lve().ReadUInt16();
            int options = lve().ReadInt16();
            // A nonzero options value leads to a call to lve().oos() before the text is read, and
            // a zero count adds no string.
            if (options != 0)
                lve().oos();
            if (count != 0)
                strings.Add(Encoding.ASCII.GetString(lve().ReadBytes(count)));
        }
        return true;
    }
}
