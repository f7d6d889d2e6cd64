/*
 * Encodes a page setup into a 24-byte record 652. Printer settings go in bytes 0–15 as four ints,
 * an explicit first page number in bytes 16–17, a flag word in bytes 18–19 and four 0xFF bytes in
 * bytes 20–23.
 */
using System;
using System.Text;
using System.Windows;

internal class FlaggedHeaderPayload : BiffRecord {
    internal FlaggedHeaderPayload(PageSetup2 setup) {
        recordId = 652;
        data = new byte[24];
        // Flag bits are 1 for orientation 0 with printer settings, 16 for an explicit first page,
        // 4 for black and white and 32 for draft; draft plus black and white gives 36.
        ushort flags = 0;
        // Without printer settings, bytes 0–15 stay zero and bit 1 is never set.
        if (setup.HasPrinterSettings) {
            if (setup.Orientation() == 0) {
                flags |= 1;
            }

            Array.Copy(BitConverter.GetBytes(setup.PaperSizeValue), 0, data, 0, 4);
            Array.Copy(BitConverter.GetBytes(setup.HorizontalResolution), 0, data, 4, 4);
            Array.Copy(BitConverter.GetBytes(setup.VerticalResolution), 0, data, 8, 4);
            Array.Copy(BitConverter.GetBytes(setup.Copies), 0, data, 12, 4);
        }

        if (!setup.AutoFirstPageNumber) {
            // The ushort cast keeps only the low 16 bits of the page number.
            Array.Copy(BitConverter.GetBytes((ushort)setup.FirstPageNumber()), 0, data, 16, 2);
            flags |= 16;
        }

        if (setup.BlackAndWhite()) {
            flags |= 4;
        }

        if (setup.Draft()) {
            flags |= 32;
        }

        Array.Copy(BitConverter.GetBytes(flags), 0, data, 18, 2);
        byte[] array = new byte[4]
        {
            byte.MaxValue,
            byte.MaxValue,
            byte.MaxValue,
            byte.MaxValue
        };
        Array.Copy(array, 0, data, 20, 4);
    }
}
