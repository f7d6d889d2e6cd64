/// <summary>
/// Builds from raw bytes, then looks up two child elements by decoded path strings and keeps their
/// content. The primary content loses its leading byte and the secondary content is kept whole.
/// Properties return these arrays as stored.
/// </summary>
internal class NamedActionData : Asn1Element {
    private string primaryPath;
    private string secondaryPath;
    private byte[] primaryBytes;
    private byte[] secondaryBytes;

    public byte[] PrimaryBytes
    {
        get
        {
            return primaryBytes;
        }
    }

    public byte[] SecondaryBytes
    {
        get
        {
            return secondaryBytes;
        }
    }

    public NamedActionData(byte[] data)
        : base(data)
    {
        int length;
        int key = 6;
        primaryPath = LanvoDex.Actions.PdfNamedAction.b("", key);
        secondaryPath = LanvoDex.Actions.PdfNamedAction.b("", key);
        // The content must hold at least one byte, since zero gives a length of -1 and the array
        // allocation throws.
        length = kls(primaryPath).klm().Length - 1;
        primaryBytes = new byte[length];
        System.Array.Copy(kls(primaryPath).klm(), 1, primaryBytes, 0, length);
        secondaryBytes = kls(secondaryPath).klm();
    }
}
