using System;
using System.Text;

internal class NamedStringRecord : RecordBase {
    internal NamedStringRecord(Container container) {
        eml(2190);
        emh(20);
        if (container.aqvw() != null) {
            emh((short)(emg() + (short)(container.aqvw().Length * 2)));
        }
        if (container.aqvx() != null) {
            emh((short)(emg() + (short)(container.aqvx().Length * 2)));
        }
        emd = new byte[emg()];
        emd[0] = 142;
        emd[1] = 8;
        emd[12] = 145;
        int offset = 20;
        if (container.aqvw() != null) {
            emd[16] = (byte)container.aqvw().Length;
            byte[] first = Encoding.Unicode.GetBytes(container.aqvw());
            Array.Copy(first, 0, emd, offset, first.Length);
            offset += first.Length;
        }
        if (container.aqvx() != null) {
            emd[18] = (byte)container.aqvx().Length;
            byte[] second = Encoding.Unicode.GetBytes(container.aqvx());
            Array.Copy(second, 0, emd, offset, second.Length);
        }
    }
}
