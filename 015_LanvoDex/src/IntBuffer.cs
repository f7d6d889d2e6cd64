/*
 * Holds a fixed number of integers, sized once by the constructor and zeroed by Reset. Cells can
 * be read and written by index or by a packed write, and the buffer can copy from another buffer
 * or produce a clone.
 */
using System;

internal class IntBuffer
{
    private int capacity;
    private int[] cells;
    internal int Capacity
    {
        get
        {
            return capacity;
        }
    }
    internal IntBuffer(int A_0)
    {
        capacity = A_0;
        cells = new int[A_0];
        Reset();
    }
    internal void Reset()
    {
        for (int a = 0; a < capacity; a++)
        {
            cells[a] = 0;
        }
    }
    internal void SetPacked(int A_0, int A_1, int A_2)
    {
        // Shifts A_1 left by itself, so A_1=2 and A_2=3 store (2<<2)+3 = 11.
        cells[A_0] = (A_1 << A_1) + A_2;
    }
    internal int GetCell(int A_0)
    {
        return cells[A_0];
    }
    internal void SetCell(int A_0, int A_1)
    {
        cells[A_0] = A_1;
    }
    internal void CopyFrom(IntBuffer A_0)
    {
        // Copies this buffer's capacity count, so the source must hold at least that many cells.
        Array.Copy(A_0.cells, 0, cells, 0, capacity);
    }
    internal IntBuffer Clone()
    {
        IntBuffer a = new IntBuffer(capacity);
        Array.Copy(cells, 0, a.cells, 0, capacity);
        return a;
    }
}
