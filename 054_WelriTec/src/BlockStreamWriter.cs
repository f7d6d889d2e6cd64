/*
 * Feeds records into a chain of block buffers made by CreateBlock, and starts a fresh buffer
 * whenever the current one is full. WriteTo flushes the last buffer and writes every finished
 * block to the stream. It returns a table that maps the two values from each block's abum() to the
 * page where that block starts.
 */
using System;
using System.Collections;
using System.IO;

internal abstract class BlockStreamWriter
{
    internal BlockBuffer currentBlock;
    internal BlockStreamWriter()
    {
        this.currentBlock = this.CreateBlock();
    }

    protected abstract BlockBuffer CreateBlock();

    internal void AddEntry(System.Int32 first, System.Int32 second, IRecord record)
    {
        if (this.currentBlock.AddRecord(first, second, record))
        {
            return;
        }
        // There is only one retry: a record that does not fit even an empty buffer throws.
        this.FlushBlock();
        this.currentBlock = this.CreateBlock();
        if (!this.currentBlock.AddRecord(first, second, record))
        {
            throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 5));
        }
    }

    internal RecordBase2 WriteTo(System.IO.Stream stream)
    {
        RecordBase2 result;
        this.FlushBlock();
        result = new RecordBase2(4);
        for (int i = 0; i < this.blocks.Count; i++)
        {
            StorageBlock block = this.blocks[i] as StorageBlock;
            // The page is the stream position divided by 512, so position 1536 gives page 3.
            int page = (int)stream.Position >> 9;
            stream.Write(block.abun(), 0, block.abun().Length);
            result.dlv(block.abum().tdy(), block.abum().tdz(), new PageNumber(page));
        }
        return result;
    }
    internal System.Collections.ArrayList blocks = new System.Collections.ArrayList();

    private void FlushBlock()
    {
        StorageBlock block = this.currentBlock.BuildBlock();
        this.blocks.Add(block);
        // currentBlock stays null after this, so AddEntry cannot be called after WriteTo.
        this.currentBlock = null;
    }
}
