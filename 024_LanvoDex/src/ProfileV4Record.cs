/// <summary>
/// Profile record variant whose Validate accepts record type 61463 instead of 61460, with the same
/// version, instance and length checks.
/// </summary>
internal class ProfileV4Record : ProfileRecord {
    protected override void Validate() {
        int key = 4;
        if (Tag().Version() != 0
            || Tag().RecordType() != 61463
            || Tag().Instance() != 0
            || Tag().Length() != 8L) {
            throw new System.Exception(LanvoDex.ColorSpace.PdfICCColor.b("", key));
        }
    }

    public ProfileV4Record() {
    }
}
