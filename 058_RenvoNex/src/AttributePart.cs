/// <summary>
/// Wraps a major and a minor attribute-part value and answers bit-mask questions about them; each
/// Is test masks the byte and checks that every bit of the mask is set, so the tests overlap.
/// </summary>
internal struct AttributePart {
    private HtmlToken.AttrPartMajor major;
    private HtmlToken.AttrPartMinor minor;
    internal AttributePart(
            HtmlToken.AttrPartMajor major,
            HtmlToken.AttrPartMinor minor) {
        this.minor = minor;
        this.major = major;
    }
    internal bool IsPartialMajor() {
        return
            24 ==
            (byte)((byte)major & 0x18);
    }
    internal bool IsSpanMajor() {
        return
            48 ==
            (byte)((byte)major & 0x30);
    }
    internal bool IsCompleteMajor() {
        return HtmlToken.AttrPartMajor.Complete == major;
    }
    /// <summary>
    /// True only when both low bits are set; a minor of 7 passes this test, IsSecondMinor,
    /// IsMiddleMinor and IsFullMinor alike.
    /// </summary>
    internal bool IsFirstMinor() {
        return
            3 == (byte)((byte)minor & 3);
    }
    internal bool IsSecondMinor() {
        return
            2 == (byte)((byte)minor & 2);
    }
    internal bool IsMiddleMinor() {
        return
            6 == (byte)((byte)minor & 6);
    }
    internal bool IsFullMinor() {
        return
            7 == (byte)((byte)minor & 7);
    }
    internal bool IsWideMinor() {
        return
            24 ==
            (byte)((byte)minor & 0x18);
    }
    internal bool IsLongMinor() {
        return
            16 ==
            (byte)((byte)minor & 0x10);
    }
    internal bool IsSpanMinor() {
        return
            48 ==
            (byte)((byte)minor & 0x30);
    }
    /// <summary>
    /// Needs bits 0x08, 0x10 and 0x20 all set, so any minor passing it also passes IsWideMinor,
    /// IsLongMinor and IsSpanMinor.
    /// </summary>
    internal bool IsBroadMinor() {
        return
            56 ==
            (byte)((byte)minor & 0x38);
    }
    public override string ToString() {
        return
          major.ToString() + " /" + minor.ToString() + "/";
    }
}
