/*
 * Turns an encoded image into a record of type 233 holding a 20-byte header followed by
 * uncompressed 24-bit pixel rows, and writes that record out. EncodePixels must run before
 * WriteChunks, because it fills Data and, for large images, the chunks list that WriteChunks
 * reads. Small images fit in Data alone. Larger ones keep only the header in Data and spread the
 * pixel bytes across chunks. WriteChunks emits the first chunk as the tail of the first record and
 * each later chunk as a follow-on record of type 60.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class BitmapRecord : RecordBase
{
    /// <summary>
    /// Stays null until EncodePixels handles an image too large for one record. It then holds byte
    /// arrays of pixel data in output order, the first 8200 bytes long and the rest at most 8212.
    /// </summary>
    private ArrayList chunks;

    internal BitmapRecord()
    {
        SetRecordType(233);
    }

    /// <summary>
    /// Lays out the 20-byte header: byte 0 is 9, byte 2 is 1, bytes 4–7 hold A_0 (pixel bytes plus
    /// 12), byte 8 is 12, bytes 12–15 hold A_1 and A_2 as ushorts in BitConverter's byte order,
    /// byte 16 is 1 and byte 18 is 24. All other bytes stay zero.
    /// </summary>
    internal static byte[] BuildHeader(int A_0, ushort A_1, ushort A_2)
    {
        byte[] array = new byte[20];
        array[0] = 9;
        array[2] = 1;
        Array.Copy(BitConverter.GetBytes(A_0), 0, array, 4, 4);
        int num = 8;
        array[num] = 12;
        num += 4;
        Array.Copy(BitConverter.GetBytes(A_1), 0, array, num, 2);
        Array.Copy(BitConverter.GetBytes(A_2), 0, array, num + 2, 2);
        num += 4;
        array[num] = 1;
        array[num + 2] = 24;
        num += 4;
        return array;
    }

    internal void EncodePixels(byte[] A_0)
    {
        MemoryStream stream = new MemoryStream(A_0);
        Image image = Image.FromStream(stream);
        Bitmap bitmap = new Bitmap(image);
        image.Dispose();
        ushort width = (ushort)bitmap.Width;
        ushort height = (ushort)bitmap.Height;
        // Each row of 3-byte pixels is padded to a multiple of 4 bytes. Width 5 gives 15 bytes
        // with remainder 3, so one pad byte and a stride of 16.
        int num = width * 3;
        int num2 = num % 4;
        if (num2 != 0)
        {
            num2 = 4 - num2;
            num += num2;
        }
        // num3 is the pixel byte count plus 12, the value stored in the header. 8212 is the limit
        // for the single-record path and also the largest size of a later chunk.
        int num3 = num * height + 12;
        int num4 = 8212;
        int num5 = 20;
        if (num3 < num4)
        {
            // Data holds the header and all pixel bytes, since num3 + 8 equals 20 + stride ×
            // height.
            Data = new byte[num3 + 8];
            SetLength((short)Data.Length);
            Array.Copy(BuildHeader(num3, width, height), 0, Data, 0, 20);
            // Rows are written bottom to top, each pixel as blue, green, red. A pixel whose ARGB
            // value is 0 (fully transparent black) is written as white.
            for (int row = height - 1; row >= 0; row--)
            {
                for (int col = 0; col < width; col++)
                {
                    Color pixel = bitmap.GetPixel(col, row);
                    if (pixel.ToArgb() == 0)
                    {
                        pixel = Color.White;
                    }
                    Data[num5++] = pixel.B;
                    Data[num5++] = pixel.G;
                    Data[num5++] = pixel.R;
                }
                for (int i = 0; i < num2; i++)
                {
                    Data[num5++] = 0;
                }
            }
            bitmap.Dispose();
            return;
        }
        // Large images keep only the 20-byte header in Data. The first chunk is 8200 bytes, so the
        // header plus that chunk totals 8220, and num3 becomes the count of pixel bytes still to
        // be placed.
        Data = BuildHeader(num3, width, height);
        SetLength(20);
        chunks = new ArrayList();
        byte[] array = new byte[num4 - 12];
        num3 -= 12;
        num5 = 0;
        for (int row = height - 1; row >= 0; row--)
        {
            for (int col = 0; col < width; col++)
            {
                Color pixel = bitmap.GetPixel(col, row);
                if (pixel.ToArgb() == 0)
                {
                    pixel = Color.White;
                }
                byte[] components = new byte[] { pixel.B, pixel.G, pixel.R };
                for (int k = 0; k < components.Length; k++)
                {
                    array[num5++] = components[k];
                    // When a chunk fills, it is stored and the next one is sized to the remaining
                    // byte count, capped at 8212. This makes the last chunk end with the final
                    // pixel byte.
                    if (num5 == array.Length)
                    {
                        chunks.Add(array);
                        num3 -= array.Length;
                        array = new byte[num3 > num4 ? num4 : num3];
                        num5 = 0;
                    }
                }
            }
            for (int i = 0; i < num2; i++)
            {
                array[num5++] = 0;
                if (num5 == array.Length)
                {
                    chunks.Add(array);
                    num3 -= array.Length;
                    array = new byte[num3 > num4 ? num4 : num3];
                    num5 = 0;
                }
            }
        }
        // The last chunk, still unstored while the loops run, is added only here after every row
        // is placed.
        chunks.Add(array);
        bitmap.Dispose();
    }

    /// <summary>
    /// Without chunks the record is written as type, length and Data. With chunks, the first length
    /// covers the 20 header bytes plus the first chunk, and each further chunk is written as type
    /// 60, its own length and its bytes.
    /// </summary>
    internal override void WriteChunks(BinaryStreamWriter A_0)
    {
        A_0.Write(GetRecordType());
        if (chunks != null)
        {
            byte[] array = (byte[])chunks[0];
            A_0.Write((short)(GetLength() + array.Length));
            A_0.Write(Data);
            A_0.Write(array);
            for (int j = 1; j < chunks.Count; j++)
            {
                A_0.Write((short)60);
                array = (byte[])chunks[j];
                A_0.Write((short)array.Length);
                A_0.Write(array);
            }
        }
        else
        {
            A_0.Write(GetLength());
            A_0.Write(Data);
        }
    }
}
