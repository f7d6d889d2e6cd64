/*
 * Opens a record stream and extracts one result. The constructor wraps the reader in a
 * BlockSource, skips three blocks and a record, discards one more block, and parses the block
 * after that into a ResultContainer. HasResult then reports whether that container holds a result.
 */
using MellaRio.Core.Exceptions;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsofbtSpContainer;
using MellaRio.Core.Parser.Biff_Records.MsofbtSpgrContainer;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Autofilter;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using System;

internal partial class RecordSession : Record
{
    internal RecordSession(RecordReader reader)
    {
        this.blockSource = new BlockSource(reader);
        this.SkipLeadingBlocks();
        // These reads must stay in this order, because each one consumes the next item from the
        // same source.
        this.blockSource.ReadBlock();
        this.block = this.blockSource.ReadBlock();
        BlockReader sr = new BlockReader(this.block.GetData());
        this.result = new ResultContainer(sr.ReadContent());
    }

    internal bool HasResult()
    {
        return (this.result.GetResult() != null);
    }

    private void SkipLeadingBlocks()
    {
        this.blockSource.SkipBlock();
        this.blockSource.SkipBlock();
        this.blockSource.SkipBlock();
        this.blockSource.SkipRecord();
    }

    internal override void Execute(RecordWriter7 writer)
    {
        throw new NotImplementedException("");
    }
}
