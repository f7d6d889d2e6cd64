/// <summary>
/// Pairs a sector position, built from the two integers given, with the supplied byte array, and
/// returns each as stored; SectorSize is fixed at 512.
/// </summary>
internal class SectorBuffer
{
    internal const int SectorSize = 512;
    private SectorPosition position;
    private byte[] buffer;

    internal SectorBuffer(int low, int hight, byte[] data)
    {
        position = new SectorPosition(low, hight);
        buffer = data;
    }

    internal SectorPosition GetPosition()
    {
        return position;
    }

    internal byte[] GetData()
    {
        return buffer;
    }
}
