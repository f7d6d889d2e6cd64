/*
 * Holds a jagged row array that is allocated once by the supplied delegate and hands out ranges of
 * rows through Slice. A range that runs past the end is reported through the JPEG error handler
 * when one is set.
 */
using System;
using LanvoDex.Actions;
using JERR = LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE;

internal class VirtualArray<T0>
{
    internal VirtualArray(int rowCount, int columnCount, VirtualArray<T0>.Allocator allocator)
    {
        this.errorHandler = null;
        this.rows = allocator(rowCount, columnCount);
    }

    public JpegCommonBase ErrorHandler()
    {
        return this.errorHandler;
    }

    public void ErrorHandler(JpegCommonBase value)
    {
        this.errorHandler = value;
    }

    public T0[][] Slice(int start, int count)
    {
        // With 10 rows, start 8 and count 3 gives 11 > 10, so the request is rejected.
        if (start + count > this.rows.Length)
        {
            if (this.errorHandler == null)
            {
                throw new InvalidOperationException(PdfNamedAction.DecryptString("헹", 11));
            }
            this.errorHandler.ErrorExit(JERR.JERR_BAD_VIRTUAL_ACCESS);
        }
        // The returned array is new, but its rows are the stored row arrays themselves, so writes
        // through a slice change this array.
        T0[][] array = new T0[count][];
        for (int i = 0; i < count; i++)
        {
            array[i] = this.rows[start + i];
        }
        return array;
    }

    private JpegCommonBase errorHandler;

    private T0[][] rows;

    internal delegate T0[][] Allocator(int rowCount, int columnCount);
}
