internal class WmfTextExtractor : MetafilePlayer2 {
    private const int CommentEscape = 15;
    private System.Collections.Specialized.StringCollection strings;
    private WmfTextExtractor(byte[] A_0) : base(new PageContext2(A_0)) {
    }
    internal static System.Collections.Specialized.StringCollection ExtractStrings(byte[] A_0) {
        WmfTextExtractor a = new WmfTextExtractor(A_0);
        return a.Extract();
    }
    private System.Collections.Specialized.StringCollection Extract() {
        strings = new System.Collections.Specialized.StringCollection();
        ldd(default(System.Drawing.SizeF), false);
        return strings;
    }
    /// <summary>
    /// Collects strings from comment escapes and text-output records; always returns true so
    /// playback continues.
    /// </summary>
    protected override bool __n4b227777d4dd1fc61c6f884f() {
        if (ldk().aiad() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfEscape) {
            int escape = ldh().ReadInt16();
            int byteCount = ldh().ReadUInt16();
            if (escape == CommentEscape) {
                // The last character of the comment text is dropped, so the payload is expected to
                // carry a trailing terminator.
                string c = System.Text.Encoding.ASCII.GetString(ldh().ReadBytes(byteCount));
                if (c.Length != 0) {
                    strings.Add(c.Substring(0, c.Length - 1));
                }
            }
        }
        else if (ldk().aiad() == LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiWmfRecordType.WmfExtTextOut) {
            ldh().nwu();
            int length = ldh().ReadUInt16();
            int options = ldh().ReadInt16();
            // A nonzero options word means a rectangle follows, which must be skipped before the
            // characters.
            if (options != 0) {
                ldh().nww();
            }
            // Zero-length text records add nothing.
            if (length != 0) {
                strings.Add(System.Text.Encoding.ASCII.GetString(ldh().ReadBytes(length)));
            }
        }
        return true;
    }
}
