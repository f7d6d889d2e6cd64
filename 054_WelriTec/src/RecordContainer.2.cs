/*
 * Packs records into storage blocks through a RecordFactory that each subclass supplies. Records
 * go to the current factory until it refuses one; that factory is then turned into a block and
 * replaced. WriteImage writes every block in order and indexes each block's range by its starting
 * sector.
 */
using System.Collections;
using System;
using System.IO;
internal abstract class RecordContainer
{
    #region Internal Fields

    internal RecordFactory Factory;

    internal ArrayList Records = new ArrayList();

    #endregion

    #region Constructors (1) 

    internal RecordContainer()
    {
        Factory = CreateFactory();
    }

    #endregion

    #region Internal Methods (2) 

    /// <summary>
    /// A record that a fresh factory also refuses cannot be stored, so the second failure throws.
    /// </summary>
    internal void AddRecord(int start, int end, RecordData data)
    {
        if (Factory.TryAdd(start, end, data))
        {
            return;
        }
        Flush();
        Factory = CreateFactory();
        if (!Factory.TryAdd(start, end, data))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.GetString("", 16));
        }
    }

    internal ObjectFactoryBase WriteImage(Stream output)
    {
        Flush();
        ObjectFactoryBase index = new ObjectFactoryBase(4);
        for (int position = 0; position < Records.Count; position++)
        {
            StorageBlock block = Records[position] as StorageBlock;
            // Sector is the 512-byte unit where the block starts, e.g. position 1536 gives sector
            // 3.
            int sector = (int)output.Position / 512;
            output.Write(block.Bytes(), 0, block.Bytes().Length);
            index.AddOrAppend(block.Range().Start(), block.Range().End(), new SectorPointer(sector));
        }
        return index;
    }

    #endregion

    #region Abstract Methods (1) 

    protected abstract RecordFactory CreateFactory();

    #endregion

    #region Private Methods (1) 

    private void Flush()
    {
        StorageBlock block = Factory.CreateBlock();
        Records.Add(block);
        Factory = null;
    }

    #endregion
}
