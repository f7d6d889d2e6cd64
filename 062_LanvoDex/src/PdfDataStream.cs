/// <summary>
/// Keeps a byte array together with a width and a height. Write passes the whole array to WriteData
/// before calling base.Write. WriteDictionary adds name entries and number entries, including both
/// dimensions and a fixed 8.
/// </summary>
internal class PdfDataStream : PdfStreamBase
{
    private readonly byte[] data;

    private readonly int width;

    private readonly int height;

    internal PdfDataStream(PdfObjectContext context, byte[] data, int width, int height)
        : base(context)
    {
        this.data = data;
        this.width = width;
        this.height = height;
    }

    public override void Write(PdfDictionaryWriter item)
    {
        // The full array from offset zero is passed before base.Write runs.
        WriteData(data, 0, data.Length);
        base.Write(item);
    }

    internal override void WriteDictionary(PdfDictionaryWriter dictionary)
    {
        dictionary.SetName("<", "/Filter");
        dictionary.SetName("<", "/ASCIIHexDecode");
        dictionary.SetNumber("ME", width);
        dictionary.SetNumber("mF", height);
        dictionary.SetName("<", "/Intent");
        dictionary.SetNumber(">", 8);
    }
}
