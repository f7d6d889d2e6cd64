/*
 * Turns a positive index into a bijective base-N string over the symbol list from ynl(), where N
 * is the list's size; an index of zero or below is passed to ynn() instead.
 */
using System.Text;

internal class BaseNumberEncoder : EncoderBase
{
    public BaseNumberEncoder(EncodingContext2 group)
        : base(group)
    {
    }

    public override string __n5feceb66ffc86f38d952786c(int index)
    {
        if (index <= 0)
        {
            return this.sdb().ynn().sdb(index);
        }

        StringBuilder result = new StringBuilder();
        int size = this.sdb().ynl().Count;
        while (index > 0)
        {
            // Decrementing before the modulo makes 1 map to the first symbol; with three symbols
            // x, y, z, index 4 becomes xx.
            --index;
            int d = index % size;
            result.Insert(0, this.sdb().ynl()[d]);
            index /= size;
        }
        return result.ToString();
    }
}
