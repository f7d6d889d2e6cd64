internal partial class sprἱ : System.IDisposable {
    /// <summary>
    /// Reads two attributes of the element the reader is on and turns each recognized keyword into
    /// an integer code on A_1; a missing, empty or unmatched value leaves FrameHorizontalPos or
    /// FrameVerticalPos as it was.
    /// </summary>
    private void ReadFramePosition(System.Xml.XmlReader A_0, WelriTec.Formatting.ParagraphFormat A_1) {
        string attribute_raw = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 12), namespaceUris[WelriTec.BookmarkStart.b("", 12)]);
        if (attribute_raw != null && attribute_raw != string.Empty) {
            if (attribute_raw == WelriTec.BookmarkStart.b("", 12)) {
                A_1.FrameHorizontalPos = 1;
            }
            else if (attribute_raw == WelriTec.BookmarkStart.b("", 12)) {
                A_1.FrameHorizontalPos = 2;
            }
            else if (attribute_raw == WelriTec.BookmarkStart.b("", 12)) {
                // Two different keywords both give horizontal code 0, so once read, a 0 can't tell
                // them apart.
                A_1.FrameHorizontalPos = 0;
            }
            else if (attribute_raw == WelriTec.BookmarkStart.b("", 12)) {
                A_1.FrameHorizontalPos = 0;
            }
        }
        // The vertical attribute is read independently of the horizontal one, so either may be set
        // while the other is absent; its codes run 0 to 2.
        string attribute_raw2 = A_0.GetAttribute(WelriTec.BookmarkStart.b("", 12), namespaceUris[WelriTec.BookmarkStart.b("", 12)]);
        if (attribute_raw2 != null && attribute_raw2 != string.Empty) {
            if (attribute_raw2 == WelriTec.BookmarkStart.b("", 12)) {
                A_1.FrameVerticalPos = 0;
            }
            else if (attribute_raw2 == WelriTec.BookmarkStart.b("", 12)) {
                A_1.FrameVerticalPos = 1;
            }
            else if (attribute_raw2 == WelriTec.BookmarkStart.b("", 12)) {
                A_1.FrameVerticalPos = 2;
            }
        }
    }
}
