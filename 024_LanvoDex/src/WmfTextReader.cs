/// <summary>
/// Collects the text strings from WMF bytes. ReadTexts builds a reader over the data, and
/// CollectTexts makes a new collection before luy plays the records. The ParseRecords override adds
/// text from comment escapes and from ExtTextOut records, in the order it meets them.
/// </summary>
internal class WmfTextReader : MetafileRecordHandler
{
    /// <summary>
    /// Escape function value for a WMF comment (MFCOMMENT).
    /// </summary>
    private const int CommentEscapeFunction = 15;
    private System.Collections.Specialized.StringCollection texts;
    private WmfTextReader(byte[] data) : base(new PageInfo(data))
    {
    }
    internal static System.Collections.Specialized.StringCollection ReadTexts(byte[] data)
    {
        WmfTextReader reader = new WmfTextReader(data);
        return reader.CollectTexts();
    }
    private System.Collections.Specialized.StringCollection CollectTexts()
    {
        // Must be set before luy, because ParseRecords adds into this collection while the records
        // play.
        texts = new System.Collections.Specialized.StringCollection();
        luy(default(System.Drawing.SizeF), false);
        return texts;
    }
    protected override bool ParseRecords()
    {
        if (lvf().aisl() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfEscape)
        {
            // The escape function and the payload byte count are read in this order, one after the
            // other.
            int escapeFunction = lvc().ReadInt16();
            int byteCount = lvc().ReadUInt16();
            if (escapeFunction == CommentEscapeFunction)
            {
                string text = System.Text.Encoding.ASCII.GetString(lvc().ReadBytes(byteCount));
                // The last byte of the comment payload is dropped, so an empty payload adds
                // nothing.
                if (text.Length != 0)
                {
                    texts.Add(text.Substring(0, text.Length - 1));
                }
            }
        }
        else if (lvf().aisl() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfExtTextOut)
        {
            lvc().ooo();
            int length = lvc().ReadUInt16();
            int options = lvc().ReadInt16();
            // A non-zero options value makes oor run before the string is read, so the string
            // bytes start after whatever oor reads.
            if (options != 0)
            {
                lvc().oor();
            }
            // An empty string adds nothing. ASCII decoding turns bytes above 127 into '?'.
            if (length != 0)
            {
                texts.Add(System.Text.Encoding.ASCII.GetString(lvc().ReadBytes(length)));
            }
        }
        return true;
    }
}
