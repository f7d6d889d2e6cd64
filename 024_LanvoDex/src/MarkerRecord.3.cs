/*
 * Reads and writes a record of five values through BinaryHelper: a fixed 0, the stored value, then
 * fixed 64, 0 and 10. ReadFields checks each fixed value in the order WriteFields emits it, so
 * only the second slot carries data.
 */
using System.IO;

internal class MarkerRecord : BinaryRecord
{
    private int value;

    internal int GetValue()
    {
        return this.value;
    }

    internal void SetValue(int value)
    {
        this.value = value;
    }

    protected override void ReadFields(BinaryReader reader)
    {
        int key = 11;
        // Any of the four checks can fail and throw an Exception built from the same arguments; if
        // the failure comes after the second read, value has already been replaced.
        if (BinaryHelper.hpu(reader) != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("伩䌫倭愯䜱ਲ਼쬵쬷씹总伽鼿⁁", key));
        }
        this.value = BinaryHelper.hpu(reader);
        if (BinaryHelper.hpu(reader) != 64)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("伩䌫倭愯䜱ਲ਼쬵쬷씹总伽鼿⁁", key));
        }
        if (BinaryHelper.hpu(reader) != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("伩䌫倭愯䜱ਲ਼쬵쬷씹总伽鼿⁁", key));
        }
        if (BinaryHelper.hpu(reader) != 10)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("伩䌫倭愯䜱ਲ਼쬵쬷씹总伽鼿⁁", key));
        }
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        BinaryHelper.hps(writer, 0);
        BinaryHelper.hps(writer, this.value);
        BinaryHelper.hps(writer, 64);
        BinaryHelper.hps(writer, 0);
        BinaryHelper.hps(writer, 10);
    }
}
