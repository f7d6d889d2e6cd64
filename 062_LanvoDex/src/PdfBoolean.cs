// The PDF boolean object (true / false). Written from its callers: ColorPatternBinding reads the /Extend
// entries, PdfGradientBrush writes /AntiAlias, DocumentIdGenerator hashes it, the loaded document reads
// /Marked and /EncryptMetadata (015 PdfActionState is this object in the 015 copy's object model).
using LanvoDex.IO;

internal class PdfBoolean : PdfObject
{
    private bool value;
    private PrimitiveStatus status;
    private bool modified;
    private int index = -1;

    internal PdfBoolean()
    {
    }

    internal PdfBoolean(bool value)
    {
        this.value = value;
    }

    internal bool Value
    {
        get { return value; }
        set { this.value = value; }
    }

    // The 015 name of the value (PdfActionState.Enabled: gradient /Extend, layer /Visible).
    internal bool Enabled
    {
        get { return value; }
        set { this.value = value; }
    }

    // The 024 decoders' name of the value (CCITTFaxDecode's decode parameters such as /EncodedByteAlign, /BlackIs1).
    internal bool BoolValue()
    {
        return value;
    }

    public void Accept(IPdfWriter writer)
    {
        writer.WriteName(value ? "true" : "false");
    }

    public PrimitiveStatus GetStatus()
    {
        return status;
    }

    public void SetStatus(PrimitiveStatus status)
    {
        this.status = status;
    }

    public bool IsModified()
    {
        return modified;
    }

    public void SetModified(bool value)
    {
        modified = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int index)
    {
        this.index = index;
    }
}
