using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

/// <summary>
/// A class holding rows of type T0, created by a factory delegate, and handing out 
/// views of consecutive rows.  
/// </summary>
/// <typeparam name="T0"></typeparam>
internal class BlockBuffer<T0>
{
    // Private vars
    private ArrayAllocator store;     // Allocator used to report bad accesses
    private T0[][] inMemBuffer;       // In-memory array of Type T0

    internal BlockBuffer(int maxAccess, int bufferRows, BlockFactory instantiationDelegate)
    {
        store = null;
        inMemBuffer = instantiationDelegate(maxAccess, bufferRows);
    }

    // Property
    public ArrayAllocator Store
    {
        get { return store; }
        set { store = value; }
    }

    /// <summary>
    /// Access  method to provide access to arrays of Type T0
    /// </summary>
    /// <param name="currPointOffset"></param>
    /// <param name="numAccessRows"></param>
    /// <returns></returns>
    public T0[][] GetBlocks(int currPointOffset, int numAccessRows)
    {
        // Error checks
        if (currPointOffset + numAccessRows > inMemBuffer.Length)
        {
            if (store == null)
            {
                throw new InvalidOperationException(@"Coding error: Backing file is not initialized.");
            }

            store.ErrorExit(J_MESSAGE_CODE.JERR_BAD_VIRTUAL_ACCESS);
        }

        T0[][] retArray = new T0[numAccessRows][];
        for (int i = 0; i < numAccessRows; i++)
            retArray[i] = inMemBuffer[currPointOffset + i];

        return retArray;
    } // GetBlocks

    internal delegate T0[][] BlockFactory(int rows, int samplesPerRow);
}
