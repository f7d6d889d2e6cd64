/// <summary>
/// Builds a header from fixed values in CreateHeader; the ᜁ override returns that header's ᜁ()
/// result, building a fresh header on each call.
/// </summary>
internal class ShapeGroupRecord : aeu
{
    // Methods
    public static aes CreateHeader()
    {
        aes header = new aes();
        header.ᜃ(1);
        header.ᜁ((short)0);
        header.ᜁ(61449);
        header.ᜀ(16L);
        return header;
    }

    protected override sprṔ ᜁ()
    {
        return CreateHeader().ᜁ();
    }
}
