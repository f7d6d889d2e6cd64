/*
 * Fills a buffer with an 8-byte header taken from the picture's cell range, followed by the raw
 * image bytes.
 */
using System;

internal class ImageRecord2 : PacketBase
{
    internal ImageRecord2()
    {
        this.SetRecordType(1212);
    }

    internal void WriteImage(PictureData picture)
    {
        byte[] image = picture.GetImageData();
        this.SetLength((short)(image.Length + 8));
        this.buffer = new byte[this.GetLength()];
        CellRange7 range = picture.GetRange();
        Array.Copy(BitConverter.GetBytes((ushort)range.StartRow), 0, this.buffer, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)range.StartColumn), 0, this.buffer, 2, 2);
        this.buffer[4] = (byte)range.EndRow;
        this.buffer[5] = (byte)range.EndColumn;
        // Byte 7 keeps the low byte of (StartColumn - StartRow + 1) * (EndColumn - EndRow + 1);
        // for example, StartRow 0, StartColumn 2, EndRow 0 and EndColumn 3 give 3 * 4 = 12.
        this.buffer[7] = (byte)((range.StartColumn - range.StartRow + 1) * (range.EndColumn - range.EndRow + 1));
        Array.Copy(image, 0, this.buffer, 8, image.Length);
    }
}
