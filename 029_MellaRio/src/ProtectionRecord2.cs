using System;

internal class ProtectionRecord2 : RecordBase {
    internal ProtectionRecord2() {
        eml(434);
        emh(18);
        emd = new byte[18];
        emd[0] = 4;
        for (int i = 10; i < 14; i++) {
            emd[i] = 255;
        }
    }

    internal bool TryWriteCount(NodeCollection validations) {
        int count = 0;
        for (int i = 0; i < validations.Count; i++) {
            RangeValue item = validations[i];
            if (item.IsModified()) {
                continue;
            }
            for (int j = 0; j < item.Rectangles().Count; j++) {
                object range = item.Rectangles()[j];
                if (range is CellRange7) {
                    count++;
                    break;
                }
            }
        }
        Array.Copy(BitConverter.GetBytes(validations.SelectedIndex()), 0, emd, 10, 4);
        if (count == 0) {
            return false;
        }
        Array.Copy(BitConverter.GetBytes(count), 0, emd, 14, 4);
        return true;
    }
}
