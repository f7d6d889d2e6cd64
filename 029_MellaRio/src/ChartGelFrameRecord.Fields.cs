// ChartGelFrameRecord (GELFRAME chart fill record): its fields, written from the members that use them.
using System.Collections.Generic;

internal partial class ChartGelFrameRecord
{
    // The 4 record-header bytes written ahead of the option table (version/instance, type 0xF00B).
    private byte[] headerBytes;
    // The bytes that follow the option table, written after it unchanged.
    private byte[] trailingBytes;
    // The drawing options (OptionTable entries) of the fill.
    private List<OptionTable.OptionEntry> options;
}
