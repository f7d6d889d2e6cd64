/*
 * Holds a block of rows made all at once by the supplied allocator and hands out windows of
 * consecutive rows. A bad access is sent to the JPEG error manager when one is set, and otherwise
 * throws.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class VirtualArray<T>
{
    internal delegate T[][] RowAllocator(int width, int height);

    private JpegErrorManager errorManager;

    private T[][] rows;

    public JpegErrorManager ErrorManager
    {
        get
        {
            return errorManager;
        }
        set
        {
            errorManager = value;
        }
    }

    internal VirtualArray(int width, int height, RowAllocator allocator)
    {
        errorManager = null;
        rows = allocator(width, height);
    }

    public T[][] AccessRows(int startRow, int numberOfRows)
    {
        // Only the end of the window is checked. Starting at row 4 and taking 3 rows needs at
        // least 7 rows.
        if (startRow + numberOfRows > rows.Length)
        {
            if (errorManager == null)
            {
                throw new InvalidOperationException("");
            }

            errorManager.ErrorExit(J_MESSAGE_CODE.JERR_BAD_VIRTUAL_ACCESS);
        }

        // A new outer array is returned, but its entries are the stored row arrays, so writing
        // through them changes the stored data.
        T[][] array = new T[numberOfRows][];
        for (int num = 0; num < numberOfRows; num++)
        {
            array[num] = rows[startRow + num];
        }

        return array;
    }
}
