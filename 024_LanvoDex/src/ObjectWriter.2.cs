/// <summary>
/// Writes an ObjectList to the spr4943 output: the position, the apln count as an unsigned 16-bit
/// value, then, only when the count is positive, the aplo value, count plus one aplp entries each
/// paired with aplo cast to int, and each aplm element in order.
/// </summary>
internal class ObjectWriter
{
    private spr4943 writer;

    public ObjectWriter(spr4943 output)
    {
        writer = output;
    }

    internal void WriteEntries(ObjectList list, long position)
    {
        writer.zxo(position);
        writer.zxm((ushort) list.apln());
        if (list.apln() > 0)
        {
            writer.zxo(list.aplo());
            for (int i = 0; i <= list.apln(); i++)
            {
                writer.zxo((int) list.aplo(), list.aplp()[i]);
            }
            for (int j = 0; j < list.aplm().Length; j++)
            {
                writer.zxm(list.aplm()[j]);
            }
        }
    }
}
