/// <summary>
/// Carries one embedded image: its bytes, generated file name and relation id.
/// </summary>
internal class ImageData2
{
    internal byte[] Bytes;
    internal string FileName;
    internal string RelationId;
    internal object Tag;


    public ImageData2()
    {
    }
}
