internal class DataBlockRecord : RecordBase
{
    internal DataBlockRecord() { eml((short)35); }

    internal void WriteArrayRecord(CellRecord4 cell)
    {
        byte[] text;
        if (cell.auvz())
        {
            text = new byte[] { (byte)cell.auvn };
        }
        else
        {
            text = TextHelper.ayjo(cell.auvw());
        }

        // fill out total length
        emh((short)(8 + text.Length));
        if (cell.auvy() != null)
        {
            emh((short)(emg() + (short)cell.auvy().Length));
        }

        emd = new byte[emg()];
        System.Array.Copy(System.BitConverter.GetBytes(cell.auvx()), 0, emd, 0, 2);
        System.Array.Copy(System.BitConverter.GetBytes(cell.auvr()), 0, emd, 2, 4);

        if (cell.auvz())
        {
            emd[6] = 1;
        }
        else
        {
            emd[6] = (byte)cell.auvw().Length;
            emd[7] = (byte)(text.Length == cell.auvw().Length ? 0 : 1);
        }

        System.Array.Copy(text, 0, emd, 8, text.Length);

        if (cell.auvy() != null)
        {
            System.Array.Copy(cell.auvy(), 0, emd, 8 + text.Length, cell.auvy().Length);
        }
    }
}
